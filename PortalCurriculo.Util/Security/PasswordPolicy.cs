/*
 * Implements IPasswordPolicy as a mutable settings object built on BasePolicy, whose constructor
 * supplies the name, identifier and creation time. Every setting is a plain field-backed property
 * with no validation, so callers can store any value, including a minimum length above the
 * maximum. ResetToDefinedPolicyStrength is the one method with logic: it writes one of five fixed
 * presets over the complexity, lifetime and lockout settings. StrongPolicy and EmptyPolicy are
 * factories that construct a default instance and then apply the Strong or None preset.
 */
namespace PortalCurriculo.Util.Security
{
    using System;
    using PortalCurriculo.Util.PasswordComplexity;

    public class PasswordPolicy : BasePolicy, IPasswordPolicy
    {
        /// <summary>
        /// Runs after the BasePolicy constructor. Only four settings get values here; the boolean
        /// requirements and all lifetime and lockout values keep their field defaults of false and
        /// 0. These defaults are not the Medium preset: a new instance has MinimumPasswordLength 7
        /// and MaximumPasswordLength int.MaxValue, while ResetToDefinedPolicyStrength(Medium) gives
        /// 6 and 1000.
        /// </summary>
        public PasswordPolicy()
        {
            this.MinimumPasswordLength = 7;
            this.MaximumPasswordLength = int.MaxValue;
            this.MaximumCharacterSequenceCount = 4;
            this.MinimumPasswordStrengthIndex = PasswordStrengthIndex.Medium;
        }

        /// <summary>
        /// Backing fields for the settings; each is read and written only through its property,
        /// including in the constructor and the preset method.
        /// </summary>
        private PasswordStrengthIndex minimumPasswordStrengthIndex;
        private int minimumPasswordLength;
        private int maximumPasswordLength;
        private bool requireMixedCase;
        private bool requireDigits;
        private bool requireSpecialCharacters;
        private int maximumCharacterSequenceCount;
        private bool requireUserNameToCheckPasswordAgainst;
        private int lockoutDuration;
        private int lockoutThreshold;
        private int lockoutResetInMinutes;
        private int passwordExpiryInMinutes;
        private int minutesBeforeUserCanChangePasswordAgain;
        private int passwordHistoryCountToCheck;

        public PasswordStrengthIndex MinimumPasswordStrengthIndex
        {
            get
            {
                return this.minimumPasswordStrengthIndex;
            }

            set
            {
                this.minimumPasswordStrengthIndex = value;
            }
        }

        public int MinimumPasswordLength
        {
            get
            {
                return this.minimumPasswordLength;
            }

            set
            {
                this.minimumPasswordLength = value;
            }
        }

        public int MaximumPasswordLength
        {
            get
            {
                return this.maximumPasswordLength;
            }

            set
            {
                this.maximumPasswordLength = value;
            }
        }

        public bool RequireMixedCase
        {
            get
            {
                return this.requireMixedCase;
            }

            set
            {
                this.requireMixedCase = value;
            }
        }

        public bool RequireDigits
        {
            get
            {
                return this.requireDigits;
            }

            set
            {
                this.requireDigits = value;
            }
        }

        public bool RequireSpecialCharacters
        {
            get
            {
                return this.requireSpecialCharacters;
            }

            set
            {
                this.requireSpecialCharacters = value;
            }
        }

        /// <summary>
        /// Nothing in this class reads this limit; it is only stored.
        /// </summary>
        public int MaximumCharacterSequenceCount
        {
            get
            {
                return this.maximumCharacterSequenceCount;
            }

            set
            {
                this.maximumCharacterSequenceCount = value;
            }
        }

        public bool RequireUserNameToCheckPasswordAgainst
        {
            get
            {
                return this.requireUserNameToCheckPasswordAgainst;
            }

            set
            {
                this.requireUserNameToCheckPasswordAgainst = value;
            }
        }

        /// <summary>
        /// The name gives no unit, unlike LockoutResetInMinutes; the presets set it to 0, 5, 30 or
        /// 60.
        /// </summary>
        public int LockoutDuration
        {
            get
            {
                return this.lockoutDuration;
            }

            set
            {
                this.lockoutDuration = value;
            }
        }

        public int LockoutThreshold
        {
            get
            {
                return this.lockoutThreshold;
            }

            set
            {
                this.lockoutThreshold = value;
            }
        }

        public int LockoutResetInMinutes
        {
            get
            {
                return this.lockoutResetInMinutes;
            }

            set
            {
                this.lockoutResetInMinutes = value;
            }
        }

        /// <summary>
        /// Builds a fresh instance and then applies the Strong preset, which overwrites the
        /// constructor's values: the result has minimum length 8, maximum 1000 and a sequence limit
        /// of 3, instead of 7, int.MaxValue and 4.
        /// </summary>
        public static PasswordPolicy StrongPolicy()
        {
            PasswordPolicy passwordPolicy = new PasswordPolicy();
            passwordPolicy.ResetToDefinedPolicyStrength(PasswordStrengthIndex.Strong);

            return passwordPolicy;
        }

        /// <summary>
        /// Applies the None preset, giving minimum length 0, no required character classes and zero
        /// for every lifetime and lockout value, while IsActive stays true from the base
        /// constructor.
        /// </summary>
        public static PasswordPolicy EmptyPolicy()
        {
            PasswordPolicy passwordPolicy = new PasswordPolicy();
            passwordPolicy.ResetToDefinedPolicyStrength(PasswordStrengthIndex.None);

            return passwordPolicy;
        }

        /// <summary>
        /// Presets set this to 518400 for Weak, 129600 for Medium and Strong, and 43200 for
        /// MostStrong, which at 1440 minutes a day is 360, 90 and 30 days; None sets 0.
        /// </summary>
        public int PasswordExpiryInMinutes
        {
            get
            {
                return this.passwordExpiryInMinutes;
            }

            set
            {
                this.passwordExpiryInMinutes = value;
            }
        }

        public int MinutesBeforeUserCanChangePasswordAgain
        {
            get
            {
                return this.minutesBeforeUserCanChangePasswordAgain;
            }

            set
            {
                this.minutesBeforeUserCanChangePasswordAgain = value;
            }
        }

        public int PasswordHistoryCountToCheck
        {
            get
            {
                return this.passwordHistoryCountToCheck;
            }

            set
            {
                this.passwordHistoryCountToCheck = value;
            }
        }

        /// <summary>
        /// Overwrites the complexity, lifetime and lockout settings with a fixed preset, leaving
        /// Name, Description, IsActive and the other BasePolicy values untouched. Every case
        /// assigns the same thirteen properties, so no value from an earlier preset or a manual
        /// change survives a call.
        /// </summary>
        public void ResetToDefinedPolicyStrength(PasswordStrengthIndex strength)
        {
            // Assigned before the switch, so an undefined value such as (PasswordStrengthIndex)7
            // is stored here before the default case throws, while the other settings keep their
            // previous values.
            this.MinimumPasswordStrengthIndex = strength;

            switch (strength)
            {
                case PasswordStrengthIndex.None:
                    {
                        // Even the None preset caps the maximum length and the sequence count at
                        // 1000, instead of the int.MaxValue length the constructor sets.
                        this.MinimumPasswordLength = 0;
                        this.MaximumPasswordLength = 1000;
                        this.RequireDigits = false;
                        this.RequireMixedCase = false;
                        this.RequireUserNameToCheckPasswordAgainst = false;
                        this.RequireSpecialCharacters = false;
                        this.MaximumCharacterSequenceCount = 1000;
                        this.PasswordExpiryInMinutes = 0;
                        this.MinutesBeforeUserCanChangePasswordAgain = 0;
                        this.PasswordHistoryCountToCheck = 0;
                        this.LockoutDuration = 0;
                        this.LockoutThreshold = 0;
                        this.LockoutResetInMinutes = 0;
                    }

                    break;

                case PasswordStrengthIndex.Weak:
                    {
                        // Weak is the only preset that sets
                        // MinutesBeforeUserCanChangePasswordAgain to 1, while history stays 0 and
                        // all three lockout values stay 0.
                        this.MinimumPasswordLength = 4;
                        this.MaximumPasswordLength = 1000;
                        this.RequireDigits = false;
                        this.RequireMixedCase = false;
                        this.RequireUserNameToCheckPasswordAgainst = false;
                        this.RequireSpecialCharacters = false;
                        this.MaximumCharacterSequenceCount = 4;
                        this.PasswordExpiryInMinutes = 518400;
                        this.MinutesBeforeUserCanChangePasswordAgain = 1;
                        this.PasswordHistoryCountToCheck = 0;
                        this.LockoutDuration = 0;
                        this.LockoutThreshold = 0;
                        this.LockoutResetInMinutes = 0;
                    }

                    break;

                case PasswordStrengthIndex.Medium:
                    {
                        // Medium is the lowest level that requires digits and mixed case and the
                        // first to set lockout values: threshold 5, duration 5, reset after 30
                        // minutes, with the last 10 passwords in history.
                        this.MinimumPasswordLength = 6;
                        this.MaximumPasswordLength = 1000;
                        this.RequireDigits = true;
                        this.RequireMixedCase = true;
                        this.RequireUserNameToCheckPasswordAgainst = false;
                        this.RequireSpecialCharacters = false;
                        this.MaximumCharacterSequenceCount = 4;
                        this.PasswordExpiryInMinutes = 129600;
                        this.MinutesBeforeUserCanChangePasswordAgain = 0;
                        this.PasswordHistoryCountToCheck = 10;
                        this.LockoutDuration = 5;
                        this.LockoutThreshold = 5;
                        this.LockoutResetInMinutes = 30;
                    }

                    break;

                case PasswordStrengthIndex.Strong:
                    {
                        // Strong differs from Medium by length 8, sequence limit 3, a 120-minute
                        // wait before another change, a history of 20, and a lockout duration of
                        // 30 with a 120-minute reset.
                        this.MinimumPasswordLength = 8;
                        this.MaximumPasswordLength = 1000;
                        this.RequireDigits = true;
                        this.RequireMixedCase = true;
                        this.RequireUserNameToCheckPasswordAgainst = false;
                        this.RequireSpecialCharacters = false;
                        this.MaximumCharacterSequenceCount = 3;
                        this.PasswordExpiryInMinutes = 129600;
                        this.MinutesBeforeUserCanChangePasswordAgain = 120;
                        this.PasswordHistoryCountToCheck = 20;
                        this.LockoutDuration = 30;
                        this.LockoutThreshold = 5;
                        this.LockoutResetInMinutes = 120;
                    }

                    break;

                case PasswordStrengthIndex.MostStrong:
                    {
                        // MostStrong is the only preset that turns on RequireSpecialCharacters and
                        // RequireUserNameToCheckPasswordAgainst, and it lowers the lockout
                        // threshold to 3 while raising the duration to 60.
                        this.MinimumPasswordLength = 12;
                        this.MaximumPasswordLength = 1000;
                        this.RequireDigits = true;
                        this.RequireMixedCase = true;
                        this.RequireUserNameToCheckPasswordAgainst = true;
                        this.RequireSpecialCharacters = true;
                        this.MaximumCharacterSequenceCount = 3;
                        this.PasswordExpiryInMinutes = 43200;
                        this.MinutesBeforeUserCanChangePasswordAgain = 120;
                        this.PasswordHistoryCountToCheck = 20;
                        this.LockoutDuration = 60;
                        this.LockoutThreshold = 3;
                        this.LockoutResetInMinutes = 120;
                    }

                    break;

                // Reached only for integers cast to PasswordStrengthIndex that match none of its
                // five named members.
                default:
                    throw new ArgumentException("Supplied strength is not recognized as enum", "strength");
            }
        }
    }
}
