/*
 * Lets visitors submit feedback without any session check. Index shows the form, and Add hands the
 * bound Feedback to the injected repository and then redirects home.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Ads.Models;

namespace Ads.Controllers
{
    public class FeedbackController : Controller
    {
        private IFeedRepositry feedrepoitry;

        public FeedbackController(IFeedRepositry obj)
        {
            feedrepoitry = obj;
        }

        // GET: /Feedback/

        public ActionResult Index()
        {
            
            return View();
        }

        public object Add(Feedback f)
        {
            try
            {
                feedrepoitry.AddFeed(f);
                return RedirectToAction("../Home/Index");

            }
            catch (Exception ex)
            {
                // On failure the visitor gets the full exception text instead of a redirect.
                return "Exception Occur : " + ex.ToString();
            }
        }

    }
}
