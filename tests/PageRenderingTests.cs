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
    }
}
