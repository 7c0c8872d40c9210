/*
 * A category whose SubCategories the data context links through each subcategory's CatID.
 */
using System.Collections.Generic;
using System.Web;

namespace Ads.Models
{
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public   virtual ICollection<SubCategory> SubCategories { get; set; }
    }
}
