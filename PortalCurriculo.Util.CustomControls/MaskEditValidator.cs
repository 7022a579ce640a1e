/*
 * Validates, on the server, a text box behind a MaskedEdit extender, adding checks for the custom
 * mask types. EvaluateIsValid hands None, Number, Time and DateTime to the base toolkit validator.
 * For every other type it runs, in order, the empty-value check, the regular expression, the CPF,
 * CNPJ, date or birthday check, and then the MaskedEditServerValidator event, stopping at the
 * first failure. A failure registers a startup script that passes this validator's client id and
 * CssError to the client function MaskedEditSetCssClass.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PortalCurriculo.Util.CustomControls
{
    public class MaskEditValidator : AjaxControlToolkit.MaskedEditValidator
    {
        /// <summary>
        /// Set by a failing step to the extender's OnInvalidCssClass and read when the failure
        /// script is built.
        /// </summary>
        private string CssError { get; set; }

        /// <summary>
        /// Evento para validação extra dos dados
        /// </summary>
        public event EventHandler<ServerValidateEventArgs> MaskedEditServerValidator;

        protected override bool EvaluateIsValid()
        {
            var me = (MaskedEdit)FindControl(ControlExtender);
            // Cleared first so that messages from an earlier evaluation do not remain when this
            // one passes.
            ErrorMessage = "";
            Text = "";
            var isValid = true;
            switch (me.Type)
            {
                case MaskedEdit.MaskedEditType.None:
                case MaskedEdit.MaskedEditType.Number:
                case MaskedEdit.MaskedEditType.Time:
                case MaskedEdit.MaskedEditType.DateTime:
                    return base.EvaluateIsValid();
                default:
                    isValid = ValidateEmptyData();
                    if (isValid)
                        isValid = ValidateRegularExpression();
                    if (isValid)
                        isValid = ValidateData();
                    if (isValid)
                        isValid = ServerValidate();
                    if (!isValid)
                    {
                        // The script key includes the validator ID, so each failing validator on
                        // the page registers its own script.
                        var script = "MaskedEditSetCssClass(" + ClientID + ",'" + CssError + "');";
                        ScriptManager.RegisterStartupScript(this, typeof(AjaxControlToolkit.MaskedEditValidator),
                                                "MaskedEditServerValidator_" + ID, script, true);
                    }
                    return isValid;
            }
        }

        /// <summary>
        /// Runs only when the event has subscribers and passes otherwise. The arguments start as
        /// valid and carry the text box's current text, with the text box as sender, so a handler
        /// must set IsValid to false to fail the check.
        /// </summary>
        private bool ServerValidate()
        {
            var me = (MaskedEdit)FindControl(ControlExtender);
            var textBoxMaskedEdit = (TextBox)me.FindControl(ControlToValidate);
            var isValid = true;
            if (MaskedEditServerValidator != null)
            {
                var args = new ServerValidateEventArgs(textBoxMaskedEdit.Text, true);
                MaskedEditServerValidator(textBoxMaskedEdit, args);
                isValid = args.IsValid;
                if (!isValid)
                {
                    CssError = me.OnInvalidCssClass;
                    ErrorMessage = InvalidValueMessage;
                    Text = string.IsNullOrEmpty(InvalidValueBlurredMessage) ? ErrorMessage : InvalidValueBlurredMessage;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Empty text passes here, leaving required-value checks to ValidateEmptyData. Types other
        /// than CPF, CNPJ, Date and Birthday also pass. Date and Birthday checks parse with the
        /// extender's Culture.
        /// </summary>
        private bool ValidateData()
        {
            var me = (MaskedEdit)FindControl(ControlExtender);
            var textBoxMaskedEdit = (TextBox)me.FindControl(ControlToValidate);
            var isValid = true;
            if (textBoxMaskedEdit.Text.Length != 0)
            {
                switch (me.Type)
                {
                    case MaskedEdit.MaskedEditType.CPF:
                        isValid = ValidateCPF(textBoxMaskedEdit.Text);
                        break;
                    case MaskedEdit.MaskedEditType.CNPJ:
                        isValid = ValidateCNPJ(textBoxMaskedEdit.Text);
                        break;
                    case MaskedEdit.MaskedEditType.Date:
                        isValid = ValidateHelper.ValidateDate(textBoxMaskedEdit.Text, me.Culture);
                        break;
                    case MaskedEdit.MaskedEditType.Birthday:
                        isValid = ValidateHelper.ValidateBirthday(textBoxMaskedEdit.Text, me.Culture);
                        break;
                }
                if (!isValid)
                {
                    ErrorMessage = InvalidValueMessage;
                    Text = string.IsNullOrEmpty(InvalidValueBlurredMessage) ? ErrorMessage : InvalidValueBlurredMessage;
                    CssError = me.OnInvalidCssClass;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Strips dots and hyphens, requires 11 characters, then recomputes two mod-11 check digits
        /// from the first nine and checks that the input ends with them. Example: for 111444777 the
        /// weighted sum is 162, which leaves 8 and gives digit 3. Then 1114447773 weighted 11 down
        /// to 2 sums to 204, which leaves 6 and gives digit 5, so the input must end in 35. A
        /// non-digit among the first nine makes int.Parse throw.
        /// </summary>
        private static bool ValidateCPF(string cpf)
        {
            var multiplier1 = new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
            var multiplier2 = new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

            cpf = cpf.Trim();
            cpf = cpf.Replace(".", "").Replace("-", "");
            if (cpf.Length != 11)
                return false;

            var tempCpf = cpf.Substring(0, 9);
            int sum = 0;

            for (int i = 0; i < 9; i++)
                sum += int.Parse(tempCpf[i].ToString()) * multiplier1[i];

            int rest = sum % 11;
            // Remainders 0 and 1 map to 0, and any other remainder maps to 11 minus it, so each
            // check digit is a single character from 0 to 9.
            if (rest < 2)
                rest = 0;
            else
                rest = 11 - rest;

            string digit = rest.ToString();
            tempCpf = tempCpf + digit;
            sum = 0;
            for (int i = 0; i < 10; i++)
                sum += int.Parse(tempCpf[i].ToString()) * multiplier2[i];

            rest = sum % 11;
            if (rest < 2)
                rest = 0;
            else
                rest = 11 - rest;

            digit = digit + rest;
            return cpf.EndsWith(digit);
        }

        /// <summary>
        /// Uses the same scheme as ValidateCPF on 14 characters after removing dots, hyphens and
        /// slashes. The first 12 digits, weighted 5 to 2 then 9 to 2, give the first check digit.
        /// Those 12 plus that digit, weighted 6 to 2 then 9 to 2, give the second.
        /// </summary>
        private static bool ValidateCNPJ(string cnpj)
        {
            int[] multiplier1 = new int[12] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplier2 = new int[13] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };

            cnpj = cnpj.Trim();
            cnpj = cnpj.Replace(".", "").Replace("-", "").Replace("/", "");
            if (cnpj.Length != 14)
                return false;

            string tempCnpj = cnpj.Substring(0, 12);
            int sum = 0;

            for (int i = 0; i < 12; i++)
                sum += int.Parse(tempCnpj[i].ToString()) * multiplier1[i];

            int rest = (sum % 11);
            if (rest < 2)
                rest = 0;
            else
                rest = 11 - rest;

            string digit = rest.ToString();
            tempCnpj = tempCnpj + digit;
            sum = 0;
            for (int i = 0; i < 13; i++)
                sum += int.Parse(tempCnpj[i].ToString()) * multiplier2[i];

            rest = (sum % 11);
            if (rest < 2)
                rest = 0;
            else
                rest = 11 - rest;

            digit = digit + rest;
            return cnpj.EndsWith(digit);
        }

        /// <summary>
        /// Passes when either the text or ValidationExpression is empty, and an invalid pattern is
        /// caught and counts as a failure. IsMatch accepts a match anywhere in the text unless the
        /// pattern is anchored. Unlike the other steps, this one sets no message or CSS class.
        /// </summary>
        private bool ValidateRegularExpression()
        {
            var me = (MaskedEdit)FindControl(ControlExtender);
            var textBoxMaskedEdit = (TextBox)me.FindControl(ControlToValidate);
            if (textBoxMaskedEdit.Text.Length != 0 && ValidationExpression.Length != 0)
            {
                try
                {
                    var regEx = new Regex(ValidationExpression);
                    return regEx.IsMatch(textBoxMaskedEdit.Text);
                }
                catch
                {
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Applies only when IsValidEmpty is false. Trimmed text equal to InitialValue counts as
        /// empty and fails with EmptyValueMessage, and Text shows EmptyValueBlurredText when that
        /// is set.
        /// </summary>
        private bool ValidateEmptyData()
        {
            var me = (MaskedEdit)FindControl(ControlExtender);
            var textBoxMaskedEdit = (TextBox)me.FindControl(ControlToValidate);

            if (!IsValidEmpty)
            {
                if (textBoxMaskedEdit.Text.Trim() == InitialValue)
                {
                    ErrorMessage = EmptyValueMessage;
                    Text = string.IsNullOrEmpty(EmptyValueBlurredText) ? ErrorMessage : EmptyValueBlurredText;
                    CssError = me.OnInvalidCssClass;
                    return false;
                }
            }
            return true;
        }
    }
}
