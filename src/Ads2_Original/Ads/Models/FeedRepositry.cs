/*
 * Adds one feedback to a fresh context's Feedbacks set and then saves it.
 */
using System.Data.Entity;
using System.Web;

namespace Ads.Models
{
    public class FeedRepositry:IFeedRepositry
    {
        public void AddFeed(Feedback f)
        {
               var DB = new DataClasses2DataContext {Feedbacks = {f}};
                DB.SaveChanges();
        }
    }
}
