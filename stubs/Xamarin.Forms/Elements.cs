// Stand-in for Xamarin.Forms (not served, and no Xamarin platform runs here): the elements, values and
// pages that the quiz uses, with no layout and no drawing. Navigation, alerts, the appearing of a page
// and its back button are handed to the platform (a console program plays it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class BindableProperty
    {
        public Type ReturnType { get; private set; }

        /// <summary>
        /// This stub keeps only the return type and drops the name, declaring type and default
        /// value, which Xamarin.Forms stores in the property.
        /// </summary>
        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue)
        {
            return new BindableProperty { ReturnType = returnType };
        }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public Binding(string path) { Path = path; }
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
    }

    public class BindableObject
    {
        private readonly Dictionary<string, Binding> bindings = new Dictionary<string, Binding>();
        private object bindingContext;

        public object BindingContext
        {
            get { return bindingContext; }
            set { bindingContext = value; OnBindingContextChanged(); }
        }

        // Attached values, such as a view's grid cell, only place it, and nothing is laid out here.
        public void SetValue(BindableProperty property, object value) { }

        internal void SetBinding(string propertyName, Binding binding)
        {
            bindings[propertyName] = binding;
            OnBindingContextChanged();
        }

        /// <summary>
        /// Copies each bound value once, when the context or a binding is set, so a later change on
        /// the source object is not followed; Xamarin.Forms listens for PropertyChanged and updates
        /// the target.
        /// </summary>
        protected virtual void OnBindingContextChanged()
        {
            foreach (var binding in bindings)
            {
                var property = GetType().GetProperty(binding.Key);
                var source = BindingContext == null ? null : BindingContext.GetType().GetProperty(binding.Value.Path);
                if (source == null)
                    continue;
                var value = source.GetValue(BindingContext);
                if (binding.Value.Converter != null)
                    value = binding.Value.Converter.Convert(value, property.PropertyType, null, CultureInfo.CurrentUICulture);
                property.SetValue(this, value);
            }
        }
    }

    public class Element : BindableObject
    {
        internal readonly Dictionary<string, object> NameScope = new Dictionary<string, object>();

        public string AutomationId { get; set; }
        public Element Parent { get; set; }

        public virtual IEnumerable<Element> LogicalChildren { get { return Enumerable.Empty<Element>(); } }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Overwrites every child's context, even one set on the child itself; Xamarin.Forms
            // passes it on only to children that have no context of their own.
            foreach (var child in LogicalChildren)
                child.BindingContext = BindingContext;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            object found;
            return element.NameScope.TryGetValue(name, out found) ? (T)found : default(T);
        }
    }

    public class Easing
    {
    }

    public class VisualElement : Element
    {
        public double Opacity { get; set; } = 1;
        public bool IsVisible { get; set; } = true;
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
        public double Scale { get; set; } = 1;
        public double Rotation { get; set; }
        public Color BackgroundColor { get; set; }
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;

        // Animations take no time here: each sets its end value and completes.
        public Task<bool> TranslateTo(double x, double y, uint length = 250, Easing easing = null)
        {
            TranslationX = x;
            TranslationY = y;
            return Task.FromResult(false);
        }

        public Task<bool> FadeTo(double opacity, uint length = 250, Easing easing = null)
        {
            Opacity = opacity;
            return Task.FromResult(false);
        }

        public Task<bool> ScaleTo(double scale, uint length = 250, Easing easing = null)
        {
            Scale = scale;
            return Task.FromResult(false);
        }

        public Task<bool> RotateTo(double rotation, uint length = 250, Easing easing = null)
        {
            Rotation = rotation;
            return Task.FromResult(false);
        }

        /// <summary>
        /// Never called in this stub, because nothing is laid out; Xamarin.Forms calls it whenever
        /// the element gets a new size.
        /// </summary>
        protected virtual void OnSizeAllocated(double width, double height)
        {
        }
    }

    public class GestureRecognizer : Element
    {
    }

    public class TapGestureRecognizer : GestureRecognizer
    {
        public int NumberOfTapsRequired { get; set; } = 1;

        public event EventHandler Tapped;

        public void SendTapped(View sender)
        {
            if (Tapped != null)
                Tapped(sender, EventArgs.Empty);
        }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
        public IList<GestureRecognizer> GestureRecognizers { get; } = new List<GestureRecognizer>();
    }

    [ContentProperty("Children")]
    public class Layout<T> : View where T : View
    {
        public Thickness Padding { get; set; }
        public IList<T> Children { get; } = new List<T>();

        public override IEnumerable<Element> LogicalChildren { get { return Children; } }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);

        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; } = 14;
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class ImageSource
    {
        /// <summary>
        /// The resource name and type are ignored and an empty source is returned, whereas
        /// Xamarin.Forms returns a source that loads that resource.
        /// </summary>
        public static ImageSource FromResource(string resource, Type resolvingType)
        {
            return new ImageSource();
        }

        /// <summary>
        /// The file name is ignored here, so the image shows nothing.
        /// </summary>
        public static implicit operator ImageSource(string file)
        {
            return new ImageSource();
        }
    }

    public class DataTemplate
    {
        private readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate; }

        public object CreateContent() { return loadTemplate(); }
    }

    [ContentProperty("View")]
    public class ViewCell : Element
    {
        public View View { get; set; }

        public override IEnumerable<Element> LogicalChildren { get { return new[] { View }; } }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; private set; }
    }

    public class ListView : View
    {
        private object selectedItem;

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public object Header { get; set; }
        public bool HasUnevenRows { get; set; }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value))
                    return;
                selectedItem = value;
                if (ItemSelected != null)
                    ItemSelected(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public override IEnumerable<Element> LogicalChildren { get { return Header is Element ? new[] { (Element)Header } : base.LogicalChildren; } }
    }
}
