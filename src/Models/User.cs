/*
 * A user row of the data context: contact and place details, a password and a type stored as text,
 * and the user's Ads collection.
 */
using System.Collections.Generic;
using System.Web;

namespace Ads.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string Phone { get; set; }
        public string Type { get; set; }

        public   virtual ICollection<Ad> Ads { get; set; }
    }
}
