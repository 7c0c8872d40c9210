/*
 * Holds a subcategory whose parent category id may be null, plus a navigation property to that
 * Category.
 */
using System;
using System.Web;

namespace Ads.Models
{
    public class SubCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Nullable<int> CatID { get; set; }

        public   virtual Category Category { get; set; }
    }
}
