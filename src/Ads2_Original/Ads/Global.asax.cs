/*
 * At start, registers areas, Web API configuration, global filters and routes, and then sets up
 * the database when its file is absent.
 */
using System.IO;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using Ads.Models;

namespace Ads
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            WebApiConfig.Register(GlobalConfiguration.Configuration);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            // The whole script is sent as one command through the data context, and only while
            // App_Data/Ads.db does not exist.
            if (!File.Exists(Server.MapPath("~/App_Data/Ads.db")))
                new DataClasses2DataContext().Database.ExecuteSqlCommand(File.ReadAllText(Server.MapPath("~/App_Data/Ads.sql")));
        }
    }
}
