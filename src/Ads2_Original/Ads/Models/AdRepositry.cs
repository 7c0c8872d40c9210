/*
 * Reads and writes ads and subcategories through DataClasses2DataContext, creating a new context
 * in each method. Updates and deletes load the row by Id, then change or remove it on that context
 * and call SaveChanges. getSubCats and searchAds return sequences that are evaluated when the
 * caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace Ads.Models
{
    public class AdRepositry : IAdRepositry
    {

        public IEnumerable<SubCategory> getSubCats(String cname)
        {
            var DB = new DataClasses2DataContext();
            // cname must match a Category name exactly, and that category's SubCategories
            // collection is returned.
            var cat = DB.Categories.FirstOrDefault(ob => ob.Name == cname);
            var subcats = cat.SubCategories;
            return subcats;
        }
 
        public IEnumerable<Ad> searchAds(String Title, String Category, String Region, String scname)
          {
             
            var DB = new DataClasses2DataContext();
            // Contains here becomes part of the database query. Because ads is typed IEnumerable,
            // every later Where and the ordering run in memory over the rows that match the title.
            IEnumerable<Ad> ads = DB.Ads.Where(ob => ob.Title.Contains(Title));
            if (Category != "ALL" && ads!=null)
            {
                // Category matches by substring after trimming, while subcategory and region must
                // match exactly; for example, Category "Car" also keeps ads in "Cars".
                ads = ads.Where(ob => ob.Category.Trim().Contains(Category));
                if(scname != null && ads != null)
                    ads = ads.Where(ob => ob.SubCategory.Trim().Equals(scname));
            }
            if (Region != "ALL" && ads != null)
            {
                ads = ads.Where(ob => ob.Region.Trim().Equals(Region));
            }

            // Newest first, judged by the highest Id.
            ads = ads.OrderByDescending(ob => ob.Id);

            return ads;
        }

        public void deleteAd(int id)
        {
            var DB = new DataClasses2DataContext();
            var ob = DB.Ads.FirstOrDefault(o => o.Id == id);
            DB.Ads.Remove(ob);
            DB.SaveChanges();
        }

        public Ad findAd(int id)
        {
            var DB = new DataClasses2DataContext();
            var ad = DB.Ads.FirstOrDefault(o => o.Id == id);
            return ad;
        }

        public void updateAd(Ad ad)
        {
             var DB = new DataClasses2DataContext();
             // Each editable field is copied onto the row loaded here, but Time is not copied, so
             // the original posting time is kept.
             var ob = DB.Ads.FirstOrDefault(on => on.Id == ad.Id);

             ob.Title = ad.Title;
             ob.Price = ad.Price;
             ob.Category = ad.Category;
             ob.Details = ad.Details;
             ob.Country = ad.Country;
             ob.Region = ad.Region;
             ob.UserId = ad.UserId;
             ob.Phone = ad.Phone;
             ob.SubCategory = ad.SubCategory;

             DB.SaveChanges();
        }

        public void addAd(Ad ad)
        {

           // The collection initializer calls Ads.Add(ad), so SaveChanges inserts the ad.
           var  DB = new DataClasses2DataContext() { Ads ={ad} };
            DB.SaveChanges();
        }
    }
}
