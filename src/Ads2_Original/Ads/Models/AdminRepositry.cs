/*
 * Gives the admin side access to users, ads, feedback, categories, subcategories and regions,
 * opening a new DataClasses2DataContext in each method. The getAll methods return the context's
 * sets themselves, so the database is queried each time a caller enumerates one. Deletes load the
 * row by Id, remove it and save. Adds insert through a collection initializer on the set, which
 * calls Add, and then save. addSubCat links the new subcategory to its parent by looking the
 * category up by name.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace Ads.Models
{
    public class AdminRepositry : IAdminRepositry
    {

        public void deleteSubCat(int Id)
        {
            var DB = new DataClasses2DataContext();
            // The subcategory is found by its own Id and removed from the set before saving.
            var sc = DB.SubCategories.FirstOrDefault(ob => ob.Id == Id);
            DB.SubCategories.Remove(sc);
            DB.SaveChanges();
        }

        public void addSubCat(String scname, String cname)
        {
            var DB = new DataClasses2DataContext();
            // cname must match a category name exactly, and that category's Id becomes the new
            // subcategory's CatID.
            var cat = DB.Categories.FirstOrDefault(ob => ob.Name == cname);
            var sc = new SubCategory();
            sc.Name = scname;
            sc.CatID = cat.Id;

            DB.SubCategories.Add(sc);
            DB.SaveChanges();
        }
        

        public IEnumerable<User> getAllUsers()
        {
            var DB = new DataClasses2DataContext();
            // The set is returned without a query, so each enumeration reads the Users table anew.
            return DB.Users;
        }

        public IEnumerable<Feedback> getAllFeeds()
        {
            var DB = new DataClasses2DataContext();
            return DB.Feedbacks;
        }

        public IEnumerable<Ad> getAllAds()
        {
            var DB = new DataClasses2DataContext();
            return DB.Ads;
        }

        public void deleteAd(int id)
        {
            var DB = new DataClasses2DataContext();
            // This removes only the database row; unlike AdController.Delete, it leaves the ad's
            // pictures folder on disk.
            var ob = DB.Ads.FirstOrDefault(o => o.Id == id);
            DB.Ads.Remove(ob);
            DB.SaveChanges();
        }

        public User findUser(int id)
        {
            var DB = new DataClasses2DataContext();
            return DB.Users.FirstOrDefault(ob => ob.Id == id);
        }

        public void addUser(User u)
        {
            // The initializer adds u to Users, so SaveChanges inserts it.
            var DB = new DataClasses2DataContext() { Users = { u } };
            DB.SaveChanges();
        }

        public void addCat(Category u)
        {
            var DB = new DataClasses2DataContext() { Categories = { u } };
            DB.SaveChanges();
        }

        public void addReg(Region u)
        {
            var DB = new DataClasses2DataContext() { Regions = { u } };
            DB.SaveChanges();
        }


        public void deleteUser(int id)
        {
            var DB = new DataClasses2DataContext();
            var ob = DB.Users.FirstOrDefault(o => o.Id == id);
            DB.Users.Remove(ob);

            DB.SaveChanges();
        }

        public void updateUser(User u)
        {
            var DB = new DataClasses2DataContext();
            var user = DB.Users.FirstOrDefault(ob => ob.Id == u.Id);
            // A missing user leaves nothing changed, and SaveChanges then has nothing to write. Id
            // and Type are not copied, so the stored role stays as it was.
            if (user != null)
            {
                user.Name = u.Name;
                user.Email = u.Email;
                user.Address = u.Address;
                user.Password = u.Password;
                user.Country = u.Country;
                user.Region = u.Region;
                user.Phone = u.Phone;
            }
            DB.SaveChanges();
        }

        public void deleteFeed(int Id)
        {
            var DB = new DataClasses2DataContext();
            var feed = DB.Feedbacks.FirstOrDefault(ob => ob.Id == Id);
            DB.Feedbacks.Remove(feed);
            DB.SaveChanges();
        }

        public void deleteCat(int Id)
        {
            var DB = new DataClasses2DataContext();
            // The category is looked up by Id and removed in the same way as a feedback row.
            var feed = DB.Categories.FirstOrDefault(ob => ob.Id == Id);
            DB.Categories.Remove(feed);
            DB.SaveChanges();
        }

        public void deleteReg(int Id)
        {
            var DB = new DataClasses2DataContext();
            var feed = DB.Regions.FirstOrDefault(ob => ob.Id == Id);
            DB.Regions.Remove(feed);
            DB.SaveChanges();
        }

        public IEnumerable<Category> getAllCats()
        {
            var DB = new DataClasses2DataContext();
            // Like getAllUsers, this returns the set itself, so each enumeration queries the
            // database.
            return DB.Categories;
        }

        public IEnumerable<Region> getAllRegs()
        {
            var DB = new DataClasses2DataContext();
            return DB.Regions;
        }

    }
}
