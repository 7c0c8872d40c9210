using System.Diagnostics;
using System.Text;
using Xunit;

namespace Ads.Tests
{
    // The host as a browser runs it: one framed JSON message on stdin, one framed reply on stdout.
    public class NativeHostTests
    {
        static string Ask(string json)
        {
            var exe = Directory.GetFiles(Path.Combine(Repository.Root, "src/AdsNativeHost/bin"), "AdsNativeHost.exe", SearchOption.AllDirectories).First();
            var process = Process.Start(new ProcessStartInfo("mono", exe) { RedirectStandardInput = true, RedirectStandardOutput = true });
            var message = Encoding.UTF8.GetBytes(json);
            process.StandardInput.BaseStream.Write(BitConverter.GetBytes(message.Length));
            process.StandardInput.BaseStream.Write(message);
            process.StandardInput.Close();
            var reply = new MemoryStream();
            process.StandardOutput.BaseStream.CopyTo(reply);
            process.WaitForExit();
            var bytes = reply.ToArray();
            Assert.Equal(bytes.Length - 4, BitConverter.ToInt32(bytes, 0));
            return Encoding.UTF8.GetString(bytes, 4, bytes.Length - 4);
        }

        [Fact]
        public void TestEchoes()
        {
            Assert.Equal("{\"text\":\"test\"}", Ask("{\"command\":\"test\"}"));
        }

        [Fact]
        public void OutlookAnswersWhetherItRuns()
        {
            Assert.Equal("{\"text\":\"0~10~Pokrenite Microsoft Outlook\"}", Ask("{\"command\":\"outlook\"}"));

            var outlook = Path.Combine(Directory.CreateTempSubdirectory().FullName, "OUTLOOK");
            File.Copy("/bin/sleep", outlook);
            using var process = Process.Start(outlook, "30");
            try
            {
                Thread.Sleep(200);
                Assert.Equal("{\"text\":\"1~11~Microsoft Outlook je pokrenut\"}", Ask("{\"command\":\"outlook\"}"));
            }
            finally
            {
                process.Kill();
            }
        }

        [Fact]
        public void EmailNeedsOutlook()
        {
            var data = "{\\\"Subject\\\":\\\"Hi\\\",\\\"Recipients\\\":[\\\"a@example.com\\\"]}";
            Assert.Equal("{\"text\":\"0~10~Pokrenite Microsoft Outlook\"}", Ask("{\"command\":\"email\",\"data\":\"" + data + "\"}"));
        }
    }
}
