/*
 * Exercises the running site over HTTP. All tests share one SiteFixture, so users, ads and
 * categories added by one test stay for the others, and each test uses its own addresses and
 * titles. User signs up a fresh visitor and loads the home page. AdId finds an ad's id in the
 * search results by its title, and ImagesOf gives the folder holding that ad's images. Pages are
 * checked by their markup, redirects by Location, and refusals by short plain-text answers. The
 * database and image folders are checked directly through sqlite3 and the file system.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Ads.Tests
{
    // Each job of the site through its pages, as a visitor and the admin use it.
    public class SiteTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;
        readonly Browser admin;

        public SiteTests(SiteFixture site)
        {
            this.site = site;
            admin = site.Admin;
        }

        Browser User(string email)
        {
            var user = new Browser(site.Address);
            user.SignUp("Ali", email);
            user.Get("/Home/Index");
            return user;
        }

        static int AdId(Browser user, string title) =>
            int.Parse(Regex.Match(user.Get("/Ad/All?Title=" + title + "&Category=ALL&Region=ALL"), "showAd\\?Id=(\\d+)\">" + title).Groups[1].Value);

        static string ImagesOf(int id) => Path.Combine(SiteFixture.Site, "Images/AdImages", id.ToString());

        [Fact]
        public void HomeListsCategoriesAndRegions()
        {
            var home = new Browser(site.Address).Get("/Home/Index");
            Assert.Contains(">Cars</a>", home);
            Assert.Contains(">Lahore</a>", home);
        }

        [Fact]
        public void SignUpChecksTheAddressThenLogsIn()
        {
            var visitor = new Browser(site.Address);
            Assert.Contains("/User/SignUp1", visitor.Get("/User/SignUp"));
            // checkavailability answers in plain text, before and after the address is taken.
            Assert.Equal("Available", visitor.Get("/User/checkavailability?email=new@example.com"));
            visitor.SignUp("New", "new@example.com");
            // Sign-up redirects home and leaves the visitor logged in, as the Logout link shows.
            Assert.Equal("/Home/Index", visitor.Location);
            Assert.Equal("Not Available", visitor.Get("/User/checkavailability?email=new@example.com"));
            Assert.Contains("/User/Logout", visitor.Get("/Home/Index"));
        }

        [Fact]
        public void LogInAsUserOrAdminAndLogOut()
        {
            var user = User("login@example.com");
            user.Get("/User/Logout");
            Assert.Equal("/Home/Index", user.Location);
            Assert.Contains("/User/Login", user.Get("/Home/Index"));
            Assert.Contains("/User/Login1", user.Get("/User/Login"));

            var boss = new Browser(site.Address);
            boss.Post("/User/Login1", "Email", "boss@example.com", "Password", "secret");
            // An admin login redirects to the admin index instead of home.
            Assert.Equal("/Admin/Index", boss.Location);
            Assert.Contains("/Admin/DeleteExpiredAds", boss.Get("/Admin/Index"));
        }

        [Fact]
        public void PostAnAdWithImagesThenFindAndShowIt()
        {
            var user = User("poster@example.com");
            Assert.Contains("multipart/form-data", user.Get("/Ad/Index"));
            Assert.Contains("<option>Sedan</option>", user.Get("/Ad/Subcategory?cat=Cars"));
            user.PostAd("Civic", "front", "back");
            // After posting, the site redirects to a search for the exact title.
            Assert.Equal("/Ad/All?Title=Civic&Category=ALL&Region=ALL", user.Location);

            var id = AdId(user, "Civic");
            // Image files are named by the ad id plus their upload position; for example, ad 7
            // gets 70.jpg and 71.jpg.
            Assert.Equal(new[] { id + "0.jpg", id + "1.jpg" }, Directory.GetFiles(ImagesOf(id)).Select(Path.GetFileName).Order());
            // The lower-case fragment civ still finds the ad, together with matching category,
            // region and subcategory filters.
            Assert.Contains("showAd?Id=" + id, user.Get("/Ad/All2?Title=civ&Category=Cars&Region=Lahore&scname=Sedan"));
            // Changing just one filter to a value that doesn't fit hides the ad.
            foreach (var other in new[] { "Category=Boats&Region=Lahore&scname=Sedan", "Category=Cars&Region=Karachi&scname=Sedan", "Category=Cars&Region=Lahore&scname=Coupe" })
                Assert.DoesNotContain("showAd?Id=" + id, user.Get("/Ad/All2?Title=Civ&" + other));
            Assert.Contains("scname=Sedan", user.Get("/Ad/Subcategory2?cat=Cars"));
            var shown = user.Get("/Ad/showAd?Id=" + id);
            Assert.Equal(2, Regex.Matches(shown, "<img ").Count);
            Assert.Contains("/Images/AdImages/" + id + "/" + id + "1.jpg", shown);
            // The uploaded bytes are served back unchanged.
            Assert.Equal("back", user.Get("/Images/AdImages/" + id + "/" + id + "1.jpg"));

            user.PostAd("Mini <3");
            // All2 answers with HTML inside a JSON string, and the title's markup characters are
            // encoded in it.
            Assert.Contains(">Mini &lt;3</a>", JsonSerializer.Deserialize<string>(user.Get("/Ad/All2?Title=Mini&Category=ALL&Region=ALL")));
        }

        [Fact]
        public void EditAndDeleteMyAd()
        {
            var user = User("editor@example.com");
            user.PostAd("Corolla", "front");
            var id = AdId(user, "Corolla");
            Assert.Contains("/Ad/Update/" + id, user.Get("/User/ViewMyAds"));
            Assert.Contains("value=\"Corolla\"", user.Get("/Ad/Update/" + id));

            // The category becomes Vans, which was never added, and the list shows it as given.
            user.Post("/Ad/Update1", "Id", id.ToString(), "Title", "Corolla Hybrid", "Price", "90", "Category", "Vans", "Details", "New", "Country", "PK", "Region", "Lahore", "Phone", "1", "scname", "Sedan");
            Assert.Equal("/User/ViewMyAds", user.Location);
            Assert.Contains("Corolla Hybrid</a></td><td>90</td><td>Vans Sedan", user.Get("/User/ViewMyAds"));

            var other = User("other@example.com");
            // Another signed-in user gets the same Login Required answer as a visitor for someone
            // else's ad, and the ad stays.
            Assert.Equal("Login Required", other.Post("/Ad/Update1", "Id", id.ToString(), "Title", "Mine", "scname", "Sedan"));
            Assert.Equal("Login Required", other.Get("/Ad/Delete/" + id));
            Assert.Contains("Corolla Hybrid", user.Get("/User/ViewMyAds"));

            user.Get("/Ad/Delete/" + id);
            Assert.Equal("/User/ViewMyAds", user.Location);
            Assert.DoesNotContain("Corolla", user.Get("/User/ViewMyAds"));
            // Deleting the ad also removes its image folder.
            Assert.False(Directory.Exists(ImagesOf(id)));
        }

        [Fact]
        public void ProfileAndAUsersAds()
        {
            var user = User("profile@example.com");
            user.PostAd("Yaris", "front");
            var id = SiteFixture.Sql("SELECT Id FROM Users WHERE Email = 'profile@example.com'");
            Assert.Contains("profile@example.com", admin.Get("/User/Profile/" + id));
            Assert.Contains("Yaris", admin.Get("/User/userAd/" + id));
        }

        [Fact]
        public void FeedbackIsSentSeenAndDeleted()
        {
            var visitor = new Browser(site.Address);
            Assert.Contains("/Feedback/Add", visitor.Get("/Feedback/Index"));
            visitor.Post("/Feedback/Add", "Name", "Sara", "Email", "sara@example.com", "Message", "Nice site");
            Assert.Equal("/Home/Index", visitor.Location);

            // The feedback id is taken from the delete link next to the message.
            var id = Regex.Match(admin.Get("/Admin/ViewAllFeed"), "Nice site</td><td><a href=\"/Admin/DeleteFeed/(\\d+)").Groups[1].Value;
            admin.Get("/Admin/DeleteFeed/" + id);
            Assert.DoesNotContain("Nice site", admin.Get("/Admin/ViewAllFeed"));
        }

        [Fact]
        public void AdminAddsEditsAndDeletesUsers()
        {
            Assert.Contains("/Admin/Insert1", admin.Get("/Admin/Insert"));
            admin.Post("/Admin/Insert1", "Name", "Zed", "Email", "zed@example.com", "Password", "z", "Type", "User");
            Assert.Equal("/Admin/ViewAll", admin.Location);
            Assert.Contains("zed@example.com", admin.Get("/Admin/ViewAll"));

            var id = SiteFixture.Sql("SELECT Id FROM Users WHERE Email = 'zed@example.com'");
            Assert.Contains("/Admin/Update1/" + id, admin.Get("/Admin/Update"));
            // Update1 shows one user's form, and Update2 saves it.
            Assert.Contains("/Admin/Update2", admin.Get("/Admin/Update1/" + id));
            admin.Post("/Admin/Update2", "Id", id, "Name", "Zed Two", "Email", "zed@example.com", "Password", "z", "Phone", "555");
            Assert.Contains("Zed Two", admin.Get("/Admin/ViewAll"));
            var zed = new Browser(site.Address);
            zed.Post("/User/Login1", "Email", "zed@example.com", "Password", "z");
            // The new user logs in with the set password and posts an ad, so deleting the user can
            // be checked against the ad.
            zed.PostAd("Passat");

            Assert.Contains("/Admin/Delete1/" + id, admin.Get("/Admin/Delete"));
            admin.Get("/Admin/Delete1/" + id);
            Assert.DoesNotContain("zed@example.com", admin.Get("/Admin/ViewAll"));
            // The deleted user's ads are gone too.
            Assert.Equal("0", SiteFixture.Sql("SELECT COUNT(*) FROM Ads WHERE UserId = " + id));
            // An unknown id makes Update1 answer with exception text instead of a page.
            Assert.StartsWith("Exception Occur : System.Exception: User Not Found", admin.Get("/Admin/Update1/" + id));
        }

        [Fact]
        public void AdminAddsAndDeletesCategoriesSubcategoriesAndRegions()
        {
            admin.Post("/Admin/AddCat", "Name", "Boats");
            Assert.Equal("/Admin/ViewAllCat", admin.Location);
            admin.Post("/Admin/AddSubCat", "scname", "Sailing", "cname", "Boats");
            // Two subcategories under Boats: Sailing is deleted directly, Rowing only with its
            // category.
            admin.Post("/Admin/AddSubCat", "scname", "Rowing", "cname", "Boats");
            admin.Post("/Admin/AddReg", "Name", "Karachi");
            var subcategories = admin.Get("/Admin/ViewAllSubCat");
            Assert.Contains("Sailing", subcategories);
            Assert.Contains("Karachi", admin.Get("/Admin/ViewAllReg"));

            admin.Get("/Admin/DeleteSubCat/" + Regex.Match(subcategories, "Sailing <a href=\"/Admin/DeleteSubCat/(\\d+)").Groups[1].Value);
            Assert.DoesNotContain("Sailing", admin.Get("/Admin/ViewAllSubCat"));
            admin.Get("/Admin/DeleteCat/" + Regex.Match(admin.Get("/Admin/ViewAllCat"), "Boats <a href=\"/Admin/DeleteCat/(\\d+)").Groups[1].Value);
            Assert.DoesNotContain("Boats", admin.Get("/Admin/ViewAllCat"));
            // Deleting the category also removed its remaining subcategory.
            Assert.Equal("0", SiteFixture.Sql("SELECT COUNT(*) FROM SubCategories WHERE Name = 'Rowing'"));
            admin.Get("/Admin/DeleteReg/" + Regex.Match(admin.Get("/Admin/ViewAllReg"), "Karachi <a href=\"/Admin/DeleteReg/(\\d+)").Groups[1].Value);
            Assert.DoesNotContain("Karachi", admin.Get("/Admin/ViewAllReg"));
        }

        [Fact]
        public void DeleteExpiredAdsKeepsNewOnes()
        {
            var user = User("expired@example.com");
            user.PostAd("Beetle", "old");
            user.PostAd("Golf", "new");
            int old = AdId(user, "Beetle"), fresh = AdId(user, "Golf");
            // The time is moved 40 days back, in the text format the column holds, so this ad
            // counts as expired and the new one does not.
            SiteFixture.Sql("UPDATE Ads SET Time = '" + DateTime.Now.AddDays(-40).ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE Id = " + old);

            // The answer gives the count of ads removed, here 1.
            Assert.Equal("> 1 ads successfully deleted", admin.Get("/Admin/DeleteExpiredAds"));
            Assert.False(Directory.Exists(ImagesOf(old)));
            Assert.True(Directory.Exists(ImagesOf(fresh)));
            Assert.Equal("0", SiteFixture.Sql("SELECT COUNT(*) FROM Ads WHERE Id = " + old));
            Assert.Equal("1", SiteFixture.Sql("SELECT COUNT(*) FROM Ads WHERE Id = " + fresh));
        }

        [Fact]
        public void HarmlessMistakesGetTheirAnswers()
        {
            var visitor = new Browser(site.Address);
            // Each forbidden action gets a short plain-text answer instead of a page or redirect.
            Assert.Equal("Login Required", visitor.Get("/Ad/Update/1"));
            Assert.Equal("Login Required", visitor.Get("/Ad/Delete/1"));
            Assert.Equal("Need Login", visitor.Get("/User/ViewMyAds"));
            Assert.Equal("Need Login", visitor.Get("/User/Profile/1"));
            Assert.Equal("User Not Found.", visitor.Post("/User/Login1", "Email", "boss@example.com", "Password", "wrong"));
            Assert.Equal("Admin Login Required", visitor.Get("/Admin/ViewAll"));
            Assert.Equal("Login Required", visitor.PostAd("Anonymous"));
            // The refused post left no row in the database.
            Assert.Equal("0", SiteFixture.Sql("SELECT COUNT(*) FROM Ads WHERE Title = 'Anonymous'"));

            var user = User("mistakes@example.com");
            Assert.Equal("Admin Login Required", user.Get("/Admin/Index"));
            // A logged-in user asking for the login or sign-up page is told so.
            Assert.Equal("Already Login", user.Get("/User/Login"));
            Assert.Equal("Already Login", user.Get("/User/SignUp"));
            // An id with no user gives a plain message.
            Assert.Equal("User Not Found", user.Get("/User/Profile/999"));
        }
    }
}
