using VisuNetCC.Infrastructure.Helper;
using Xunit;

namespace VisuNetCC.Tests.Infrastructure
{
    public class LicenseHelperTests
    {
        [Fact]
        public void KeysTypedInAnyFormGiveOneForm()
        {
            Assert.Equal("AB12-CD34-EF56", LicenseHelper.NormalizeLicenseKey(" ab12 cd34-ef56\r\n"));
            Assert.Equal(LicenseHelper.NormalizeLicenseKey("AB12CD34EF56"), LicenseHelper.NormalizeLicenseKey("ab12-cd34-ef56"));
        }
    }
}
