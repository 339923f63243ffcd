/*
 * Checks the password rules that are switched on through registry values written with
 * AddinTest.Set: passwords made by the generator under every rule at once, and each rule on its
 * own against a failing and a passing sample.
 */
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using Xunit;

namespace Security.Tests
{
    public class PasswordRequirementsTests : AddinTest
    {
        private static void RequireAll(int minLength)
        {
            // The master switch goes in together with every single rule and the length.
            Set("pwd-requirements-enabled", true);
            foreach (var name in new[] { "numbers", "punctuations", "uppercase", "lowercase" })
                Set("pwd-requirements-" + name, true);
            Set("pwd-requirements-min-len", minLength);
        }

        [Fact]
        public void GeneratedPasswordsMeetTheSettings()
        {
            RequireAll(10);

            // Generation is random, so many rounds are needed before a rule that is only met by
            // chance shows up as a failure.
            for (int i = 0; i < 300; i++)
            {
                var password = PasswordRequirementsHelper.Generate();
                Assert.Equal(10, password.Length);
                Assert.True(PasswordRequirementsHelper.PasswordMeetsRequirements(password), password);
            }
        }

        [Theory]
        [InlineData(null, "a", true)]
        [InlineData("numbers", "abcdefgh", false)]
        [InlineData("punctuations", "abcdefgh", false)]
        [InlineData("punctuations", "abcdefg$", true)]
        [InlineData("uppercase", "abcdefgh", false)]
        [InlineData("lowercase", "ABCDEFGH", false)]
        [InlineData("min-len", "abcdefg", false)]
        [InlineData("min-len", "abcdefgh", true)]
        public void EachRequirementIsChecked(string requirement, string password, bool meets)
        {
            // A null requirement writes nothing, so with no settings even the one-letter "a" must
            // pass.
            if (requirement != null)
            {
                Set("pwd-requirements-enabled", true);
                // The length rule takes a number, not a flag: with 8, "abcdefg" (7 letters) fails
                // and "abcdefgh" passes.
                if (requirement != "min-len")
                    Set("pwd-requirements-" + requirement, true);
                else
                    Set("pwd-requirements-min-len", 8);
            }

            Assert.Equal(meets, PasswordRequirementsHelper.PasswordMeetsRequirements(password));
        }
    }
}
