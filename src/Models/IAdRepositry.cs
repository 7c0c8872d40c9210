/*
 * Declares the ad store's contract: searching with text filters, looking up and changing single
 * ads, and listing the subcategories of a named category.
 */
using System.Collections.Generic;

namespace Ads.Models
{
    public interface IAdRepositry
    {
        IEnumerable<Ad> searchAds(string Title, string Category, string Region, string scname);
        void deleteAd(int id);
        Ad findAd(int id);
        void updateAd(Ad ad);
        IEnumerable<SubCategory> getSubCats(string cname);
        void addAd(Ad ad);
    }
}
