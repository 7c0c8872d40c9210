/*
 * Holds a region with an integer id and a name.
 */
using System.Web;

namespace Ads.Models
{
    public class Region
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
