using Cyradex.Common.Geo;
using Xunit;

namespace Tests.Core
{
    public class OfflineCountryCodeResolverTests
    {
        [Fact]
        public void CountryOfPointInShippedOutline()
        {
            var resolver = OfflineCountryCodeResolver.Instance;
            resolver.Initialize();

            // The shared Instance must be initialized before any lookup.
            Assert.Equal("CZE", resolver.GetCountryCode(50.0755, 14.4378));   // Prague
            Assert.Equal("AUT", resolver.GetCountryCode(48.2082, 16.3738));   // Vienna
            // A point outside every outline gives null, not the nearest country.
            Assert.Null(resolver.GetCountryCode(45.0, -30.0));                // Atlantic
        }
    }
}
