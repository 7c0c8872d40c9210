/*
 * Holds a string value, a type label defaulting to "String", an empty description and an item
 * list.
 */
namespace ADS
{
    using System;
    using System.Collections.Generic;

    public class Result
    {
        public string Value { get; set; }
        public string Type { get; set; } = "String";
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// Items is a public field that starts as an empty list, so callers can add to it without a
        /// null check.
        /// </summary>
        public List<JalrirenDictionary<int, int>> Items = new List<JalrirenDictionary<int, int>>();
    }
}
