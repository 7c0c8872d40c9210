/*
 * Serves the admin area: every action first requires a session whose "Id" entry is set and whose
 * "Type" entry equals "Admin", and otherwise returns the plain text "Admin Login Required".
 * Listing actions pass data from the injected IAdminRepositry to a view. Add, update and delete
 * actions call the repository and then redirect to the matching listing. DeleteExpiredAds walks
 * all ads and removes each one older than 30 days, first from disk and then from the repository.
 * Actions return object so either a view result or a string can come back, and MVC sends a
 * non-ActionResult value as text content.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Ads.Models;

namespace Ads.Controllers
{
    public class AdminController : Controller
    {
       /// <summary>
       /// Set once by the constructor and shared by all actions, so each data access in this
       /// controller goes through it.
       /// </summary>
       private IAdminRepositry adminrepositry;

       /// <summary>
       /// Receives the repository from whoever constructs the controller, so the controller holds
       /// no data source of its own.
       /// </summary>
       public AdminController(IAdminRepositry obj)
       {
           adminrepositry = obj;
       }

        public object Index()
        {
            // Equals is called on the literal, so a missing or non-string "Type" entry gives false
            // instead of throwing. Both checks must pass before the view is shown, and the same
            // guard repeats in each action below.
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View();
            }
            else
                return "Admin Login Required";
        }

        /// <summary>
        /// Returns the number of removed ads as text; for example, three qualifying ads give "&gt;
        /// 3 ads successfully deleted".
        /// </summary>
        public object DeleteExpiredAds()
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {

                int cont = 0;
                var Ads = adminrepositry.getAllAds();
                foreach (var ad in Ads) {

                    DateTime starttime;
                    // If Time does not parse, TryParse leaves starttime at DateTime.MinValue, so
                    // the duration spans centuries and the ad counts as expired. A null Time
                    // throws here because of Trim.
                    DateTime.TryParse(ad.Time.Trim(), out starttime);
                    DateTime currenttime = DateTime.Now;

                    TimeSpan duration = currenttime.Subtract(starttime);
                    // Days is only the whole-day part of the span. An ad posted 30 days and 23
                    // hours ago gives 30 and stays, while one posted 31 days ago gives 31 and is
                    // removed.
                    if (duration.Days  > 30) {
                        cont++;
                        // Each ad's images sit in a folder named by its Id under
                        // ~/Images/AdImages; for example, ad 12 uses .../AdImages/12.
                        string path = System.IO.Path.Combine(Server.MapPath("~/Images/AdImages/"), "" + ad.Id);
                        // The recursive delete removes the folder together with its files. If the
                        // folder does not exist this throws, which ends the loop before this ad's
                        // record and any later ads are deleted.
                        System.IO.Directory.Delete(path, true);
                        // The record is removed only after its image folder is gone.
                        adminrepositry.deleteAd(ad.Id);
                    }
                
                }

                return "> " + cont + " ads successfully deleted";

            }
            else
                return "Admin Login Required";
        }


       public Object Delete()
        {
             if(Session["Id"] != null && "Admin".Equals(Session["Type"]))
             {
                 return View(adminrepositry.getAllUsers());
              }
              else
                 return "Admin Login Required";
        }

        public Object ViewAll()
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View(adminrepositry.getAllUsers());
            }
            else
                return "Admin Login Required";
        }

        public Object ViewAllFeed()
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View(adminrepositry.getAllFeeds());
            }
            else
                return "Admin Login Required";
        }

        public object ViewAllCat()
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View(adminrepositry.getAllCats());
            }
            else
                return "Admin Login Required";
        }
       
        public object ViewAllSubCat()
        {
            // This view receives the full category list, the same data that ViewAllCat passes.
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View(adminrepositry.getAllCats());
            }
            else
                return "Admin Login Required";
        }
        
        /// <summary>
        /// The sub-category name and its category name go to the repository exactly as given; they
        /// are not checked here for empty or unknown values.
        /// </summary>
        public object AddSubCat(String scname,String cname)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.addSubCat(scname, cname);
                return RedirectToAction("../Admin/ViewAllSubCat");
            }
            else
                return "Admin Login Required";
        }
        
          public object ViewAllReg()
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View(adminrepositry.getAllRegs());
            }
            else
                return "Admin Login Required";
        }

        /// <summary>
        /// MVC model binding fills c from the request values. It is stored without checks, and the
        /// admin is then sent back to the category list.
        /// </summary>
        public object AddCat(Category c)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.addCat(c);
                return RedirectToAction("../Admin/ViewAllCat");
            }
            else
                return "Admin Login Required";
        }
       
        public object AddReg(Region c)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.addReg(c);
                return RedirectToAction("../Admin/ViewAllReg");
            }
            else
                return "Admin Login Required";
        }
             
        public object DeleteCat(int Id)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.deleteCat(Id);
               return RedirectToAction("../Admin/ViewAllCat");
            }
            else
                return "Admin Login Required";
        }
        
        public object DeleteSubCat(int Id)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.deleteSubCat(Id);
                return RedirectToAction("../Admin/ViewAllSubCat");
            }
            else
                return "Admin Login Required";
        }
        
        public object DeleteReg(int Id)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.deleteReg(Id);
                return RedirectToAction("../Admin/ViewAllReg");
            }
            else
                return "Admin Login Required";
        }
        

       public Object Update()
        {
             if(Session["Id"] != null && "Admin".Equals(Session["Type"]))
             {
                 return View(adminrepositry.getAllUsers());
              }
            else
                return "Admin Login Required";
        }

       /// <summary>
       /// Update shows the user list and Update1 loads one user for editing. This action saves the
       /// bound user and returns to ViewAll.
       /// </summary>
       public Object Update2(User u)
       {
           if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
           {
               adminrepositry.updateUser(u);
               return RedirectToAction("../Admin/ViewAll");
           }
           else
               return "Admin Login Required";
       }

       public Object DeleteFeed(int Id)
       {
           
           if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
           {
               adminrepositry.deleteFeed(Id);
               return RedirectToAction("../Admin/ViewAllFeed");
           }
           else
               return "Admin Login Required";
       }
       
        public Object Update1(int Id)

        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                try
                {
                    User u = adminrepositry.findUser(Id);
                    // A missing user is turned into an exception, so the catch below reports it
                    // the same way as a repository failure.
                    if (u == null)
                    {
                        throw new Exception("User Not Found");
                    }
                    return View(u);
                }
                catch (Exception ex)
                {
                    // The response is the full exception string, including type, message and stack
                    // trace, in place of a view.
                    return "Exception Occur : " + ex.ToString();
                }
            }
            else
                return "Admin Login Required";
        }

        public Object Insert()

        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                return View();
                
            }
            else
                return "Admin Login Required";
        }

        /// <summary>
        /// Insert shows the empty form. This action stores the posted user and redirects to
        /// ViewAll, or returns the exception text if addUser throws.
        /// </summary>
        public Object Insert1(User u)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                try
                {
                    adminrepositry.addUser(u);
                    return RedirectToAction("../Admin/ViewAll");

                }
                catch (Exception ex)
                {
                    return "Exception Occur : " + ex.ToString();
                }
            }
            else
                return "Admin Login Required";
        }

        /// <summary>
        /// Deletes the user with the given Id through the repository and returns to the user list;
        /// unlike Update1, it does no lookup first.
        /// </summary>
        public Object Delete1(int Id)
        {
            if (Session["Id"] != null && "Admin".Equals(Session["Type"]))
            {
                adminrepositry.deleteUser(Id);
                return RedirectToAction("../Admin/ViewAll");
            }
            else
                return "Admin Login Required";
        }           

    }
}
