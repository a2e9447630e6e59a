using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class PageRenderingTests
    {
        [Fact]
        public void TheHomePageRendersTheStartPageWithItsMenuAndNewestReviews()
        {
            int status;
            var html = SiteHost.Get("Default.aspx?id=3", out status);

            Assert.Equal(200, status);
            Assert.Contains("Red wines", html);
            Assert.Contains("Popular searches", html);
            Assert.Contains("Pauillac", html);
        }

        [Fact]
        public void AGatedPageSendsAnAnonymousVisitorToTheLoginPage()
        {
            var browser = new SiteHost.Browser();
            int status;
            browser.Request("Templates/WineStore/Pages/MyProfile/MyPage.aspx?id=35", null, out status);

            Assert.Equal(302, status);
            Assert.Contains("Login.aspx", browser.Location);
            Assert.Contains("ReturnUrl=", browser.Location);
        }
    }
}
