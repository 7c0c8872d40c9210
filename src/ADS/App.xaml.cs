using Xamarin.Forms;

namespace Ads
{
    public partial class App : Application
    {
        // The device's sound player: the platform hands it in.
        public static IMp3Player Mp3Player { get; set; }

        public App()
        {
            InitializeComponent();

            MainPage = new NavigationPage(new MainPage());
        }
    }

    public interface IMp3Player
    {
        void PlayMp3File(string fileName);
    }
}
