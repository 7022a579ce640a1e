/*
 * Defines the strength levels used by policies and password checks, and bit flags for character
 * classes.
 */
namespace PortalCurriculo.Util.PasswordComplexity
{
    using System;

    public enum PasswordStrengthIndex
    {
        None,
        Weak,
        Medium,
        Strong,
        MostStrong
    }

    [Flags]
    public enum PasswordElements
    {
        None = 0x00,
        Digit = 0x01,
        Uppercase = 0x02,
        Lowercase = 0x04,
        /// <summary>
        /// MixedCase is Uppercase | Lowercase, 0x02 | 0x04 = 0x06, so a test against it needs both
        /// bits set.
        /// </summary>
        MixedCase = 0x06,
        SpecialChar = 0x08
    }
}
