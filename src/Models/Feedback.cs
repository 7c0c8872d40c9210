/*
 * One feedback entry of the data context: a sender's name, an email and a message.
 */
using System.Web;

namespace Ads.Models
{
    public class Feedback
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Message { get; set; }
    }
}
