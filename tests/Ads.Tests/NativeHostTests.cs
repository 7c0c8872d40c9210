/*
 * Runs the built native host under mono once per request. Ask, which every test goes through,
 * writes one length-prefixed JSON message to the host's stdin in two parts and closes it. It then
 * reads stdout to the end and checks that each length-prefixed reply frame is whole and parses as
 * JSON before joining the frames. The tests cover the echo, the outlook check with and without a
 * process named OUTLOOK, email, a large message sent with a pause, and a sign request to a local
 * TCP server.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Ads.Tests
{
    // The host as a browser runs it: one framed JSON message on stdin, framed JSON replies on stdout.
    public class NativeHostTests
    {
        // The message goes in two writes, the second after the pause; the replies come back joined.
        static string Ask(string json, int pause = 0)
        {
            // The first AdsNativeHost.exe found under any build folder is used, and First throws
            // if none has been built.
            var exe = Directory.GetFiles(Path.Combine(Repository.Root, "src/AdsNativeHost/bin"), "AdsNativeHost.exe", SearchOption.AllDirectories).First();
            var process = Process.Start(new ProcessStartInfo("mono", exe) { RedirectStandardInput = true, RedirectStandardOutput = true });
            var message = Encoding.UTF8.GetBytes(json);
            var input = process.StandardInput.BaseStream;
            // The 4-byte prefix is in the machine's byte order, which BitConverter also uses to
            // read the replies back.
            input.Write(BitConverter.GetBytes(message.Length));
            // Half the body is flushed before the pause, so the host gets the message in pieces.
            // For example, a 20 000-byte body goes as 10 000 bytes, then the pause, then the other
            // 10 000.
            input.Write(message, 0, message.Length / 2);
            input.Flush();
            Thread.Sleep(pause);
            input.Write(message, message.Length / 2, message.Length - message.Length / 2);
            // Closing stdin ends the host's input, so it can finish and close stdout, and only
            // then does CopyTo return.
            process.StandardInput.Close();
            var reply = new MemoryStream();
            process.StandardOutput.BaseStream.CopyTo(reply);
            process.WaitForExit();
            var bytes = reply.ToArray();
            var replies = new StringBuilder();
            for (var at = 0; at < bytes.Length;)
            {
                var length = BitConverter.ToInt32(bytes, at);
                // A length must be at least 2, the size of the smallest JSON object, and must fit
                // in what is left after its own 4 bytes. A cut-off reply fails here.
                Assert.InRange(length, 2, bytes.Length - at - 4);
                var frame = Encoding.UTF8.GetString(bytes, at + 4, length);
                JsonDocument.Parse(frame).Dispose();
                replies.Append(frame);
                at += 4 + length;
            }
            return replies.ToString();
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
            // A copy of sleep named OUTLOOK, kept alive for 30 seconds, gives the outlook check a
            // running process of that name.
            using var process = Process.Start(outlook, "30");
            try
            {
                Thread.Sleep(200);
                Assert.Equal("{\"text\":\"1~11~Microsoft Outlook je pokrenut\"}", Ask("{\"command\":\"outlook\"}"));
                Assert.StartsWith("{\"text\":\"0~1~", Ask("{\"command\":\"email\",\"data\":\"{}\"}"));
            }
            finally
            {
                // Killing it in finally keeps a failed assertion from leaving the copy running.
                process.Kill();
            }
        }

        [Fact]
        public void EmailNeedsOutlook()
        {
            var data = "{\\\"Subject\\\":\\\"Hi\\\",\\\"Recipients\\\":[\\\"a@example.com\\\"]}";
            Assert.Equal("{\"text\":\"0~10~Pokrenite Microsoft Outlook\"}", Ask("{\"command\":\"email\",\"data\":\"" + data + "\"}"));
        }

        [Fact]
        public void RepliesAndMessagesAreFramedWhole()
        {
            Assert.Equal("{\"text\":\"test\"}", Ask("{\"command\":\"test\",\"data\":\"" + new string('x', 20000) + "\"}", 500));
            Assert.Contains("{\"text\":\"0~3~Greška-", Ask("{\"command\":\"read\"}"));

            // Port 0 on loopback gets a free port. The server reads one request and answers with
            // JSON whose Value holds markup with an unquoted attribute.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var documents = Task.Run(() =>
            {
                using var client = server.AcceptTcpClient();
                client.GetStream().Read(new byte[4096]);
                var body = "{\"Status\":{\"ID\":1,\"Results\":[{\"Value\":\"<a b=c/>\"}]}}";
                client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\n\r\n" + body));
            });
            var address = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
            // That unquoted attribute makes the markup fail to parse, and the reply carries the
            // parser's message.
            Assert.Contains("The expected token is '\\\"'", Ask("{\"command\":\"sign\",\"value\":\"1\",\"address\":\"" + address + "\"}"));
            documents.Wait();
            server.Stop();
        }
    }
}
