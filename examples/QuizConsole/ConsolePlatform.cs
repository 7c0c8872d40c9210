// The platform's part of the car quiz on a terminal: starts App, hands in the sound player, shows the
// current page as text (title, visible labels, list items and tappable elements, numbered) and takes
// the player's taps, list picks, alert answers and the back button. The ad banner's renderer stands in
// for the ad network: it shows no ad and reports that as a platform's banner does on failure.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ads;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace QuizConsole
{
    public class ConsolePlatform : IMp3Player
    {
        private readonly TextReader input;
        private readonly TextWriter output;
        private readonly HashSet<AdBanner> banners = new HashSet<AdBanner>();

        public ConsolePlatform(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        public NavigationPage Navigation { get; private set; }

        public void Start()
        {
            App.Mp3Player = this;
            Page.AlertRequested += OnAlertRequested;
            Navigation = (NavigationPage)new App().MainPage;
            Navigation.SendAppearing();
        }

        public void PlayMp3File(string fileName)
        {
            output.WriteLine("(sound " + fileName + ")");
        }

        // Shows the current page; returns its tappable elements and list items, in the order numbered.
        public List<KeyValuePair<string, Action>> Show()
        {
            var page = Navigation.CurrentPage;
            var choices = new List<KeyValuePair<string, Action>>();
            output.WriteLine("== " + page.Title + " ==");
            Show(((ContentPage)page).Content, choices);
            return choices;
        }

        // Takes one line of input; false when the player quits.
        public bool Step()
        {
            var choices = Show();
            output.WriteLine("Number to tap, b for back, q to quit:");
            var line = input.ReadLine();
            int number;
            if (line == null || line.Trim() == "q")
                return false;
            if (line.Trim() == "b")
                return Navigation.SendBackButtonPressed();
            if (int.TryParse(line, out number) && number >= 1 && number <= choices.Count)
                choices[number - 1].Value();
            return true;
        }

        private void Show(Element element, List<KeyValuePair<string, Action>> choices)
        {
            var visual = element as VisualElement;
            if (visual != null && (!visual.IsVisible || visual.Opacity <= 0))
                return;
            var view = element as View;
            var tap = view == null ? null : view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            var list = element as ListView;
            var label = element as Label;
            if (tap != null)
                Choice(choices, string.Join(" ", Texts(view).DefaultIfEmpty(view.AutomationId)) + (view.Opacity < 1 ? " (locked)" : ""), () => tap.SendTapped(view));
            else if (label != null && !string.IsNullOrEmpty(label.Text))
                output.WriteLine(label.Text);
            else if (element is AdBanner && banners.Add((AdBanner)element))
                Messenger.Default.Send(new Ads.MessageModels.ADSError { ErrorText = "No ad: the ad network is a stand-in" });
            if (tap == null)
                foreach (var child in element.LogicalChildren)
                    Show(child, choices);
            if (list != null && list.ItemsSource != null)
                foreach (var item in list.ItemsSource)
                {
                    var cell = (ViewCell)list.ItemTemplate.CreateContent();
                    cell.BindingContext = item;
                    Choice(choices, string.Join(" ", Texts(cell)) + (cell.View.Opacity < 1 ? " (locked)" : ""), () => list.SelectedItem = item);
                }
        }

        private void Choice(List<KeyValuePair<string, Action>> choices, string text, Action action)
        {
            choices.Add(new KeyValuePair<string, Action>(text, action));
            output.WriteLine("[" + choices.Count + "] " + text);
        }

        private static IEnumerable<string> Texts(Element element)
        {
            var label = element as Label;
            return label != null ? new[] { label.Text } : element.LogicalChildren.SelectMany(Texts);
        }

        private void OnAlertRequested(object sender, AlertArguments alert)
        {
            if (((Page)sender).Parent != Navigation)
                return;
            output.WriteLine("** " + alert.Title + ": " + alert.Message);
            output.WriteLine(alert.Accept == null ? "(Enter) " + alert.Cancel : "y) " + alert.Accept + "  n) " + alert.Cancel);
            var answer = input.ReadLine();
            alert.SetResult(answer != null && answer.Trim() == "y");
        }
    }
}
