/*
 * Builds a grid of 40 prize images from embedded resources whose names start with the prizes
 * prefix, and lets the user buy a prize by tapping it. Prizes not yet owned are dimmed. Each
 * image's AutomationId carries its slot index and display name. The tap handler reads these to
 * price the prize, checks and deducts coins from the shared Config.Configuration, saves, and
 * brightens the image.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ads.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ads.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThePizesPage : ContentPage
	{
		private double _width;
		private double _height;
		List<string> PrizesFiles = new List<string>();

		public ThePizesPage()
		{
			InitializeComponent();
			// Both coin labels show the same total; the purchase handler refreshes them the same
			// way.
			CoinsTotalTitle.Text = CoinsTotal.Text = Config.Configuration.TotalCoins.ToString();

			BindingContext = Config.Configuration;

			PrizesFiles = new List<string>();
			
			var type = typeof(ThePizesPage);

			var assembly = typeof(MainPage).GetTypeInfo().Assembly;
			foreach (var res in assembly.GetManifestResourceNames())
			{
				if (res.StartsWith("Ads.Assets.Images.prizes"))
				{
					PrizesFiles.Add(res);
				}
			}
			// The loops index PrizesFiles in manifest order and need at least 40 matching
			// resources; row i, column j maps to slot i*5+j, so row 2, column 3 is slot 13.
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					int index = i * 5 + j;

					// The AutomationId is "index#name", with the resource prefix and ".png"
					// removed, and is split apart again in MyTapRecognizer_Tapped.
					var img = new Image
					{
						Margin = 0,
						Aspect = Aspect.AspectFit,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						AutomationId = index.ToString() + "#" + PrizesFiles[index].Replace("Ads.Assets.Images.prizes.", "").Replace(".png", ""),
						Source = ImageSource.FromResource(PrizesFiles[index], type),
						Opacity = 0.25
					};
					if (Config.Configuration.Achievement[index])
					{
						img.Opacity = 1;
					}
					OverlayGrid.Children.Add(img);
					img.SetValue(Grid.ColumnProperty, j);
					img.SetValue(Grid.RowProperty, i);

					var tapGestureRecognizer = new TapGestureRecognizer();

					tapGestureRecognizer.NumberOfTapsRequired = 1;

					tapGestureRecognizer.Tapped += MyTapRecognizer_Tapped;

					img.GestureRecognizers.Add(tapGestureRecognizer);
				}
			}
			
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			var type = typeof(ThePizesPage);

			BackgroundImage.Source = ImageSource.FromResource("Ads.Assets.Images.backgrounds.back2.jpg", type);

			Coin1.Source = ImageSource.FromResource("Ads.Assets.Images.other.coin1.png", type);
			Coin2.Source = ImageSource.FromResource("Ads.Assets.Images.other.coin1.png", type);
		}

		async void MyTapRecognizer_Tapped(object sender, EventArgs e)
		{
			Image senderImage = (Image)sender;
			// Opacity above 0.9 marks an owned prize, so tapping it does nothing.
			if (senderImage.Opacity > 0.9) return;

			string[] achiv = senderImage.AutomationId.Split('#');
			int AchievementIndex = Int32.Parse(achiv[0]);
			// The price is index*50 plus the rounded index^2.5, truncated to tens, plus 10; for
			// index 4: 200+32=232, then 230, then 240, and index 0 costs 10.
			int requiredCoins = ((AchievementIndex*50 + Convert.ToInt32(Math.Pow(AchievementIndex, 2.5))) / 10) * 10 + 10;
			string achieveName = achiv[1];

			bool answer = await DisplayAlert(Resx.AppResources.AchievementTitle, string.Format(Resx.AppResources.AchievementMessage, achieveName, requiredCoins),
				Resx.AppResources.BuyButton, Resx.AppResources.LaterButton);
            if (answer == true)
            {
				// Coins are spent only when the total covers the price, and data is saved before
				// the labels and image update.
				if(Config.Configuration.TotalCoins >= requiredCoins)
                {
					Config.Configuration.Achievement[AchievementIndex] = true;
					Config.Configuration.TotalCoins -= requiredCoins;
					Config.SaveData();
					CoinsTotalTitle.Text = CoinsTotal.Text = Config.Configuration.TotalCoins.ToString();
					senderImage.Opacity = 1;
				}
                else
                {
					await DisplayAlert(Resx.AppResources.PrizeNotAvailableTitle, Resx.AppResources.PrizeNotAvailableMessage,
						Resx.AppResources.OKButton);
				}
            }
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true suppresses the default back action, so the app goes to the root page
			// instead.
			Navigation.PopToRootAsync();
			return true;
		}

		protected override async void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			_width = width - 20;
			_height = height - 120;
		}

		void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// hide
			CoverGrid.IsVisible = false;
		}
	}
}
