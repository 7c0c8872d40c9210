/*
 * Checks, finds and adds users and lists their ads through a data context. Each method builds its
 * own context, so calls share no state and need no order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ads.Models
{
    public class UserRepositry : IUserRepositry
    {
        public bool checkAvailability(string email)
        {
            DataClasses2DataContext db = new DataClasses2DataContext();
            var on = db.Users.Any(ob => ob.Email == email);

            // Any is true when the email is taken, so this returns true only when no user has it.
            return !on;
        }

        public User verifyUser(string Email, string Password)
        {
            DataClasses2DataContext db = new DataClasses2DataContext();
            // Null when no user matches both values.
            User u = db.Users.FirstOrDefault(ob => ob.Email == Email && ob.Password == Password);
            return u;
        }
        public void AddUser(User u)
        {
            DataClasses2DataContext db = new DataClasses2DataContext();
            db.Users.Add(u);
            db.SaveChanges();
        }
        public IEnumerable<Ad> getMyAds(int uid)
        {
            DataClasses2DataContext db = new DataClasses2DataContext();
            // An unknown id yields an empty sequence, not null; ads come highest Id first.
            var ads = db.Users.FirstOrDefault(ob => ob.Id == uid)?.Ads.OrderByDescending(ob => ob.Id) ?? Enumerable.Empty<Ad>();
            return ads;
        }
        public User findUser(int id)
        {
            DataClasses2DataContext db = new DataClasses2DataContext();
            // Null when no user has this id.
            var user = db.Users.FirstOrDefault(ob => ob.Id == id);
            return user;
        }
    }
}
