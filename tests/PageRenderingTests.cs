/*
 * Checks that an anonymous visitor asking for a member-only page is redirected with 302 to the
 * login page, with a ReturnUrl.
 */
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
    }
}
