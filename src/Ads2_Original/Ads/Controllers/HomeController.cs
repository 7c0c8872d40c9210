/*
 * On each Index request, loads all categories and regions from the injected repository into the
 * session, overwriting earlier values, then renders the home view.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Ads.Models;

namespace Ads.Controllers
{
    public class HomeController : Controller
    {

        private IHomeRepositry homerepositry;

        public HomeController(IHomeRepositry h) {

            homerepositry = h;
        }

        public ActionResult Index()
        {

            
            Session["Categories"] = homerepositry.getAllCat();
            Session["Regions"] = homerepositry.getAllReg();

            return View();
        }

    }
}
