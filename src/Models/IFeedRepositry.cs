/*
 * Declares one operation that stores a submitted Feedback record.
 */
using System.Web;

namespace Ads.Models
{
    public interface IFeedRepositry
    {
        void AddFeed(Feedback f);
    }
}
