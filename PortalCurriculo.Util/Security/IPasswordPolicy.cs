/*
 * Extends IPolicy with read-write password settings grouped into complexity, lifetime and lockout,
 * plus a method that overwrites them with a preset for a given strength level.
 */
namespace PortalCurriculo.Util.Security
{
    using PortalCurriculo.Util.PasswordComplexity;

    public interface IPasswordPolicy : IPolicy
    {
        #region Complexity
        PasswordStrengthIndex MinimumPasswordStrengthIndex { get; set; }

        int MinimumPasswordLength { get; set; }

        int MaximumPasswordLength { get; set; }

        bool RequireMixedCase { get; set; }

        bool RequireDigits { get; set; }

        bool RequireSpecialCharacters { get; set; }

        bool RequireUserNameToCheckPasswordAgainst { get; set; }

        int MaximumCharacterSequenceCount { get; set; }
        #endregion

        #region Lifetime
        int PasswordExpiryInMinutes { get; set; }

        int MinutesBeforeUserCanChangePasswordAgain { get; set; }

        int PasswordHistoryCountToCheck { get; set; }
        #endregion
        #region Lockout

        int LockoutDuration { get; set; }

        int LockoutThreshold { get; set; }

        int LockoutResetInMinutes { get; set; }
        #endregion

        /// <summary>
        /// In PasswordPolicy this also sets MinimumPasswordStrengthIndex to the given level, and it
        /// throws ArgumentException for values outside the enum.
        /// </summary>
        void ResetToDefinedPolicyStrength(PasswordStrengthIndex strength);
    }
}
