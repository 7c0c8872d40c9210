using System;
using System.IO;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace Ads.Models
{
    public static class Config
    {
        public const int QuestionsCount = 10;

        public static Configuration Configuration = new Configuration();

        // The level being played: 1 to 99 or 103 Front, 104 Back, 105 Internal, 106 Classic.
        public static int QuizLevel;

        // Coins won in the round being played.
        public static int CoinsAmount;

        // Set by the result page: the main page goes on to the prizes when it appears.
        public static bool GettingBackToPrizes;

        private static string FileName
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ads", "Configuration.xml"); }
        }

        public static void LoadData()
        {
            if (!File.Exists(FileName))
            {
                Configuration = new Configuration();
                return;
            }
            using (var stream = File.OpenRead(FileName))
                Configuration = (Configuration)new XmlSerializer(typeof(Configuration)).Deserialize(stream);
        }

        public static void SaveData()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (var stream = File.Create(FileName))
                new XmlSerializer(typeof(Configuration)).Serialize(stream, Configuration);
        }
    }

    public class Configuration : ObservableObject
    {
        private int totalCoins;

        public int TotalCoins
        {
            get { return totalCoins; }
            set { Set(ref totalCoins, value); }
        }

        public bool[] Achievement { get; set; } = new bool[40];
    }
}
