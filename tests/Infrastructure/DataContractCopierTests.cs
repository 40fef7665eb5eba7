using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataContracts;
using Xunit;

namespace VisuNetCC.Tests.Infrastructure
{
    public class DataContractCopierTests
    {
        [Fact]
        public void CopySharesNoInstanceWithTheSource()
        {
            var source = new SecuritySettingsDataContract { AdministratorPassword = "a", PasswordPolicy = new PasswordPolicyDataContract() };

            var copy = DataContractCopier.GetDeepCopy(source);
            copy.AdministratorPassword = "b";

            Assert.Equal("a", source.AdministratorPassword);
            Assert.NotNull(copy.PasswordPolicy);
            Assert.NotSame(source.PasswordPolicy, copy.PasswordPolicy);
        }
    }
}
