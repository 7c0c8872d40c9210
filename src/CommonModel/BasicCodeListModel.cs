/*
 * Extends BasicModel with an active flag and an integer version number.
 */
namespace ADS
{
    using System;

    public class BasicCodeListModel : BasicModel
    {
        public bool Active { get; set; }
        public int Version { get; set; }
    }
}
