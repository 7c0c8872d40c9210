// Stand-in for Xamarin.Forms.Xaml: loads a page's XAML (embedded in its assembly) at InitializeComponent,
// as Xamarin.Forms does without compiled XAML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Only Compile is defined in this stub; Xamarin.Forms also defines Skip = 1.
    /// </summary>
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// This stub discards the option, whereas Xamarin.Forms keeps it in the attribute's
        /// XamlCompilationOptions property.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType) where TXaml : Element
        {
            var assembly = callingType.GetTypeInfo().Assembly;
            foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".xaml")))
            {
                var root = XDocument.Load(assembly.GetManifestResourceStream(resource)).Root;
                if ((string)root.Attribute(XamlLoader.X + "Class") == callingType.FullName)
                {
                    new XamlLoader(view).Fill(view, root);
                    return view;
                }
            }
            throw new InvalidOperationException("No XAML resource for " + callingType.FullName);
        }
    }

    internal class XamlLoader
    {
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        private static readonly XNamespace Forms = "http://xamarin.com/schemas/2014/forms";
        /// <summary>
        /// This stub knows only Medium and Large, each with a fixed size; Xamarin.Forms also
        /// accepts names such as Default, Micro and Small, and asks the platform for each size
        /// through Device.GetNamedSize.
        /// </summary>
        private static readonly Dictionary<string, double> NamedSizes = new Dictionary<string, double> { { "Medium", 17 }, { "Large", 22 } };

        private readonly Element root;

        public XamlLoader(Element root) { this.root = root; }

        public void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class" && a.Name != X + "Key"))
            {
                var name = attribute.Name.LocalName;
                var dot = name.IndexOf('.');
                var evt = target.GetType().GetEvent(name);
                if (attribute.Name == X + "Name")
                    root.NameScope[attribute.Value] = target;
                else if (dot > 0)
                {
                    var property = (BindableProperty)TypeOf(element.GetDefaultNamespace() + name.Substring(0, dot), element).GetField(name.Substring(dot + 1) + "Property").GetValue(null);
                    ((BindableObject)target).SetValue(property, Convert(attribute.Value, property.ReturnType));
                }
                else if (evt != null)
                    evt.AddEventHandler(target, root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).CreateDelegate(evt.EventHandlerType, root));
                else
                    SetProperty(target, name, attribute.Value, element);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                    foreach (var item in child.Elements())
                        Add(target, property, Create(item), item);
                }
                else
                    Add(target, ContentProperty(target.GetType()), Create(child), child);
            }
        }

        private object Create(XElement element)
        {
            var type = TypeOf(element.Name, element);
            if (type == typeof(DataTemplate))
                return new DataTemplate(() => Create(element.Elements().Single()));
            if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value))
                return Convert(element.Value.Trim(), type);
            var created = Activator.CreateInstance(type);
            Fill(created, element);
            return created;
        }

        private static void Add(object target, PropertyInfo property, object value, XElement element)
        {
            var key = (string)element.Attribute(X + "Key");
            var current = property == null ? null : property.GetValue(target);
            if (key != null)
                ((IDictionary)(target as IDictionary ?? current))[key] = value;
            else if (current is IList)
                ((IList)current).Add(value);
            else
                property.SetValue(target, value);
            if (key == null && value is Element && target is Element)
                ((Element)value).Parent = (Element)target;
        }

        private void SetProperty(object target, string name, string text, XElement element)
        {
            var property = target.GetType().GetProperty(name);
            var value = text.StartsWith("{") ? Markup(text, element) : Convert(text, property.PropertyType);
            if (value is Binding)
                ((BindableObject)target).SetBinding(name, (Binding)value);
            else
                property.SetValue(target, value);
        }

        // {StaticResource Key}, {Binding Path, Converter=...} or {prefix:Name Value, Property=Value}
        private object Markup(string text, XElement element)
        {
            text = text.Substring(1, text.Length - 2).Trim();
            var space = text.IndexOf(' ');
            var head = space < 0 ? text : text.Substring(0, space);
            var arguments = new List<string>();
            int depth = 0, start = space + 1;
            for (var i = start; space > 0 && i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == ',' && depth == 0))
                {
                    arguments.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (text[i] == '{' || text[i] == '}')
                    depth += text[i] == '{' ? 1 : -1;
            }
            // This stub looks up StaticResource only in Application.Current.Resources, whereas
            // Xamarin.Forms first searches the resources of the element and its parents.
            if (head == "StaticResource")
                return Application.Current.Resources[arguments[0]];
            var colon = head.IndexOf(':');
            var type = head == "Binding" ? typeof(Binding) : TypeOf(element.GetNamespaceOfPrefix(head.Substring(0, colon)) + head.Substring(colon + 1) + "Extension", element);
            var extension = type == typeof(Binding) ? new Binding(null) : Activator.CreateInstance(type);
            foreach (var argument in arguments)
            {
                var equals = argument.IndexOf('=');
                var brace = argument.IndexOf('{');
                var named = equals > 0 && (brace < 0 || equals < brace);
                var property = named ? argument.Substring(0, equals).Trim() : type == typeof(Binding) ? "Path" : ContentProperty(type).Name;
                var value = named ? argument.Substring(equals + 1).Trim() : argument;
                type.GetProperty(property).SetValue(extension, value.StartsWith("{") ? Markup(value, element) : value);
            }
            // This stub passes null to ProvideValue, unlike Xamarin.Forms, which passes a service
            // provider that describes the target being set.
            return extension is IMarkupExtension ? ((IMarkupExtension)extension).ProvideValue(null) : extension;
        }

        private static PropertyInfo ContentProperty(Type type)
        {
            var attribute = type.GetTypeInfo().GetCustomAttribute<ContentPropertyAttribute>(true);
            return attribute == null ? null : type.GetProperty(attribute.Name);
        }

        // The default namespace is Xamarin.Forms; clr-namespace:Namespace[;assembly=Assembly] names the others.
        private Type TypeOf(XName name, XElement element)
        {
            if (name.Namespace == Forms)
                return typeof(Element).GetTypeInfo().Assembly.GetType("Xamarin.Forms." + name.LocalName, true);
            var parts = name.NamespaceName.Split(';');
            var assembly = parts.Length > 1 ? Assembly.Load(new AssemblyName(parts[1].Substring("assembly=".Length))) : root.GetType().GetTypeInfo().Assembly;
            return assembly.GetType(parts[0].Substring("clr-namespace:".Length) + "." + name.LocalName, true);
        }

        private static object Convert(string text, Type type)
        {
            double number;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.GetTypeInfo().IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(double))
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : NamedSizes[text];
            if (type == typeof(Color) && text.StartsWith("#"))
                return Color.FromHex(text);
            if (type == typeof(GridLength))
                return text == "Auto" ? GridLength.Auto : text.EndsWith("*") ? new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star) : new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
            if (type == typeof(Thickness))
            {
                var sizes = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return sizes.Length == 1 ? new Thickness(sizes[0]) : sizes.Length == 2 ? new Thickness(sizes[0], sizes[1]) : new Thickness(sizes[0], sizes[1], sizes[2], sizes[3]);
            }
            var field = type.GetField(text, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
                return field.GetValue(null);
            var implicitOperator = type.GetMethod("op_Implicit", new[] { typeof(string) });
            if (implicitOperator != null)
                return implicitOperator.Invoke(null, new object[] { text });
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
