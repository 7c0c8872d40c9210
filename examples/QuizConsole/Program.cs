/*
 * Starts the console platform, then handles one input line per Step until Step returns false.
 */
namespace QuizConsole
{
    public static class Program
    {
        public static void Main()
        {
            var platform = new ConsolePlatform(System.Console.In, System.Console.Out);
            platform.Start();
            while (platform.Step())
            {
            }
        }
    }
}
