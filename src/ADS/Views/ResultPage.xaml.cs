/*
 * Shows the coins just won and the total coins, with a win sound; both the back button and a tap
 * return to the root page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalaSoft.MvvmLight;

using Ads.Models;

namespace Ads.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ResultPage : ContentPage
    {
        public ResultPage()
        {
            InitializeComponent();           

            // Read once at construction, so the labels keep the values from when the page was
            // built.
            CoinsAmount.Text = Config.CoinsAmount.ToString();
            CoinsTotal.Text = Config.Configuration.TotalCoins.ToString();

            App.Mp3Player.PlayMp3File("sfxwin.mp3");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            BackgroundImage.Source = ImageSource.FromResource("Ads.Assets.Images.backgrounds.back5.jpg", typeof(ResultPage));

            Coin1.Source = ImageSource.FromResource("Ads.Assets.Images.other.coin1.png", typeof(ResultPage));
            Coin2.Source = ImageSource.FromResource("Ads.Assets.Images.other.coin1.png", typeof(ResultPage));
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopToRootAsync();
            // Returning true stops the default back handling, so the pop to root replaces the
            // usual single-page pop.
            return true;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only the tap path sets this flag; the back button leaves it unchanged.
            Config.GettingBackToPrizes = true;
            Navigation.PopToRootAsync();
        }

    }
}
