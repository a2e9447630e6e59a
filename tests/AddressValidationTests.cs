/*
 * Checks the rules the Address class applies to its own fields. ValidAddress builds one complete
 * address, and each test changes a few fields of it before reading ValidationResults. Every check
 * runs through SiteHost.Run inside a RequestContext, so validation works with a site and a request
 * available.
 */
using System.Linq;
using EPiServer.Business.WineStore.Objects;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class AddressValidationTests
    {
        /// <summary>
        /// This is the baseline that every test starts from. All nine fields that are validated are
        /// filled with well-formed values, so a test that changes one field can expect exactly one
        /// failure.
        /// </summary>
        private static Address ValidAddress()
        {
            return new Address
            {
                Title = "Home", FirstName = "Anna", LastName = "Smith", Email = "anna@example.com", PhoneNumber = "0123",
                CountryCode = "GBR", PostalCode = "SW1 1AA", Line1 = "1 High Street", Town = "London"
            };
        }

        [Fact]
        public void ACompleteAddressIsValid()
        {
            SiteHost.Run(ACompleteAddressIsValidInSite);
        }

        private static void ACompleteAddressIsValidInSite()
        {
            using (new RequestContext())
            {
                var results = ValidAddress().ValidationResults.ToList();
                // Validation gives one result per validated field, failures included. A complete
                // address therefore yields nine results, and all of them must be valid.
                Assert.Equal(9, results.Count);
                Assert.All(results, r => Assert.True(r.IsValid));
            }
        }

        [Fact]
        public void BlankFieldsABadEmailAndAnUnknownCountryAreReported()
        {
            SiteHost.Run(BlankFieldsABadEmailAndAnUnknownCountryAreReportedInSite);
        }

        private static void BlankFieldsABadEmailAndAnUnknownCountryAreReportedInSite()
        {
            using (new RequestContext())
            {
                var address = ValidAddress();
                // The first name is whitespace only. This shows that a blank value counts as
                // missing, just as an empty one would.
                address.FirstName = "  ";
                address.Email = "anna.example.com";
                // The failures are keyed by field name. The keys are compared as a sequence, so
                // FirstName has to be reported before Email.
                var results = address.ValidationResults.Where(r => !r.IsValid).ToDictionary(r => r.FieldName, r => r.Message);
                Assert.Equal(new[] { "FirstName", "Email" }, results.Keys);
                Assert.Equal("This field is required.", results["FirstName"]);
                Assert.Equal("Please enter a valid email address.", results["Email"]);

                // A fresh address is built so that the country check is seen on its own. Single
                // then proves that an unknown code such as XXX is the only failure.
                address = ValidAddress();
                address.CountryCode = "XXX";
                var invalid = address.ValidationResults.Single(r => !r.IsValid);
                Assert.Equal("CountryCode", invalid.FieldName);
                Assert.Equal("Please choose a valid country.", invalid.Message);
            }
        }
    }
}
