/*
 * Drives the quiz through ConsolePlatform without a terminal. Answers to prompts come from a
 * string, the screen goes to a StringWriter, and every alert message is collected. Each test
 * starts a fresh App and taps choices by the start of their shown text. It reads controls by name
 * and checks Config's static fields, which the app shares with the assertions. Saved data goes to
 * a new temporary folder for each test instance, so Config.SaveData and LoadData start from
 * nothing and can be used to check what was persisted.
 */
using Ads.Models;
using Ads.Views;
using QuizConsole;
using Xamarin.Forms;
using Xunit;

namespace Ads.Tests
{
    // The quiz through App and the stand-in, driven as the console platform drives it; saved data in a new folder.
    public class QuizTests
    {
        readonly StringWriter screen = new StringWriter();
        readonly List<string> alerts = new List<string>();

        public QuizTests()
        {
            // On Linux, LocalApplicationData follows XDG_DATA_HOME, so Config's file lands in this
            // empty folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            // Messages are only recorded here; the platform's own handler still answers each alert
            // from the answers string.
            Page.AlertRequested += (sender, alert) => alerts.Add(alert.Message);
        }

        ConsolePlatform Start(string answers = "")
        {
            // The answers string serves the alert prompts. Once it runs out, ReadLine gives null,
            // which an alert takes as no.
            var platform = new ConsolePlatform(new StringReader(answers), screen);
            platform.Start();
            return platform;
        }

        /// <summary>
        /// Runs the first choice whose text starts with the prefix; First throws if none does.
        /// </summary>
        static void Tap(ConsolePlatform platform, string text) => platform.Show().First(choice => choice.Key.StartsWith(text)).Value();

        static T Find<T>(ConsolePlatform platform, string name) => ((Element)platform.Navigation.CurrentPage).FindByName<T>(name);

        static void SaveCoins(int coins)
        {
            Config.Configuration = new Configuration { TotalCoins = coins };
            Config.SaveData();
        }

        [Fact]
        public void MainMenuOpensLevelsByCoins()
        {
            var platform = Start();
            Assert.IsType<MainPage>(platform.Navigation.CurrentPage);
            // With no saved coins, only Level 1, Classic cars and Prizes are shown whole; a faded
            // element gets (locked) appended.
            Assert.Equal(new[] { "Level 1", "Level 2 (locked)", "Level 3 (locked)", "Level 4 (locked)", "Classic cars", "Front views (locked)", "Interiors (locked)", "Back views (locked)", "Prizes" },
                platform.Show().Select(choice => choice.Key));

            SaveCoins(1000);
            // After 1000 coins are saved, a new App reads them back and 7 of the 9 choices are
            // open.
            Assert.Equal(7, Start().Show().Count(choice => !choice.Key.EndsWith("(locked)")));
        }

        [Fact]
        public void ClosedLevelNamesItsThresholdOpenLevelsOpen()
        {
            // The single newline answers the one-button alert that the closed Level 2 raises.
            var platform = Start("\n");
            Tap(platform, "Level 2");
            Assert.Equal("You need 100 coins to open this level.", alerts.Single());
            Assert.IsType<MainPage>(platform.Navigation.CurrentPage);

            Tap(platform, "Classic cars");
            Assert.IsType<TheGamePage>(platform.Navigation.CurrentPage);
            Assert.Equal(106, Config.QuizLevel);
            // True means a page was popped, here returning to the main page.
            Assert.True(platform.Navigation.SendBackButtonPressed());
            Tap(platform, "Prizes");
            Assert.IsType<ThePizesPage>(platform.Navigation.CurrentPage);
        }

        [Fact]
        public void ARoundAddsTheCoinsWonAndShowsTheResult()
        {
            var platform = Start();
            Tap(platform, "Level 1");
            for (var question = 0; question < Config.QuestionsCount; question++)
            {
                // Each question shows five distinct choice texts.
                Assert.Equal(5, platform.Show().Select(choice => choice.Key).Distinct().Count());
                Tap(platform, QuizData.TheAnswer);
                // After the tenth answer the result page replaces the game page, so only medals 0
                // to 8 are checked on the game page.
                if (question < 9)
                    Assert.True(Find<Image>(platform, "Medal" + question).IsVisible);
            }

            Assert.IsType<ResultPage>(platform.Navigation.CurrentPage);
            Assert.True(Config.CoinsAmount >= 20);
            Assert.Equal(Config.CoinsAmount.ToString(), Find<Label>(platform, "CoinsAmount").Text);
            Assert.Equal(Config.CoinsAmount, Config.Configuration.TotalCoins);
            // Reloading from the file shows the total was written, not only held in memory.
            Config.LoadData();
            Assert.Equal(Config.CoinsAmount, Config.Configuration.TotalCoins);

            Tap(platform, "Tap here");
            Assert.IsType<ThePizesPage>(platform.Navigation.CurrentPage);
            Assert.True(platform.Navigation.SendBackButtonPressed());
            Assert.IsType<MainPage>(platform.Navigation.CurrentPage);
        }

        [Fact]
        public void AWrongAnswerHidesTheWrongOptionsAndEarnsNothing()
        {
            var platform = Start();
            Tap(platform, "Level 1");
            var answer = QuizData.TheAnswer;
            var options = Enumerable.Range(1, 5).Select(i => Find<Grid>(platform, "Option" + i)).ToList();
            var shown = new List<string>();
            // The replacement player records, at each sound, the texts of options whose opacity is
            // above zero.
            App.Mp3Player = new Sound(file => shown.AddRange(options.Where(option => option.Opacity > 0).Select(option => ((Label)option.Children[0]).Text)));
            var wrong = options.First(option => ((Label)option.Children[0]).Text != answer);
            // The tap goes straight to the option's recognizer, with no console numbering
            // involved.
            wrong.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(wrong);

            // When the sound plays, only the right option is still visible, and the sound plays
            // once.
            Assert.Equal(new[] { answer }, shown);
            Assert.Equal(0, Config.CoinsAmount);
            Assert.False(Find<Image>(platform, "Medal0").IsVisible);
            // The question has moved on after the wrong answer.
            Assert.NotEqual(answer, QuizData.TheAnswer);
        }

        class Sound : IMp3Player
        {
            readonly Action<string> played;

            public Sound(Action<string> played) => this.played = played;

            public void PlayMp3File(string fileName) => played(fileName);
        }

        [Fact]
        public void PrizesAreBoughtWithEnoughCoinsOnly()
        {
            SaveCoins(15);
            // Alert answers in the order asked: y, n, y, then Enter.
            var platform = Start("y\nn\ny\n\n");
            Tap(platform, "Prizes");
            Tap(platform, "Prizes");
            Tap(platform, "0#");
            // Prize 0 took 10 of the 15 coins, leaving 5.
            Assert.Equal(5, Config.Configuration.TotalCoins);
            Assert.True(Config.Configuration.Achievement[0]);
            Assert.StartsWith("0#", platform.Show().First(choice => !choice.Key.EndsWith("(locked)")).Key);

            // The n answer turns this prize down, so the coins stay at 5.
            Tap(platform, "1#");
            Assert.Equal(5, Config.Configuration.TotalCoins);
            // With y given, 5 coins are too few, and the notice alert follows.
            Tap(platform, "1#");
            Assert.Equal("You don't have enough coins for this prize.", alerts.Last());
            Config.LoadData();
            Assert.Equal(5, Config.Configuration.TotalCoins);
            Assert.Equal(new[] { true, false }, Config.Configuration.Achievement.Take(2));
        }

        [Fact]
        public void ProgressIsThereForTheNextApp()
        {
            Config.Configuration = new Configuration { TotalCoins = 120 };
            Config.Configuration.Achievement[3] = true;
            Config.SaveData();
            Config.Configuration = new Configuration();

            var platform = Start();
            // The new App's main page shows the saved total, 120.
            Assert.Equal("120", Find<Label>(platform, "CoinsTotalTitle").Text);
            Tap(platform, "Prizes");
            Assert.Contains(platform.Show(), choice => choice.Key.StartsWith("3#") && !choice.Key.EndsWith("(locked)"));
        }

        [Fact]
        public void TheBannerShowsNoAdAndTheErrorLabelSaysSo()
        {
            var platform = Start();
            // Showing the page reaches the banner, which sends the error message that the page's
            // label then shows.
            platform.Show();
            Assert.Equal("No ad: the ad network is a stand-in", Find<Label>(platform, "ADSErrorLabel").Text);
        }
    }
}
