/*
 * Exercises the password validators and the computer-name check through one convention: Validate
 * returns null when the input is accepted and a non-null error when it is refused.
 */
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using Xunit;

namespace VisuNetCC.Tests.Infrastructure
{
    public class PasswordValidatorTests
    {
        [Fact]
        public void NoneAcceptsAnything()
        {
            Assert.Null(new NonePasswordValidator().Validate(string.Empty));
        }

        [Fact]
        public void DefaultRejectsOnlyAnEmptyPassword()
        {
            var validator = new DefaultPasswordValidator();
            Assert.NotNull(validator.Validate(string.Empty));
            Assert.Null(validator.Validate("x"));
        }

        [Fact]
        public void FactoryResetNeedsSixCharacters()
        {
            var validator = new FactoryResetPasswordValidator();
            Assert.NotNull(validator.Validate("12345"));
            Assert.Null(validator.Validate("123456"));
        }

        /// <summary>
        /// The PIN is tested at its edges: 99999 passes and 100000 fails, the empty string is
        /// accepted, and a letter fails.
        /// </summary>
        [Theory]
        [InlineData("", true)]
        [InlineData("99999", true)]
        [InlineData("100000", false)]
        [InlineData("12a", false)]
        public void SmartScreenSaverPinIsEmptyOrANumberUpTo99999(string pin, bool valid)
        {
            Assert.Equal(valid, new SmartScreenSaverPasswordValidator().Validate(pin) == null);
        }

        /// <summary>
        /// Here true means the name is refused: a space or an underscore makes it invalid, while
        /// plain letters and digits do not.
        /// </summary>
        [Theory]
        [InlineData("Panel01", false)]
        [InlineData("Panel 01", true)]
        [InlineData("Panel_01", true)]
        public void ComputerNameCharacters(string name, bool invalid)
        {
            Assert.Equal(invalid, name.ContainsInvalidCharactersForComputerName());
        }
    }
}
