using System.Linq;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>
    /// The country list the registration form and the wizard offer (QlmMisc.GetCountries): each country once. The
    /// countries the cultures once lacked (Andorra, Angola, ...) were added again though the cultures now name them.
    /// </summary>
    public class CountryListTests
    {
        [Fact]
        public void EachCountryIsListedOnce()
        {
            var countries = QlmMisc.GetCountries();
            Assert.Contains("Andorra", countries);
            Assert.Equal(countries.Count, countries.Distinct().Count());
        }
    }
}
