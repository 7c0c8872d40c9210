/*
 * Reads all categories and all regions into lists, with each call creating its own new data
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Ads.Models
{
    public class HomeRepositry : IHomeRepositry
    {
        public List<Category> getAllCat()
        {
            DataClasses2DataContext db = new DataClasses2DataContext();

            // ToList runs the query here and returns materialized rows.
            return db.Categories.ToList();
        }
        public List<Region> getAllReg()
        {
            DataClasses2DataContext db = new DataClasses2DataContext();

            return db.Regions.ToList();
        }
    }
}
