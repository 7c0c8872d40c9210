/*
 * An ad row of the data context, with every detail stored as text and an optional owning user id
 * that is null when the ad has no user.
 */
using System;
using System.Web;

namespace Ads.Models
{
    public class Ad
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Price { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public string Details { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string Phone { get; set; }
        public string Time { get; set; }
        public Nullable<int> UserId { get; set; }
    }
}
