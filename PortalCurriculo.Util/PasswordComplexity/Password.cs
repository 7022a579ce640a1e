/*
 * Scores passwords and checks them against a policy. GetPasswordElements folds every character
 * into flags for digit, upper case, lower case or other, and both GetPasswordStrength and
 * GetPasswordPseudoEntropy build their results from those flags and the length.
 * CheckPasswordMeetsPolicyRequirements applies the policy's length, character-kind, repeat-run and
 * user-name rules in turn, returns false at the first one that fails, and ends by comparing
 * GetPasswordStrength with the policy's minimum. The class keeps no fields, so one instance can
 * serve any number of calls.
 */
namespace PortalCurriculo.Util.PasswordComplexity
{
    using System;
    using PortalCurriculo.Util.Security;

    /// <summary>
    /// Rates a password by its length and the kinds of characters it holds, and checks it against
    /// an IPasswordPolicy; a null password counts as empty.
    /// </summary>
    public class Password : IPassword
    {
        /// <summary>
        /// The bands follow the presets of PasswordPolicy.ResetToDefinedPolicyStrength, so a
        /// password that meets a preset's own rules reaches its MinimumPasswordStrengthIndex.
        /// </summary>
        public PasswordStrengthIndex GetPasswordStrength(string password)
        {
            int length = (password ?? string.Empty).Length;
            PasswordElements elements = GetPasswordElements(password);
            // Every band above Weak needs both of these, so a long all-lowercase password such as
            // "abcdefghijklmnop" still rates Weak.
            bool digitsAndMixedCase = HasElements(elements, PasswordElements.Digit | PasswordElements.MixedCase);

            if (length == 0)
            {
                return PasswordStrengthIndex.None;
            }

            // Bands are tested from the top down and the first that fits wins: "Abcdef12!xyz" (12
            // characters, digits, both cases, '!') is MostStrong, while "Abcdefgh12345" has no
            // special character and falls through to Strong.
            if (length >= 12 && digitsAndMixedCase && HasElements(elements, PasswordElements.SpecialChar))
            {
                return PasswordStrengthIndex.MostStrong;
            }

            if (length >= 8 && digitsAndMixedCase)
            {
                return PasswordStrengthIndex.Strong;
            }

            // Under 6 characters nothing beats Weak: "Abc12" has every kind needed but is only 5
            // long, while "Abc123" reaches Medium.
            return length >= 6 && digitsAndMixedCase ? PasswordStrengthIndex.Medium : PasswordStrengthIndex.Weak;
        }

        /// <summary>
        /// floor(length x log2(pool)), where the pool adds 10 digits, 26 upper and 26 lower case
        /// letters and 32 special characters for the elements present.
        /// </summary>
        public int GetPasswordPseudoEntropy(string password)
        {
            PasswordElements elements = GetPasswordElements(password);
            int pool = 0;
            pool += HasElements(elements, PasswordElements.Digit) ? 10 : 0;
            pool += HasElements(elements, PasswordElements.Uppercase) ? 26 : 0;
            pool += HasElements(elements, PasswordElements.Lowercase) ? 26 : 0;
            pool += HasElements(elements, PasswordElements.SpecialChar) ? 32 : 0;

            // An empty pool means no characters at all, which covers null too, so the early 0
            // keeps password.Length from being read on null. Example: "Abcdef12" gives a pool of
            // 62, log2 62 ≈ 5.95, times 8 ≈ 47.6, floored to 47.
            return pool == 0 ? 0 : (int)Math.Floor(password.Length * Math.Log(pool, 2));
        }

        public bool CheckPasswordMeetsPolicyRequirements(string password, IPasswordPolicy policy)
        {
            return this.CheckPasswordMeetsPolicyRequirements(null, password, policy);
        }

        public bool CheckPasswordMeetsPolicyRequirements(string userName, string password, IPasswordPolicy policy)
        {
            // Null becomes empty here, so the length test below rejects it whenever the policy's
            // minimum is above 0.
            password = password ?? string.Empty;
            PasswordElements elements = GetPasswordElements(password);

            // Both bounds are inclusive: with StrongPolicy's minimum of 8, "Abcde12" (7) fails
            // while "Abcdef12" passes.
            if (password.Length < policy.MinimumPasswordLength || password.Length > policy.MaximumPasswordLength)
            {
                return false;
            }

            if ((policy.RequireDigits && !HasElements(elements, PasswordElements.Digit))
                || (policy.RequireMixedCase && !HasElements(elements, PasswordElements.MixedCase))
                || (policy.RequireSpecialCharacters && !HasElements(elements, PasswordElements.SpecialChar)))
            {
                return false;
            }

            // "Abcccc12" holds four 'c' in a row, over StrongPolicy's limit of 3, so it fails
            // here.
            if (GetLongestCharacterSequence(password) > policy.MaximumCharacterSequenceCount)
            {
                return false;
            }

            // When the policy asks for this check, a missing user name fails outright, so the
            // two-argument overload, which passes null, can never satisfy such a policy. Otherwise
            // the name must not appear anywhere in the password, ignoring case: "CDEF" is found
            // inside "Abcdef12!xyz".
            if (policy.RequireUserNameToCheckPasswordAgainst
                && (string.IsNullOrEmpty(userName) || password.IndexOf(userName, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                return false;
            }

            // Strength comes last, so a password can keep every explicit rule and still fail here,
            // as "Abcdef12" does once the minimum is raised to MostStrong.
            return this.GetPasswordStrength(password) >= policy.MinimumPasswordStrengthIndex;
        }

        private static bool HasElements(PasswordElements elements, PasswordElements wanted)
        {
            // Every bit of wanted must be present, so a combined flag such as Digit | MixedCase
            // passes only when all its parts were seen.
            return (elements & wanted) == wanted;
        }

        private static PasswordElements GetPasswordElements(string password)
        {
            PasswordElements elements = PasswordElements.None;
            // Each character sets exactly one flag. Only ASCII '0' to '9' count as digits, and any
            // character that char.IsUpper and char.IsLower both reject, such as a space or a
            // non-ASCII digit, counts as special.
            foreach (char c in password ?? string.Empty)
            {
                if (c >= '0' && c <= '9')
                {
                    elements |= PasswordElements.Digit;
                }
                else if (char.IsUpper(c))
                {
                    elements |= PasswordElements.Uppercase;
                }
                else if (char.IsLower(c))
                {
                    elements |= PasswordElements.Lowercase;
                }
                else
                {
                    elements |= PasswordElements.SpecialChar;
                }
            }

            return elements;
        }

        /// <summary>
        /// The length of the longest run of one repeated character, such as 3 for "aaab".
        /// </summary>
        private static int GetLongestCharacterSequence(string password)
        {
            int longest = 0;
            int run = 0;
            for (int i = 0; i < password.Length; i++)
            {
                // A character equal to the one before it extends the run, and any other character
                // starts a new run of 1, so "Abcccc12" gives 4. An empty string leaves longest at
                // 0.
                run = i > 0 && password[i] == password[i - 1] ? run + 1 : 1;
                longest = Math.Max(longest, run);
            }

            return longest;
        }
    }
}
