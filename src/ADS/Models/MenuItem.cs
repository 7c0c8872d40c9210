/*
 * Holds the data of one menu entry: a title, an enabled flag, a threshold, two backgrounds and an
 * index.
 */
using Xamarin.Forms;

namespace Ads.Models
{
    public class MenuItem
    {
        public string Title { get; set; }
        public bool IsEnabled { get; set; }
        public int Threshold { get; set; }
        public ImageSource Background { get; set; }
        public ImageSource BackgroundDisabled { get; set; }
        public int Index { get; set; }
    }
}
