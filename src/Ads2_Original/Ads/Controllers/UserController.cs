/*
 * Handles sign-up, login, logout and user pages through the injected IUserRepositry. Login1 stores
 * the user's Id, trimmed Type and trimmed Name in the session. This class and AdController read
 * that session to decide whether someone is logged in, and Logout clears the same three keys.
 * SignUp1 stores a new user with type "User" and then logs them in by passing the submitted
 * credentials to Login1.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Ads.Models;

namespace Ads.Controllers
{
    public class UserController : Controller
    {
        private  IUserRepositry userrepositry;

        public UserController(IUserRepositry userr)
        {
            userrepositry = userr;
        }

        public ActionResult Index()
        {
            return View();
        }

        public object checkavailability(String email)
        {
            // Answers in plain text with the result of the repository check, not with a view.
            if (userrepositry.checkAvailability(email))
                return "Available";
            else
                return "Not Available";
        }

        public object Login()
        {
            if (Session["Id"] == null)
                return View();
            else
                return "Already Login";
        }

        public object Login1(String Email, String Password)
        {
           var user = userrepositry.verifyUser(Email, Password);
            // A null result from verifyUser is reported as not found, and no session is set.
            if (user == null)
            {

                return "User Not Found.";
            }
            else if (user.Type.Trim()  == "User")
            {
                // Type is compared after trimming, so trailing spaces stored with it don't matter.
                // Each of the two known types gets the same session keys but is sent to its own
                // start page.
                Session["Id"] = user.Id;
                Session["Type"] = user.Type.Trim() ;
                Session["Name"] = user.Name.Trim();
                return RedirectToAction("../Home/Index");
            }
            else if (user.Type.Trim() == "Admin")
            {
                Session["Id"] = user.Id;
                Session["Type"] = user.Type.Trim() ;
                Session["Name"] = user.Name.Trim();
                return RedirectToAction("../Admin/Index");
            }
            // Any other type ends here, without a session.
            return "Error Occured";
        }

        public object SignUp()
        {
            if (Session["Id"] == null)
                return View();
            else
                return "Already Login";
        }

        public object Logout()
        {
            // Nulling the keys is enough to log out, because every login check in this class and
            // in AdController tests Session["Id"] for null.
            Session["Id"] = null;
            Session["Type"] = null;
            Session["Name"] = null;
            return RedirectToAction("../Home/Index");
        }

        public Object ViewMyAds()
        {
            if (Session["Id"] != null) { 
                int id = (int)Session["Id"];
                
                IEnumerable<Ad> ie = userrepositry.getMyAds(id);
                return View(ie);

                }
                 return "Need Login";
        }

        public Object userAd(int Id) {
            // Lists the ads of any user id without a login check, reusing the Ad/All view by its
            // path so the list looks like search results.
            var ie = userrepositry.getMyAds(Id);
            return View("~\\Views\\Ad\\All.cshtml", ie);

        }
        public Object Profile(int id)
        {
            if (Session["Id"] != null)
            {
                // Any logged-in user may view any profile by id; a missing user gives a text
                // reply.
                User u = userrepositry.findUser(id);
                if (u == null)
                {
                    return "User Not Found";
                }
                return View(u);
            }
            return "Need Login";
        }

        public Object SignUp1(User u)
        {
            // Whatever type was posted is replaced with "User", so a new account always takes the
            // User branch of Login1.
            u.Type = "User";

            try
            {
                userrepositry.AddUser(u);

                // Logs the new user in with the credentials just stored, so sign-up ends with the
                // same session and redirect as a normal login.
                return Login1(u.Email, u.Password);

            }
            catch (Exception ex)
            {
                // Any failure from AddUser or from the login is sent back as text containing the
                // full exception.
                return "Exception Occur : " + ex.ToString();
            }
        }

    }
}
