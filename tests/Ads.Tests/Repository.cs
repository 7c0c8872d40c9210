/*
 * Finds the repository root and runs programs for the tests; the assembly attribute turns off
 * parallel runs of test collections.
 */
using System.Diagnostics;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Ads.Tests
{
    static class Repository
    {
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);

        /// <summary>
        /// Walks up from the test binaries to the first folder holding Ads.sln.
        /// </summary>
        static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "Ads.sln")) ? dir : FindRoot(Path.GetDirectoryName(dir));

        public static string Run(string file, string arguments, string directory = null)
        {
            var process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, WorkingDirectory = directory ?? Root });
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
