/*
 * Declares user account operations: checking whether an email is available, verifying credentials,
 * registering, looking up by id, and listing one user's ads.
 */
using System.Collections.Generic;
using System.Web;

namespace Ads.Models
{
    public interface IUserRepositry
    {
        bool checkAvailability(string email);
        User verifyUser(string Email, string Password);
        void AddUser(User u);
        IEnumerable<Ad> getMyAds(int uid);
        User findUser(int id);
    }
}
