/*
 * Runs one quiz game page. Each question shows a picture with five answer buttons: the correct
 * label, one near match and three random labels. PrepareNextItem picks the question and fills the
 * buttons. TapGestureRecognizer_Tapped judges the tapped button, awards coins, updates the medal
 * row and then either loads the next question or saves the coin total and opens ResultPage.
 * Config.CoinsAmount, QuizData.TheAnswer and the m_ fields carry state between these steps. The
 * animation helpers are awaited in sequence so that a question's visuals finish before the next
 * one starts.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Ads.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ads.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TheGamePage : ContentPage
    {
        /// <summary>
        /// Last size passed to OnSizeAllocated, compared there to choose between landscape and
        /// portrait layout.
        /// </summary>
        private double _width;
        private double _height;

        //Random number   
        private Random myRandom = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Zero-based index of the question on screen; it also sets the grid column of
        /// QuestionSelector and indexes m_answersGiven.
        /// </summary>
        private int m_currentQuestion;

        /// <summary>
        /// One flag per question, set only when that question was answered correctly; the Medal
        /// images read these flags to show which answers were right.
        /// </summary>
        private bool[] m_answersGiven = new bool[Config.QuestionsCount];

        //seconds from start of page within which a right answer earns bonus coins
        private int MAX_BONUS_TIME=30;

        //start time of page
        DateTime PageStartTime;

        /// <summary>
        /// Set while a tap is being handled, so taps arriving during the awaited animations are
        /// ignored; after the last question it stays set once navigation starts.
        /// </summary>
        bool m_transition_running;   

        /// <summary>
        /// Puts the page in its starting state before the first question animates in.
        /// </summary>
        public TheGamePage()
        {                                                
            InitializeComponent();

            // Options start invisible so the first OptionsEntranceTransition fades them in instead
            // of snapping them from full opacity.
            Option1.Opacity = 0;
            Option2.Opacity = 0;
            Option3.Opacity = 0;
            Option4.Opacity = 0;
            Option5.Opacity = 0;
            BonusText.Opacity = 0;
            BonusText.TranslationX = -100;
            BonusText.Scale = 0;
            // Coins for this game start at zero and are added to the saved total only after the
            // last question.
            Config.CoinsAmount = 0;

            // Hides the explosion grid and error sign until an answer is given.
            SetPricesStartPosition();

            // Not awaited: the gauge needle turns to -270 degrees over 30000 ms, the same 30
            // seconds as MAX_BONUS_TIME.
            GaugeFinger.RotateTo(-270, 30000,null);

            // Set only here, so the bonus window counts from page creation across all questions,
            // not from each question.
            PageStartTime = DateTime.Now;
        }

        /// <summary>
        /// Loads every static image from embedded resources at each appearance.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The type tells ImageSource.FromResource which assembly holds the resources.
            var type = typeof(TheGamePage);

			BackgroundImage.Source = ImageSource.FromResource(
				"Ads.Assets.Images.backgrounds.back3.jpg",
				type);

            GuageImage.Source = ImageSource.FromResource(
				"Ads.Assets.Images.other.guage.png",
				type);

            GaugeFinger.Source = ImageSource.FromResource(
                            "Ads.Assets.Images.other.lancetta.png",
                            type);


            QuestionSelector.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.questionselector.png",
                type);

            // Ten grey medals form the background of the progress row, one for each question slot.
            medalbw0.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalbw.png",
                type);
            medalbw1.Source = ImageSource.FromResource(
              "Ads.Assets.Images.other.medalbw.png",
               type);
            medalbw2.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalbw.png",
               type);
            medalbw3.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalbw.png",
               type);
            medalbw4.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalbw.png",
                type);
            medalbw5.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalbw.png",
               type);
            medalbw6.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalbw.png",
               type);
            medalbw7.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalbw.png",
               type);
            medalbw8.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalbw.png",
                type);
            medalbw9.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalbw.png",
               type);

            // Ten coloured medals sit over the grey ones; TapGestureRecognizer_Tapped sets their
            // IsVisible from m_answersGiven.
            Medal0.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalcolor.png",
                type);
            Medal1.Source = ImageSource.FromResource(
              "Ads.Assets.Images.other.medalcolor.png",
               type);
            Medal2.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalcolor.png",
               type);
            Medal3.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalcolor.png",
               type);
            Medal4.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalcolor.png",
                type);
            Medal5.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalcolor.png",
               type);
            Medal6.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalcolor.png",
               type);
            Medal7.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalcolor.png",
               type);
            Medal8.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalcolor.png",
                type);
            Medal9.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.medalcolor.png",
               type);

            Coin1.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.coin1.png",
			   type);

            Star1.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.explosionitem1.png",
               type);
            Star2.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.explosionitem2.png",
               type);
            Star3.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.explosionitem3.png",
               type);
            Star4.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.explosionitem4.png",
               type);
            Star5.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.explosionitem5.png",
               type);
            PrizeOK.Source = ImageSource.FromResource(
               "Ads.Assets.Images.other.medalcolor.png",
                type);
            ErrorSign.Source = ImageSource.FromResource(
                "Ads.Assets.Images.other.error.png",
                type);
        }

        /// <summary>
        /// Moves img2 and resizes row1 and column1 so the second image sits beside the content in
        /// landscape and below it in portrait. The option margins also shrink in portrait. Only
        /// Android phones and Windows phones, desktops and tablets are handled; on other platforms
        /// the XAML layout stays as it is.
        /// </summary>
        protected override async void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            _width = width;
            _height = height;

            // The Android phone and Windows phone blocks are the same; a device matches only one
            // of the three blocks.
            if (Device.OS == TargetPlatform.Android)
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    // Landscape: img2 goes to column 1, row 1 collapses to zero height and column
                    // 1 takes the free width.
                    if (_width > _height)
                    {
                        img2.SetValue(Grid.ColumnProperty, 1);
                        img2.SetValue(Grid.RowProperty, 0);
                        row1.Height = new GridLength(0);
                        column1.Width = new GridLength(1, GridUnitType.Star);
                        Option1.Margin = Option2.Margin = Option3.Margin = Option4.Margin = Option5.Margin = new Thickness(10);
                     
                     
                    }
                    else
                    {
                        img2.SetValue(Grid.ColumnProperty, 0);
                        img2.SetValue(Grid.RowProperty, 1);

                        row1.Height = new GridLength(1, GridUnitType.Star);
                        column1.Width = new GridLength(0);
                        Option1.Margin = Option2.Margin = Option3.Margin = Option4.Margin = Option5.Margin = new Thickness(10, 2);
                      
                    }
                }
            }

            // Windows phones use the same landscape and portrait settings as Android phones.
            if (Device.OS == TargetPlatform.Windows)
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    if (_width > _height)
                    {
                        img2.SetValue(Grid.ColumnProperty, 1);
                        img2.SetValue(Grid.RowProperty, 0);
                        row1.Height = new GridLength(0);
                        column1.Width = new GridLength(1, GridUnitType.Star);
                        Option1.Margin = Option2.Margin = Option3.Margin = Option4.Margin = Option5.Margin = new Thickness(10);
                        

                    }
                    else
                    {
                        img2.SetValue(Grid.ColumnProperty, 0);
                        img2.SetValue(Grid.RowProperty, 1);
                        row1.Height = new GridLength(1, GridUnitType.Star);
                        column1.Width = new GridLength(0);
                        Option1.Margin = Option2.Margin = Option3.Margin = Option4.Margin = Option5.Margin = new Thickness(10, 2);
                        
                    }
                }
            }

            // Windows desktop and tablet are the same except for a 3-unit vertical margin in
            // portrait.
            if (Device.OS == TargetPlatform.Windows)
            {
                if(Device.Idiom== TargetIdiom.Desktop || Device.Idiom==TargetIdiom.Tablet)
                {
                    if (_width > _height)
                    {
                        img2.SetValue(Grid.ColumnProperty, 1);
                        img2.SetValue(Grid.RowProperty, 0);
                        row1.Height = new GridLength(0);
                        column1.Width = new GridLength(1, GridUnitType.Star);
                        Option1.Margin = Option2.Margin = Option3.Margin = Option4.Margin = Option5.Margin = new Thickness(10);
                        

                    }
                    else
                    {
                        img2.SetValue(Grid.ColumnProperty, 0);
                        img2.SetValue(Grid.RowProperty, 1);
                        row1.Height = new GridLength(1, GridUnitType.Star);
                        column1.Width = new GridLength(0);
                        // Portrait: img2 goes to row 1, column 1 collapses and row 1 takes the
                        // free height.
                        Option1.Margin = Option2.Margin = Option3.Margin = Option4.Margin = Option5.Margin = new Thickness(10, 3);
                       
                    }
                }
            }
        }

       

        /// <summary>
        /// Slides the question image in from 100 units to the left while fading it in. Both
        /// animations run together for 300 ms, and the task finishes when both are done.
        /// </summary>
        private async Task<bool> ImgEntranceTransition()
        {
            img1.Opacity = 0;
            img1.TranslationX= -100;

            //Animate Translation and Opacity
            var animationDuration = (uint)300;

            await Task.WhenAll(
                img1.TranslateTo(0, 0, animationDuration),
                img1.FadeTo(1, animationDuration));
                
            return true;
        }


        /// <summary>
        /// Adds Bonus to the game's coins, refreshes the coin label, then animates the number. It
        /// grows from scale 0 to 5 while flying to (200, -150), holds for one second, then shrinks
        /// and fades out toward (100, 0). The whole run takes about 1.6 seconds.
        /// </summary>
        private async Task<bool> ShowBonusTransition(int Bonus)
        {
            //Add coins
            Config.CoinsAmount += Bonus;
            CoinsAmount.Text = Config.CoinsAmount.ToString();
          
            // Reset before each run so a second bonus starts from the same hidden, off-left state.
            BonusText.Text = Bonus.ToString();
            BonusText.Opacity = 0;
            BonusText.TranslationX = -100;
            BonusText.Scale = 0;

            //Animate Translation and Opacity
            var Duration = (uint)300;

            await Task.WhenAll(
                BonusText.TranslateTo(200, -150, Duration),
                BonusText.FadeTo(1, Duration),
                BonusText.ScaleTo(5, Duration));

            //Suspend some time...
            await Task.Delay(1000);

            // Ends at scale 0 and opacity 0, so the text stays hidden until the next bonus.
            await Task.WhenAll(
             BonusText.TranslateTo(100, 0, Duration),
             BonusText.FadeTo(0, Duration),
             BonusText.ScaleTo(0, Duration));

            return true;
        }

        /// <summary>
        /// Resets all five options 100 units to the right and invisible, then slides and fades them
        /// in. Each option is awaited before the next, so they arrive one after another in five 200
        /// ms steps, about one second in all.
        /// </summary>
        private async Task<bool> OptionsEntranceTransition()
        {
            Double StartX = 100;

            Option1.Opacity = 0;
            Option1.TranslationX = StartX;

            Option2.Opacity = 0;
            Option2.TranslationX = StartX;

            Option3.Opacity = 0;
            Option3.TranslationX = StartX;

            Option4.Opacity = 0;
            Option4.TranslationX = StartX;

            Option5.Opacity = 0;
            Option5.TranslationX = StartX;

            //Animate Translation and Opacity
            var Duration = (uint)200;

            // Awaiting here is what makes the options appear in sequence rather than together.
            await Task.WhenAll(
                Option1.TranslateTo(0, 0, Duration),
                Option1.FadeTo(1, Duration));

            await Task.WhenAll(
                Option2.TranslateTo(0, 0, Duration),
                Option2.FadeTo(1, Duration));

            await Task.WhenAll(
                Option3.TranslateTo(0, 0, Duration),
                Option3.FadeTo(1, Duration));

            await Task.WhenAll(
                Option4.TranslateTo(0, 0, Duration),
                Option4.FadeTo(1, Duration));

            await Task.WhenAll(
                Option5.TranslateTo(0, 0, Duration),
                Option5.FadeTo(1, Duration));

            return true;
        }

        /// <summary>
        /// Loads the first question. It is not awaited, so the handler returns while the image and
        /// options are still animating.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            PrepareNextItem();
        }

        /// <summary>
        /// Handles a tap on one of the five option grids. The tap is judged against
        /// QuizData.TheAnswer, the result is played out, medals are updated, and then the game
        /// moves on or ends.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A tap during another tap's animations would score twice or skip a question.
            if (m_transition_running)
            {
                return;
            }

            m_transition_running = true;

            Grid TheGrid = (Grid)sender;

            var NumAutomation = TheGrid.AutomationId;          

            // The sender's first child is its Label; its text is compared with the label stored by
            // PrepareNextItem.
            if (((Label)TheGrid.Children[0]).Text.Equals(QuizData.TheAnswer))
            {
                App.Mp3Player.PlayMp3File("ok.mp3");

                // Quiz levels of 100 and above count from 100. For example, level 3 earns 3 * 2 =
                // 6 coins and level 104 earns (104 - 100) * 2 = 8 coins.
                Config.CoinsAmount += ((Config.QuizLevel<100) ? Config.QuizLevel : Config.QuizLevel -100) * 2;

                DateTime PageEndTime=DateTime.Now;

                TimeSpan Interval = PageEndTime.Subtract(PageStartTime);

                Double Diff_Seconds = Interval.TotalSeconds;

                // For example, a correct answer 12.4 seconds after page creation gives 30 - 12.4 =
                // 17.6, which Convert.ToInt32 rounds to an 18-coin bonus; at 30 seconds or later
                // no bonus is given.
                if (Diff_Seconds < MAX_BONUS_TIME)
                {
                    // Not awaited, so the bonus animation runs at the same time as
                    // WinnerExplosion. It also refreshes the coin label, which is why the else
                    // branch is the only other place that updates it.
                    ShowBonusTransition(Convert.ToInt32(MAX_BONUS_TIME - Diff_Seconds));
                }
                else
                {
                     CoinsAmount.Text = Config.CoinsAmount.ToString();
                }
                    
                // The medal flag is set after the one-second explosion finishes.
                await WinnerExplosion();

                m_answersGiven[m_currentQuestion] = true;
            }
            else
            {
                // On a wrong answer every option except the correct one is hidden, which reveals
                // the right answer while the error sign shakes.
                if (!((Label)Option1.Children[0]).Text.Equals(QuizData.TheAnswer))
                {
                    Option1.Opacity = 0;
                }

                if (!((Label)Option2.Children[0]).Text.Equals(QuizData.TheAnswer))
                {
                    Option2.Opacity = 0;
                }

                if (!((Label)Option3.Children[0]).Text.Equals(QuizData.TheAnswer))
                {
                    Option3.Opacity = 0;
                }

                if (!((Label)Option4.Children[0]).Text.Equals(QuizData.TheAnswer))
                {
                    Option4.Opacity = 0;

                }

                if (!((Label)Option5.Children[0]).Text.Equals(QuizData.TheAnswer))
                {
                    Option5.Opacity = 0;

                }

                App.Mp3Player.PlayMp3File("no.mp3");

             await ErrorShake();
            }

            // Shows a coloured medal for each question answered correctly so far; unanswered and
            // wrong questions keep their grey medal.
            Medal0.IsVisible = m_answersGiven[0];
            Medal1.IsVisible = m_answersGiven[1];
            Medal2.IsVisible = m_answersGiven[2];
            Medal3.IsVisible = m_answersGiven[3];
            Medal4.IsVisible = m_answersGiven[4];
            Medal5.IsVisible = m_answersGiven[5];
            Medal6.IsVisible = m_answersGiven[6];
            Medal7.IsVisible = m_answersGiven[7];
            Medal8.IsVisible = m_answersGiven[8];
            Medal9.IsVisible = m_answersGiven[9];

            // After the last question the game's coins are added to the stored total and saved
            // before the results page opens.
            if(m_currentQuestion==Config.QuestionsCount-1)
            {
                //Add earned coins to total

                Config.Configuration.TotalCoins += Config.CoinsAmount;

                Config.SaveData();

                //Ok!Go to final screen
                await Navigation.PushAsync(new ResultPage(), true);
            }
            else
            {
                // Moves the selector marker to the next question's column before that question
                // loads.
                m_currentQuestion++;
                QuestionSelector.SetValue(Grid.ColumnProperty, m_currentQuestion);
                await PrepareNextItem();
            }
            // Cleared only after PrepareNextItem has awaited all its entrance animations, so taps
            // are accepted again only once the new options are in place.
            m_transition_running = false;
        }

        /// <summary>
        /// Labels already asked in this game, so that no question repeats during one run of the
        /// page.
        /// </summary>
        List<string> ProposedQuestions=new List<string>();

        /// <summary>
        /// Picks a random unused quiz item for the current level, shows its image and records its
        /// label as QuizData.TheAnswer. It then builds five distinct answer labels, shuffles them
        /// and animates the image and options in.
        /// </summary>
        private async Task<bool> PrepareNextItem()
        {
            QuizData.QuizItem NextItem = new QuizData.QuizItem();
            // A sentinel level of 10000 makes the first check of each while loop fail, so at least
            // one random item is always drawn.
            NextItem.Level = 10000;

            // Levels 103 to 106 draw only items of exactly that level; any other level falls
            // through to the last branch.
            if(Config.QuizLevel==104)
            {
                while (NextItem.Level != 104 ||
                    ProposedQuestions.Contains(NextItem.Label))
                {
                    NextItem = QuizData.Items.ElementAt(myRandom.Next(QuizData.Items.Count));
                }
            }
            else   if (Config.QuizLevel == 103)
            {
                while (NextItem.Level != 103 ||
                    ProposedQuestions.Contains(NextItem.Label))
                {
                    NextItem = QuizData.Items.ElementAt(myRandom.Next(QuizData.Items.Count));
                }
            }
            else if (Config.QuizLevel == 106)
            {
                while (NextItem.Level != 106 || ProposedQuestions.Contains(NextItem.Label))
                {
                    NextItem = QuizData.Items.ElementAt(myRandom.Next(QuizData.Items.Count));
                }
            }
            else if (Config.QuizLevel == 105)

            {
                while (NextItem.Level != 105 ||
                    ProposedQuestions.Contains(NextItem.Label))
                {
                    NextItem = QuizData.Items.ElementAt(myRandom.Next(QuizData.Items.Count));
                }
            }
            else
            {
                // Other levels accept any item whose Level is at or below Config.QuizLevel. For
                // example, at level 3 items of levels 1, 2 and 3 can be picked.
                while (NextItem.Level > Config.QuizLevel ||
                    ProposedQuestions.Contains(NextItem.Label))
                {
                    NextItem = QuizData.Items.ElementAt(myRandom.Next(QuizData.Items.Count));
                }
            }

            // Resources are looked up in the assembly that holds ThePizesPage.
            var type = typeof(ThePizesPage);
            img1.Source = ImageSource.FromResource(NextItem.FileName, type);
            QuizData.TheAnswer = NextItem.Label;

            // Recorded at once so later calls skip this label.
            ProposedQuestions.Add(NextItem.Label);

            List<String> Options = new List<String>();

            Options.Add(NextItem.Label);

            // Adds four wrong labels after the correct one. The first is a near match; the other
            // three are random labels not already present.
            for (int i=0;i<4;i++)
            {
                int Cycles = 0;
                bool Found = false;

                // Each slot gives up after 10000 failed draws. Answer1 to Answer5 later read
                // indices 0 to 4, so five labels must have been collected by then.
                while (!Found && Cycles < 10000)
                {
                    Cycles++;

                    QuizData.QuizItem NextOption = new QuizData.QuizItem();

                    if (i == 0)
                    {
                        //Take similar item                   
                        List<QuizData.QuizItem> Subset = QuizData.Items.FindAll(
                            delegate (QuizData.QuizItem o) { return o.CarBrand == NextItem.CarBrand; });

                        // A near match comes from the same CarBrand with the closest different
                        // CarYear.
                        if (Subset.Count > 0)
                        {
                            // Items are sorted by year distance and the first with a different
                            // year is taken. For example, for a 2005 item with same-brand years
                            // 2005, 2004 and 2008, the pick is 2004.
                            NextOption = Subset.OrderBy(o => Math.Abs(o.CarYear - NextItem.CarYear)).FirstOrDefault(m => m.CarYear != NextItem.CarYear);

                            if (NextOption != null)
                            {
                                var NextTitle = NextOption.Label;

                                // On success, continue ends this slot; the near match is checked
                                // only against the correct label, not the other options.
                                if (!NextOption.Label.Equals(NextItem.Label))
                                {
                                    Found = true;
                                    Cycles = 0;
                                    Options.Add(NextTitle);
                                    continue;
                                }
                            }
                        }
                    }
                    // Fallback for slot 0 when no near match exists, and the only path for slots 1
                    // to 3: a random item, accepted only if its label is not already an option.
                    NextOption = QuizData.Items.ElementAt(myRandom.Next(QuizData.Items.Count));

                    var NextTitle1 = NextOption.Label;

                    // This check keeps duplicates out of the random picks; a rejected draw just
                    // loops again.
                    if (!Options.Contains(NextTitle1))
                    {
                        Cycles = 0;
                        Found = true;
                        Options.Add(NextTitle1);
                    }
                    
                }
            }

            //Mix answers
            Options=Options.OrderBy(x => myRandom.Next()).ToList();

            //Hide buttons
            Option1.Opacity=0;
            // All options are hidden before the new image animates, so old answers are not seen
            // next to the new picture.
            Option2.Opacity = 0;
            Option3.Opacity = 0;
            Option4.Opacity = 0;
            Option5.Opacity = 0;

            // The image finishes its entrance before the option labels change, so the previous
            // question's text stays hidden until then.
            await ImgEntranceTransition();


            //Set options
            Answer1.Text = Options[0];
            Answer2.Text = Options[1];
            Answer3.Text = Options[2];
            Answer4.Text = Options[3];
            Answer5.Text = Options[4];

            // The method completes only after all options are visible; the tap handler relies on
            // this before accepting new taps.
            await  OptionsEntranceTransition();

            return true;
        }

        /// <summary>
        /// Plays a one-second celebration. The explosion grid turns 45 degrees and grows to 1.3,
        /// the prize medal spins back and grows to 3, and five stars fly out in different
        /// directions while fading in. The scene is then reset and hidden.
        /// </summary>
        private async Task<bool> WinnerExplosion()
        {
            //Set initial position
            SetPricesStartPosition();

             //Switch on
            ExplosionsGrid.IsVisible = true;

            // Every animation in the group shares this duration, so all of them finish together.
            uint Duration = 1000;

            await Task.WhenAll(
               
             ExplosionsGrid.RotateTo(45, Duration),
             ExplosionsGrid.ScaleTo(1.3, Duration),

             PrizeOK.RotateTo(-45, Duration),
             PrizeOK.ScaleTo(3, Duration),

             Star1.TranslateTo(0, -200, Duration),
             Star1.FadeTo(1, Duration),

             Star2.TranslateTo(200, -100, Duration),
             Star2.FadeTo(1, Duration),

             Star3.TranslateTo(100, 200, Duration),
             Star3.FadeTo(1, Duration),

             Star4.TranslateTo(-100, 200, Duration),
             Star4.FadeTo(1, Duration),

             Star5.TranslateTo(-200, -100, Duration),
             Star5.FadeTo(1, Duration)
             );

            // Resetting hides the grid and puts the stars back, so the next explosion starts from
            // the same state.
            SetPricesStartPosition();

            return true;
        }

        /// <summary>
        /// Rest state for the success and error visuals, used at construction and before and after
        /// each explosion. The stars are centred at opacity 0 so that FadeTo(1) fades them in.
        /// </summary>
        private void SetPricesStartPosition()
        {
            ExplosionsGrid.IsVisible = false;
            ErrorSign.IsVisible = false;

            PrizeOK.Rotation = 0;
            PrizeOK.Scale = 0.5;

            ExplosionsGrid.Rotation = 0;
            ExplosionsGrid.Scale = 1;

            Star1.TranslationX = 0;
            Star2.TranslationX = 0;
            Star3.TranslationX = 0;
            Star4.TranslationX = 0;
            Star5.TranslationX = 0;

            Star1.TranslationY = 0;
            Star2.TranslationY = 0;
            Star3.TranslationY = 0;
            Star4.TranslationY = 0;
            Star5.TranslationY = 0;


            Star1.Opacity = 0;
            Star2.Opacity = 0;
            Star3.Opacity = 0;
            Star4.Opacity = 0;
            Star5.Opacity = 0;


        }

        /// <summary>
        /// Shows the error sign and shakes it sideways 50 units each way: 100 ms out, four 200 ms
        /// swings, then 100 ms back to centre, 1000 ms of movement in all. The sign is then hidden
        /// again.
        /// </summary>
        private async Task<bool> ErrorShake()
        {
            //Set initial position
            ErrorSign.Scale = 0.5;

            ErrorSign.IsVisible = true;

            uint Duration = 100;

            double StepSize = 50;

            // Not awaited: the growth from 0.5 to 1.5 over 1100 ms runs during the shake.
            ErrorSign.ScaleTo(1.5, Duration * 11);

            // Each TranslateTo is awaited so the swings happen one after another.
            await ErrorSign.TranslateTo(StepSize, 0, Duration);

            await ErrorSign.TranslateTo(-StepSize, 0, 2*Duration);

            await ErrorSign.TranslateTo(StepSize, 0, 2 * Duration);

            await ErrorSign.TranslateTo(-StepSize, 0, 2 * Duration);

            await ErrorSign.TranslateTo(StepSize, 0, 2 * Duration);

            await ErrorSign.TranslateTo(0, 0, Duration);

            // The scale is reset as well as hidden, so the next error starts small again.
            ErrorSign.IsVisible = false;

            ErrorSign.Scale = 0.5;

            return true;
        }
    }
}
