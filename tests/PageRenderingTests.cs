using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class PageRenderingTests
    {
        [Fact]
        public void AGatedPageSendsAnAnonymousVisitorToTheLoginPage()
        {
            var visitor = new Visitor();
            visitor.Get("Templates/WineStore/Pages/MyProfile/MyPage.aspx?id=35");

            Assert.Equal(302, visitor.Status);
            Assert.Contains("Login.aspx", visitor.Location);
            Assert.Contains("ReturnUrl=", visitor.Location);
        }

        [Fact]
        public void TheStylesheetsAndImagesThePagesNameAreThere()
        {
            var visitor = new Visitor();
            foreach (var page in new[] { "Default.aspx?id=3", "Templates/WineStore/Pages/Listing.aspx?id=6", "Templates/WineStore/Pages/Listing.aspx?id=7",
                "Templates/WineStore/Pages/WineDetail.aspx?id=32&ec=W-001", "Templates/WineStore/Pages/ProductCompare.aspx?id=30" })
                foreach (Match file in Regex.Matches(visitor.Get(page), "\"/(Templates/WineStore/(Styles|Images)/[^\"]+)\""))
                    Assert.True(File.Exists(RequestContext.SiteRoot + file.Groups[1].Value), file.Value);
        }
    }
}
