using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ads
{
    // {i18n:Translate Key}: the text of Key in the app's resources.
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Resx.AppResources.ResourceManager.GetString(Text, Resx.AppResources.Culture);
        }
    }
}
