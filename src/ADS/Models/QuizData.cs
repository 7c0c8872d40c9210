/*
 * Keeps the quiz's item list and the current answer label in static fields that the whole app
 * shares; each QuizItem holds a file name, car details, a label, a level and four flags.
 */
using System.Collections.Generic;

namespace Ads.Models
{
    public static class QuizData
    {
        /// <summary>
        /// Starts empty, and every reader sees the same list.
        /// </summary>
        public static List<QuizItem> Items = new List<QuizItem>();

        // The label of the car now asked.
        public static string TheAnswer;

        public class QuizItem
        {
            public string FileName { get; set; }
            public int CarYear { get; set; }
            public string CarBrand { get; set; }
            public string CarModel { get; set; }
            public string Label { get; set; }
            public int Level { get; set; }
            public bool IsInternal { get; set; }
            public bool IsFront { get; set; }
            public bool IsBack { get; set; }
            public bool IsClassic { get; set; }
        }
    }
}
