/*
 * Declares lookups that return every category and every region as lists.
 */
using System.Collections.Generic;
using System.Web;

namespace Ads.Models
{
    public interface IHomeRepositry
    {
       List<Category> getAllCat();
       
        
         List<Region> getAllReg();
    }
}
