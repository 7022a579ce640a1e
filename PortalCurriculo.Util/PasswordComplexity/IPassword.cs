/*
 * Declares password evaluation operations: a strength rating, a numeric pseudo-entropy score, and
 * checks against an IPasswordPolicy, with an overload that also takes a user name.
 */
namespace PortalCurriculo.Util.PasswordComplexity
{
    using PortalCurriculo.Util.Security;

    public interface IPassword
    {
        PasswordStrengthIndex GetPasswordStrength(string password);

        int GetPasswordPseudoEntropy(string password);

        bool CheckPasswordMeetsPolicyRequirements(string password, IPasswordPolicy policy);

        bool CheckPasswordMeetsPolicyRequirements(string userName, string password, IPasswordPolicy policy);
    }
}
