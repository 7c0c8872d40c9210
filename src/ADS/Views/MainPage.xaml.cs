/*
 * Main menu of a car quiz. The constructor subscribes to error messages, plays a sound, loads
 * settings and rebuilds the static quiz item list by parsing embedded resource names. Each time
 * the page appears, it either jumps to the prizes page after a quiz or rebuilds the menu entries,
 * unlocking each one by comparing total coins with its threshold. Choosing an entry shows an alert
 * if it is locked, opens the prizes page for index 0, or stores the index in Config.QuizLevel and
 * opens the game page. The pages share state through the static Models.Config and Models.QuizData.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Reflection;

using Xamarin.Forms;

namespace Ads
{
	public partial class MainPage : ContentPage
	{
		double _width;
		double _height;

		/// <summary>
		/// Replaced with a new list on every OnAppearing run, and that list becomes LevelSelector's
		/// items source.
		/// </summary>
		public List<Models.MenuItem> MenuItems = new List<Models.MenuItem>();

		public const string s_myRemoveAdsIAP = "com.zennenia.xamarinpeppequiz.ads";

		public MainPage ()
		{
            InitializeComponent();
            // Registered against this page as recipient, so every broadcast ADSError message
            // writes its text into ADSErrorLabel through HandleStatusMessage.
            Messenger.Default.Register<MessageModels.ADSError>(this, HandleStatusMessage);
            App.Mp3Player.PlayMp3File("thunder.mp3");
            Models.Config.LoadData();
            // Reset before the scan, so constructing the page again rebuilds the list instead of
            // appending duplicates to it.
            Models.QuizData.Items = new List<Models.QuizData.QuizItem>();

            // Bindings in the XAML resolve against the page's own public members, such as
            // MenuItems.
            BindingContext = this;

            Assembly sAssembly = typeof(MainPage).GetTypeInfo().Assembly;
            // Returns every embedded resource, so only names that split into exactly four '#'
            // parts become quiz items. For example,
            // "Ads.Assets.Images.QuizItems.1965#Some_Brand#Some_Model#Front.jpg" gives year 1965,
            // brand "Some Brand", model "Some Model", IsFront, Level 103 and IsClassic.
            var resources = sAssembly.GetManifestResourceNames();
            foreach (var resource in resources)
            {
                Models.QuizData.QuizItem item = new Models.QuizData.QuizItem();
                var elements = resource.Split('#');
                if (elements.Length == 4)
                {
                    item.FileName = resource;
                    // int.Parse throws if the first part is not a number once the folder prefix is
                    // removed, and that exception would abort page construction.
                    item.CarYear = int.Parse(elements[0].Replace("Ads.Assets.Images.QuizItems.", ""));
                    item.CarBrand = elements[1].Replace("_", " ");
                    item.CarModel = elements[2].Replace("_", " ");
                    // The suffix sets a Level value that matches a menu Index: Internal is 105,
                    // Front 103 and Back 104.
                    if ("Internal".Equals(elements[3].Replace(".jpg","")))
                    {
                        item.IsInternal = true;
                        item.Level = 105;
                    }
                    else if ("Front".Equals(elements[3].Replace(".jpg","")))
                    {
                        item.IsFront = true;
                        item.Level = 103;
                    }
                    else if ("Back".Equals(elements[3].Replace(".jpg","")))
                    {
                        item.Level = 104;
                        item.IsBack = true;
                    }
                    else if ("0.jpg".Equals(elements[3]) && item.CarYear <= 1980)
                    {
                        // Only a "0.jpg" suffix with a year up to and including 1980 gets level
                        // 106. A 1985 item ending in "0.jpg" falls through to the else branch and
                        // gets Level 0.
                        item.Level = 106;
                        item.IsBack = true;
                    }
                    else
                    {
                        // Any other suffix must be numeric, such as "4.jpg" giving Level 4. A
                        // non-numeric suffix throws here.
                        item.Level = int.Parse(elements[3].Replace(".jpg", ""));
                    }
                    item.Label = item.CarBrand + " " + item.CarModel;
                    // The check is strict, so a 1980 item counts as classic for level 106 (<=
                    // 1980) but gets IsClassic false.
                    if (item.CarYear < 1980)
                        item.IsClassic = true;
                    Models.QuizData.Items.Add(item);
                }
            }
        }

        protected override void OnAppearing()
        {
            // Just finished a Quiz and got here;
            // Load PrizesPage;
            if (Models.Config.GettingBackToPrizes)
            {
                // The flag is cleared before the push, so the next time this page appears it
                // rebuilds the menu instead of redirecting again.
                Models.Config.GettingBackToPrizes = false;
                Navigation.PushAsync(new Views.ThePizesPage(), true);
                return;
            }

            // Coins are read on every appearance, so coins won in a quiz unlock entries as soon as
            // the player comes back to this page.
            CoinsTotalTitle.Text = Models.Config.Configuration.TotalCoins.ToString();

            Type type = typeof(MainPage);

            BackgroundImage.Source = ImageSource.FromResource("Ads.Assets.Images.backgrounds.back1.jpg", type);
            titlelogo1.Source = ImageSource.FromResource("Ads.Assets.Images.titlelogos.titlelogo1.png", type);
            titlelogo2.Source = ImageSource.FromResource("Ads.Assets.Images.titlelogos.titlelogo2.png", type);
            titlelogo3.Source = ImageSource.FromResource("Ads.Assets.Images.titlelogos.titlelogo3.png", type);
            titlelogo4.Source = ImageSource.FromResource("Ads.Assets.Images.titlelogos.titlelogo4.png", type);
            titlelogo5.Source = ImageSource.FromResource("Ads.Assets.Images.titlelogos.titlelogo5.png", type);
            Coin1.Source = ImageSource.FromResource("Ads.Assets.Images.other.coin1.png", type);

            // Each Index is the quiz level handed to the game page and matches the Level values
            // set in the constructor, with 0 kept for the prizes page. For example, 1200 coins
            // enables Levels 2, 3 and 4 and Front Cars, but not Back Cars (2000) or Internals
            // (3000).
            MenuItems = new List<Models.MenuItem>();

            //Level 1
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.Button1Text,
                IsEnabled = true,
                Threshold = 0,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.1.jpg", type),
                Index = 1
            });
            //Level 2
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.Button2Text,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 100,
                Threshold = 100,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.2.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.2BW.jpg", type),
                Index = 4
            });
            //Level 3
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.Button3Text,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 500,
                Threshold = 500,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.3.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.3BW.jpg", type),
                Index = 6
            });
            //Level 4
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.Button4Text,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 1000,
                Threshold = 1000,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.6.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.6BW.jpg", type),
                Index = 9
            });
            // Classic Car
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.ButtonClassicCarsText,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 0,
                Threshold = 0,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.5.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.5BW.jpg", type),
                Index = 106
            });
            //Front Cars
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.ButtonFrontText,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 1000,
                Threshold = 1000,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.9.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.9BW.jpg", type),
                Index = 103
            });
            //Internals
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.ButtonInternalText,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 3000,
                Threshold = 3000,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.7.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.7BW.jpg", type),
                Index = 105
            });
            //Back Cars
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.ButtonBackText,
                IsEnabled = Models.Config.Configuration.TotalCoins >= 2000,
                Threshold = 2000,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.8.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.8BW.jpg", type),
                Index = 104
            });
            //Prizes
            MenuItems.Add(new Models.MenuItem()
            {
                Title = Resx.AppResources.ButtonGarageText,
                IsEnabled = true,
                Threshold = 0,
                Background = ImageSource.FromResource("Ads.Assets.Images.menu.10.jpg", type),
                BackgroundDisabled = ImageSource.FromResource("Ads.Assets.Images.menu.10BW.jpg", type),
                Index = 0
            });
            // Assigning a freshly built list makes the selector show the current unlock states.
            LevelSelector.ItemsSource = MenuItems;
        }

        void HandleStatusMessage(MessageModels.ADSError msg)
        {
            // Runs for each ADSError message sent through the default Messenger. The label keeps
            // only the latest text.
            ADSErrorLabel.Text=msg.ErrorText;
        }

        async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Clearing the selection lets the same entry be chosen again. It also raises
            // ItemSelected with null, which the handler ignores.
            LevelSelector.SelectedItem = null;
        }

        async void LevelSelector_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Null comes from the selection reset on appearing, not from the user.
            if (e.SelectedItem == null)
            {
                return;
            }

            var TheSelectedItem = e.SelectedItem as Models.MenuItem;
            // A locked entry only shows an alert that includes its coin threshold, and nothing is
            // stored or navigated.
            if (!TheSelectedItem.IsEnabled)
            {
                await DisplayAlert(Resx.AppResources.PrizeNotAvailableTitle, String.Format(Resx.AppResources.LevelUnavailableMoreCoins, TheSelectedItem.Threshold), Resx.AppResources.OKButton);
            }
            else
            {
                // Index 0 is the prizes entry, so it skips setting the quiz level.
                if (TheSelectedItem.Index == 0)
                {
                    // Prizes Page
                    App.Mp3Player.PlayMp3File("sfxchoise.mp3");
                    Navigation.PushAsync(new Views.ThePizesPage(), true);
                }
                else
                {
                    // Stored in shared configuration before the game page is created, so the quiz
                    // level is already set when that page is built.
                    Models.Config.QuizLevel = TheSelectedItem.Index;

                    // Level page
                    App.Mp3Player.PlayMp3File("sfxchoise.mp3");
                    Navigation.PushAsync(new Views.TheGamePage(), true);
                }
            }
        }
    }
}
