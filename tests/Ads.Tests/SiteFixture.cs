/*
 * Sets up one running copy of the site for a test class and removes it afterwards. The site folder
 * is copied into a temporary folder, its database files and run and Images folders are deleted,
 * and a free loopback port is picked. site.sh then starts the site, and the home page is polled
 * until it answers. An admin account is then signed up, raised to Admin by SQL and logged in, and
 * the Cars category, Sedan subcategory and Lahore region are added. Browser gives each visitor its
 * own HttpClient and cookies and keeps the last response.
 */
using System.Net;
using System.Net.Sockets;

namespace Ads.Tests
{
    // The site started as the README starts it, on a free port, from a copy of its folder with a fresh
    // database and no ad images, so that the user's own site and data are left alone.
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Static, so Sql and the tests reach the copy without a fixture instance.
        /// </summary>
        public static readonly string Site = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Ads");
        public readonly string Address;

        public SiteFixture()
        {
            Repository.Run("cp", "-r " + Path.Combine(Repository.Root, "src/Ads2_Original/Ads") + " " + Site);
            foreach (var file in Directory.GetFiles(Path.Combine(Site, "App_Data"), "Ads.db*"))
                File.Delete(file);
            foreach (var folder in new[] { "run", "Images" }.Select(name => Path.Combine(Site, name)).Where(Directory.Exists))
                Directory.Delete(folder, true);
            // Port 0 lets the system choose a free port; the listener stops at once so the site
            // can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Address = "http://127.0.0.1:" + port;
            Repository.Run(Path.Combine(Site, "site.sh"), "start " + port);
            using var client = new HttpClient();
            // Up to 120 tries half a second apart, about a minute. If the site never answers, the
            // loop just ends.
            for (var i = 0; i < 120; i++)
            {
                try
                {
                    if (client.GetAsync(Address + "/Home/Index").Result.IsSuccessStatusCode)
                        break;
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(500);
            }
            Admin = new Browser(Address);
            Admin.SignUp("Boss", "boss@example.com");
            // Sign-up creates an ordinary user, so the Type column is set directly in the
            // database.
            Sql("UPDATE Users SET Type = 'Admin' WHERE Email = 'boss@example.com'");
            Admin.Post("/User/Login1", "Email", "boss@example.com", "Password", "secret");
            Admin.Post("/Admin/AddCat", "Name", "Cars");
            Admin.Post("/Admin/AddSubCat", "scname", "Sedan", "cname", "Cars");
            Admin.Post("/Admin/AddReg", "Name", "Lahore");
        }

        public Browser Admin { get; }

        /// <summary>
        /// Runs the sqlite3 tool on the copy's database from the site folder. The SQL is wrapped in
        /// double quotes, so it cannot contain them itself.
        /// </summary>
        public static string Sql(string sql) => Repository.Run("sqlite3", "App_Data/Ads.db \"" + sql + "\"", Site).Trim();

        public void Dispose()
        {
            Repository.Run(Path.Combine(Site, "site.sh"), "stop");
            // Removes the whole temporary folder that holds the copy.
            Directory.Delete(Path.GetDirectoryName(Site), true);
        }
    }

    // A visitor with its own session cookie; redirects are not followed, so that Location can be read.
    public class Browser
    {
        readonly HttpClient client;

        public Browser(string address)
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(address) };
        }

        public HttpResponseMessage Response { get; private set; }

        public string Location => Response.Headers.Location?.OriginalString;

        public string Get(string url) => Read(client.GetAsync(url).Result);

        public string Post(string url, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // Fields come as name, value pairs; an odd count throws on the missing value.
            for (var i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return Read(client.PostAsync(url, new FormUrlEncodedContent(form)).Result);
        }

        public string PostAd(string title, params string[] images)
        {
            var form = new MultipartFormDataContent();
            // Chunk(2) turns the flat list into the name, value pairs of every ad's fields.
            foreach (var field in new[] { "Title", title, "Price", "100", "Category", "Cars", "scname", "Sedan", "Details", "Fine", "Country", "PK", "Region", "Lahore", "Phone", "123" }.Chunk(2))
                form.Add(new StringContent(field[1]), field[0]);
            foreach (var image in images)
                form.Add(new ByteArrayContent(System.Text.Encoding.ASCII.GetBytes(image)), "images", image + ".jpg");
            return Read(client.PostAsync("/Ad/Add", form).Result);
        }

        public void SignUp(string name, string email) =>
            Post("/User/SignUp1", "Name", name, "Email", email, "Password", "secret", "Address", "Street 1", "Country", "PK", "Region", "Lahore", "Phone", "123");

        string Read(HttpResponseMessage response)
        {
            // Kept so that Location and headers can be read after the call returns.
            Response = response;
            return response.Content.ReadAsStringAsync().Result;
        }
    }
}
