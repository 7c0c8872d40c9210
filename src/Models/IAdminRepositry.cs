/*
 * Declares the administrator's contract for listing users, feedback, categories, regions and ads,
 * and for adding, updating or deleting them by entity or integer id.
 */
using System.Collections.Generic;
using System.Web;

namespace Ads.Models
{
    public interface IAdminRepositry
    {
       IEnumerable<User> getAllUsers();
        IEnumerable<Feedback> getAllFeeds();
        IEnumerable<Category> getAllCats();
        IEnumerable<Region> getAllRegs();
        IEnumerable<Ad> getAllAds();
        void deleteAd(int id);
        User findUser(int id);
        void deleteUser(int id);
        void addUser(User u);
        void addCat(Category u);
        /// <summary>
        /// Unlike the other add methods, this one takes names: the subcategory's name and its
        /// parent category's name.
        /// </summary>
        void addSubCat(string scname,string cname);
        void addReg(Region u);
        void updateUser(User u);

        void deleteFeed(int Id);
        void deleteCat(int Id);
        void deleteSubCat(int Id);
        void deleteReg(int Id);

    }
}
