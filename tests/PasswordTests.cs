/*
 * xUnit tests of the Password class and of the PasswordPolicy presets it is checked against.
 * Password keeps no state, so one field serves every test, while each test builds its own policy.
 * The first test pins the default, MostStrong, StrongPolicy and EmptyPolicy values, so the later
 * password cases can be read against those numbers.
 */
using System;
using PortalCurriculo.Util.PasswordComplexity;
using PortalCurriculo.Util.Security;
using Xunit;

namespace PortalCurriculo.Util.Tests
{
    public class PasswordTests
    {
        private readonly Password password = new Password();

        [Fact]
        public void PasswordPolicyPresetsAndDefaults()
        {
            var policy = new PasswordPolicy();
            // A new policy starts at a minimum length of 7 with no practical upper bound, runs of
            // up to 4 and Medium strength, and does not require digits.
            Assert.Equal(new object[] { 7, int.MaxValue, 4, PasswordStrengthIndex.Medium, false },
                new object[] { policy.MinimumPasswordLength, policy.MaximumPasswordLength, policy.MaximumCharacterSequenceCount, policy.MinimumPasswordStrengthIndex, policy.RequireDigits });

            policy.ResetToDefinedPolicyStrength(PasswordStrengthIndex.MostStrong);
            // The MostStrong preset's minimum length of 12 matches the length GetPasswordStrength
            // needs for MostStrong, and the preset requires digits, mixed case and special
            // characters.
            Assert.Equal(new object[] { PasswordStrengthIndex.MostStrong, 12, 1000, true, true, true, true, 3, 43200, 120, 20, 60, 3, 120 },
                new object[] { policy.MinimumPasswordStrengthIndex, policy.MinimumPasswordLength, policy.MaximumPasswordLength, policy.RequireDigits, policy.RequireMixedCase, policy.RequireUserNameToCheckPasswordAgainst, policy.RequireSpecialCharacters, policy.MaximumCharacterSequenceCount, policy.PasswordExpiryInMinutes, policy.MinutesBeforeUserCanChangePasswordAgain, policy.PasswordHistoryCountToCheck, policy.LockoutDuration, policy.LockoutThreshold, policy.LockoutResetInMinutes });

            var strong = PasswordPolicy.StrongPolicy();
            Assert.Equal(new object[] { PasswordStrengthIndex.Strong, 8, true, true, false, false, 3, 30, 5 },
                new object[] { strong.MinimumPasswordStrengthIndex, strong.MinimumPasswordLength, strong.RequireDigits, strong.RequireMixedCase, strong.RequireSpecialCharacters, strong.RequireUserNameToCheckPasswordAgainst, strong.MaximumCharacterSequenceCount, strong.LockoutDuration, strong.LockoutThreshold });

            var empty = PasswordPolicy.EmptyPolicy();
            Assert.Equal(new object[] { PasswordStrengthIndex.None, 0, 1000, 1000, 0, 0 },
                new object[] { empty.MinimumPasswordStrengthIndex, empty.MinimumPasswordLength, empty.MaximumPasswordLength, empty.MaximumCharacterSequenceCount, empty.PasswordExpiryInMinutes, empty.LockoutThreshold });

            // A strength value outside the presets is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => policy.ResetToDefinedPolicyStrength((PasswordStrengthIndex)9));
        }

        [Fact]
        public void PasswordStrengthBandsAndPseudoEntropy()
        {
            Assert.Equal(PasswordStrengthIndex.None, password.GetPasswordStrength(null));
            Assert.Equal(PasswordStrengthIndex.Weak, password.GetPasswordStrength("abcdefghijklmnop"));
            Assert.Equal(PasswordStrengthIndex.Weak, password.GetPasswordStrength("Abc12"));
            Assert.Equal(PasswordStrengthIndex.Medium, password.GetPasswordStrength("Abc123"));
            Assert.Equal(PasswordStrengthIndex.Strong, password.GetPasswordStrength("Abcdefgh12345"));
            Assert.Equal(PasswordStrengthIndex.MostStrong, password.GetPasswordStrength("Abcdef12!xyz"));

            Assert.Equal(0, password.GetPasswordPseudoEntropy(""));
            // "abcd" gives 4 × log2 26 ≈ 18.8, floored to 18. "!@#$" gives 4 × log2 32 = 20.
            Assert.Equal(18, password.GetPasswordPseudoEntropy("abcd"));
            Assert.Equal(47, password.GetPasswordPseudoEntropy("Abcdef12"));
            Assert.Equal(20, password.GetPasswordPseudoEntropy("!@#$"));
        }

        [Fact]
        public void StrongPolicyAcceptsAPasswordThatKeepsEveryRuleAndRejectsEachBrokenOne()
        {
            var policy = PasswordPolicy.StrongPolicy();
            // "Abcdef12" is 8 long with digits and both cases, which is exactly the Strong band
            // this preset demands.
            Assert.True(password.CheckPasswordMeetsPolicyRequirements("Abcdef12", policy));

            // Each following case breaks the policy once: too short, 1001 characters long (with
            // 993 repeated 'x'), no digit, no upper case, and a run of four 'c'. The last two add
            // a required special character and then a MostStrong minimum.
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcde12", policy));
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcdef12" + new string('x', 993), policy));
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcdefgh", policy));
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("abcdef12", policy));
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcccc12", policy));
            policy.RequireSpecialCharacters = true;
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcdef12", policy));
            policy.RequireSpecialCharacters = false;
            policy.MinimumPasswordStrengthIndex = PasswordStrengthIndex.MostStrong;
            // Without a special character "Abcdef12" rates only Strong, below the raised minimum.
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcdef12", policy));
        }

        [Fact]
        public void MostStrongPolicyRejectsAPasswordHoldingTheUserNameOrCheckedWithoutOne()
        {
            var policy = new PasswordPolicy();
            policy.ResetToDefinedPolicyStrength(PasswordStrengthIndex.MostStrong);

            // "maria" does not appear in the password, so the MostStrong preset accepts it.
            Assert.True(password.CheckPasswordMeetsPolicyRequirements("maria", "Abcdef12!xyz", policy));
            // The match ignores case, so "CDEF" is found as "cdef" inside the password.
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("CDEF", "Abcdef12!xyz", policy));
            // The two-argument overload passes a null user name, which fails whenever the policy
            // requires the user-name check.
            Assert.False(password.CheckPasswordMeetsPolicyRequirements("Abcdef12!xyz", policy));
        }
    }
}
