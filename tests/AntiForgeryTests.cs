using System;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Services;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class AntiForgeryTests
    {
        private class MutatingService : ServiceBase
        {
            public int Runs;

            public string Change(bool renew)
            {
                return ExecuteWithAntiForgery(() => Runs++, renew);
            }
        }

        [Fact]
        public void ValidTokenRunsTheCallAndRenewsTheToken_WrongOrMissingTokenDoesNot()
        {
            SiteHost.Run(ValidTokenRunsTheCallAndRenewsTheToken_WrongOrMissingTokenDoesNotInSite);
        }

        private static void ValidTokenRunsTheCallAndRenewsTheToken_WrongOrMissingTokenDoesNotInSite()
        {
            using (var request = new RequestContext())
            {
                var service = new MutatingService();
                var issued = AntiForgeryHelper.Instance.GenerateTokenKey();

                Assert.Equal(string.Empty, service.Change(true));
                Assert.Equal(0, service.Runs);

                request.SetCookie("tokenKey", "forged");
                Assert.Equal(issued, service.Change(true));
                Assert.Equal(0, service.Runs);

                request.SetCookie("tokenKey", issued);
                var renewed = service.Change(true);
                Assert.Equal(1, service.Runs);
                Assert.NotEqual(issued, renewed);
                Assert.Equal(renewed, AntiForgeryHelper.Instance.CurrentTokenKey);
            }
        }

        [Fact]
        public void EmptySessionTokenRejectsEvenAnEmptyValue()
        {
            SiteHost.Run(EmptySessionTokenRejectsEvenAnEmptyValueInSite);
        }

        private static void EmptySessionTokenRejectsEvenAnEmptyValueInSite()
        {
            using (new RequestContext())
            {
                Assert.False(AntiForgeryHelper.Instance.IsValid(string.Empty));
            }
        }
    }
}
