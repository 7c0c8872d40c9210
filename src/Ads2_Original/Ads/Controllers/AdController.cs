/*
 * Serves the ad pages: subcategory lists, search, display, add, update and delete, all through the
 * injected IAdRepositry. Each ad's pictures are kept on disk under ~/Images/AdImages/{Id}/ and
 * named {Id}{index}.jpg. The logged-in user is read from Session["Id"], which
 * UserController.Login1 sets. Delete and Update1 act only when that id equals the ad's UserId,
 * while Add and Update need only some id to be present. An action that refuses returns a plain
 * string instead of a view, which is why several actions return object.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Ads.Models;

namespace Ads.Controllers
{
    public class AdController : Controller
    {
        /// <summary>
        /// Supplied by Ninject through the IAdRepositry binding in NinjectWebCommon.
        /// </summary>
        private IAdRepositry adrepostry;

        public AdController(IAdRepositry obj)
        {
            adrepostry = obj;
        }

        public object Index()
        {

            return View();
        }

        public ActionResult Subcategory()
        {
            // Request["cat"] looks the name up in the query string, form, cookies and server
            // variables, and getSubCats matches it exactly against a Category name.
            var cat = Request["cat"];
            return View(adrepostry.getSubCats(cat));
        }

        public ActionResult Subcategory2()
        {
            var cat = Request["cat"];
            // Same data as Subcategory, rendered with the Subcategory2 view.
            return View(adrepostry.getSubCats(cat));
        }

        public ActionResult All(String Title, String Category, String Region, String scname = null)
        {

            // "ALL" is the wildcard for Category and Region, and scname narrows the results only
            // when a category is chosen.
            return View(adrepostry.searchAds(Title, Category, Region, scname));
        }

        public JsonResult All2(String Title, String Category, String Region, String scname = null)
        {
            // Builds the whole result list as one HTML string and returns it as JSON for the page
            // to insert.
            var Ads = adrepostry.searchAds(Title, Category, Region, scname);
            string z = "";
            foreach (var ad in Ads) {

                // The thumbnail links to the ad's first picture, the name Add gives the first
                // uploaded file; for ad 7 that is ../Images/AdImages/7/70.jpg. Title, price and
                // region are HTML-encoded before they are inserted.
                z = z + "<div class='center-block' style='background-color:aqua; width:80%; border-radius:10px; padding:20px'>" +
                    "<div style='width:30%;  height:220px; border:1px solid black'><a class='fancybox' href='../Images/AdImages/" + ad.Id + "/" + ad.Id + "0.jpg'> <img width='100%' height='220' src='../Images/AdImages/" + ad.Id + "/" + ad.Id + "0.jpg' /></a></div>" +
                    "<div style='width:70%; position:relative;margin-left:32%; margin-top:-230px;'>" +
                    "<h1><a href='/Ad/showAd?Id=" + ad.Id + "'>" + HttpUtility.HtmlEncode(ad.Title.Trim()) + "</a></h1>" +
                    "<h3>Price : " + HttpUtility.HtmlEncode(ad.Price) + "</h3>" +
                    "<h3>Region : " + HttpUtility.HtmlEncode(ad.Region) + "</h3>" +
                    "<p style='float:right; position:relative; top:-160px; left:-30px;'>Posting Time : " + ad.Time.Trim() + "</p>" +
                    "<br /><br /><br />" +
                    "</div>" +
                    "</div> <br />";

            }
            // AllowGet lets a GET request receive this JSON, which MVC refuses by default.
            return Json(z, JsonRequestBehavior.AllowGet);

        }

        public object Delete(int id)
        {
            // The ?. makes a missing ad yield null, which never equals the session id, so an
            // unknown id falls through to the refusal. The null check on Session["Id"]
            // short-circuits before the cast.
            if (Session["Id"] != null && adrepostry.findAd(id)?.UserId == (int)Session["Id"])
            {
                // The pictures folder is deleted before the row, so if Directory.Delete throws
                // (for example when the folder is absent), the ad record is kept.
                string path = System.IO.Path.Combine(Server.MapPath("~/Images/AdImages/" + id));
                System.IO.Directory.Delete(path, true);

                adrepostry.deleteAd(id);
                return RedirectToAction("../User/ViewMyAds");
            }
            else
                return "Login Required";
        }

        public object Update(int id)
        {
            // This checks only for a login; ownership is checked when the edited ad is posted to
            // Update1.
            if (Session["Id"] != null)
                return View(adrepostry.findAd(id));
            return "Login Required";
           
        }


        public object Update1(Ad ad, String scname)
        {

            if (Session["Id"] != null && adrepostry.findAd(ad.Id)?.UserId == (int)Session["Id"])
            {
                // The subcategory comes in as the separate scname field, and the owner is taken
                // from the session rather than from the form.
                ad.SubCategory = scname;
                ad.UserId = (int)Session["Id"];
                adrepostry.updateAd(ad);
                return RedirectToAction("../User/ViewMyAds");
            }
            return "Login Required";
        }

        public object showAd(int Id)
        {
            var dir = Server.MapPath("~/Images/AdImages/" + Id + "/");
            // An ad with no picture folder is treated as nonexistent and answered with 404.
            if (!System.IO.Directory.Exists(dir))
                return HttpNotFound();
            var ln = System.IO.Directory.GetFiles(dir).Length;
            // The file count in the folder equals the number of pictures Add saved for this ad.
            ViewBag.imgscount = ln;
            return View(adrepostry.findAd(Id));
        }

        [HttpPost]
        public Object Add(Ad a, String scname)
        {

            if (Session["Id"] == null)
                return "Login Required";
            // The owner and subcategory are set here, and the posting time is the server's local
            // time stored as text.
            a.UserId = (int)Session["Id"];
            a.SubCategory = scname;
            a.Time = DateTime.Now.ToString();
            adrepostry.addAd(a);
            // The folder is named from a.Id, so it is created only after addAd has saved the ad.
            var path = System.IO.Path.Combine(Server.MapPath("~/Images/AdImages/" + a.Id));
            System.IO.Directory.CreateDirectory(path);
            for (int i = 0; i < Request.Files.Count; i++)
            {
                HttpPostedFileBase image = Request.Files[i];
                // Files are numbered in upload order: for Id 12 with three files they become
                // 120.jpg, 121.jpg and 122.jpg, whatever their original format.
                image.SaveAs(Server.MapPath("~/Images/AdImages/" + a.Id + "/" + a.Id + i + ".jpg"));
            }

            // Shows search results for the new ad's title across all categories and regions.
            return RedirectToAction("../Ad/All", new { Title = a.Title, Category = "ALL", Region = "ALL" });
        }
    }
}
