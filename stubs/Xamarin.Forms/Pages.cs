// Stand-in for Xamarin.Forms: pages, navigation and the application (see Elements.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        Task PushAsync(Page page, bool animated);
        Task PopToRootAsync();
    }

    // What a page asks of the platform: it answers through SetResult.
    public class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string Accept { get; private set; }
        public string Cancel { get; private set; }
        public TaskCompletionSource<bool> Result { get; } = new TaskCompletionSource<bool>();

        public void SetResult(bool result) { Result.TrySetResult(result); }
    }

    public class Page : VisualElement
    {
        public static event EventHandler<AlertArguments> AlertRequested;

        public string Title { get; set; }

        /// <summary>
        /// Null here for a page that has no NavigationPage parent; in Xamarin.Forms every page has
        /// a navigation object.
        /// </summary>
        public INavigation Navigation { get { return Parent as NavigationPage; } }

        public event EventHandler Appearing;

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return DisplayAlert(title, message, null, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var arguments = new AlertArguments(title, message, accept, cancel);
            // With no platform subscribed, this stub answers false at once, whereas Xamarin.Forms
            // shows a dialog and waits for the user.
            if (AlertRequested == null)
                arguments.SetResult(false);
            else
                AlertRequested(this, arguments);
            return arguments.Result.Task;
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        public virtual void SendAppearing()
        {
            OnAppearing();
            if (Appearing != null)
                Appearing(this, EventArgs.Empty);
        }

        public virtual bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get; set; }

        public override IEnumerable<Element> LogicalChildren { get { return new[] { Content }; } }
    }

    public class NavigationPage : Page, INavigation
    {
        private readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            root.Parent = this;
            stack.Add(root);
        }

        public Page CurrentPage { get { return stack.Last(); } }

        /// <summary>
        /// The animated flag is ignored, and the page left behind gets no disappearing call;
        /// Xamarin.Forms raises Disappearing on it.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            page.Parent = this;
            stack.Add(page);
            return Show();
        }

        public Task PopAsync()
        {
            stack.RemoveAt(stack.Count - 1);
            return Show();
        }

        public Task PopToRootAsync()
        {
            stack.RemoveRange(1, stack.Count - 1);
            return Show();
        }

        public override void SendAppearing()
        {
            CurrentPage.SendAppearing();
        }

        public override bool SendBackButtonPressed()
        {
            if (CurrentPage.SendBackButtonPressed())
                return true;
            if (stack.Count == 1)
                return false;
            PopAsync();
            return true;
        }

        private Task Show()
        {
            CurrentPage.SendAppearing();
            return Task.FromResult(true);
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Application : Element
    {
        public Application() { Current = this; }

        public static Application Current { get; set; }

        public Page MainPage { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
    }

    public static class Device
    {
        /// <summary>
        /// Settable in this stub and Other by default; in Xamarin.Forms it is read-only and reports
        /// the running platform.
        /// </summary>
        public static TargetPlatform OS { get; set; }
        public static TargetIdiom Idiom { get; set; }
    }

    public enum TargetPlatform { Other, Android, Windows }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop }
    public enum Aspect { AspectFit, AspectFill }
    public enum StackOrientation { Vertical, Horizontal }
    public enum TextAlignment { Start, Center, End }
    public enum GridUnitType { Absolute, Star, Auto }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; private set; }
        public double Top { get; private set; }
        public double Right { get; private set; }
        public double Bottom { get; private set; }

        public static implicit operator Thickness(double uniformSize) { return new Thickness(uniformSize); }
    }

    public struct GridLength
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute) { }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
    }

    public struct LayoutOptions
    {
        public static readonly LayoutOptions Start = new LayoutOptions { Alignment = "Start" };
        public static readonly LayoutOptions Center = new LayoutOptions { Alignment = "Center" };
        public static readonly LayoutOptions End = new LayoutOptions { Alignment = "End" };
        public static readonly LayoutOptions Fill = new LayoutOptions { Alignment = "Fill" };
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions { Alignment = "Center", Expands = true };
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions { Alignment = "Fill", Expands = true };

        public string Alignment { get; private set; }
        public bool Expands { get; private set; }
    }

    public struct Color
    {
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = new Color(0, 0, 0, 1);
        public static readonly Color White = new Color(1, 1, 1, 1);

        public Color(double r, double g, double b, double a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; private set; }
        public double G { get; private set; }
        public double B { get; private set; }
        public double A { get; private set; }

        // #RRGGBB or #AARRGGBB
        public static Color FromHex(string hex)
        {
            // Only six- and eight-digit forms are read here; Xamarin.Forms also accepts three- and
            // four-digit ones.
            hex = hex.TrimStart('#');
            var argb = Convert.ToUInt32(hex.Length == 6 ? "FF" + hex : hex, 16);
            return new Color((argb >> 16 & 255) / 255.0, (argb >> 8 & 255) / 255.0, (argb & 255) / 255.0, (argb >> 24) / 255.0);
        }
    }
}
