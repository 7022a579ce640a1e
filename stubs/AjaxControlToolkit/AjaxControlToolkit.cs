// Stand-in for the server side of the AjaxControlToolkit's masked edit extender and validator,
// which NuGet does not serve here: only the members that PortalCurriculo.Util.CustomControls uses.
// No client scripts: masking while typing is the toolkit's browser side and is not rebuilt.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Server-side masked-input validation: the validator finds the extender by ID to learn its
    /// mask type and culture, and on any failed check records the message as ErrorMessage and shows
    /// the blurred message as Text, falling back to the message when no blurred one is set.
    /// </summary>
    public enum MaskedEditType
    {
        None,
        Date,
        Number,
        Time,
        DateTime
    }

    public class MaskedEditExtender : Control
    {
        public string Mask { get; set; }

        public MaskedEditType MaskType { get; set; }

        public string CultureName { get; set; }

        public string OnInvalidCssClass { get; set; }
    }

    public class MaskedEditValidator : BaseValidator
    {
        public MaskedEditValidator()
        {
            IsValidEmpty = true;
            InitialValue = "";
            ValidationExpression = "";
        }

        public string ControlExtender { get; set; }

        public bool IsValidEmpty { get; set; }

        public string InitialValue { get; set; }

        public string ValidationExpression { get; set; }

        public string EmptyValueMessage { get; set; }

        public string EmptyValueBlurredText { get; set; }

        public string InvalidValueMessage { get; set; }

        public string InvalidValueBlurredMessage { get; set; }

        /// <summary>
        /// Empty value first, then ValidationExpression, then the text parsed by the extender's
        /// MaskType in its CultureName.
        /// </summary>
        protected override bool EvaluateIsValid()
        {
            var extender = (MaskedEditExtender)FindControl(ControlExtender);
            var text = GetControlValidationValue(ControlToValidate);
            if (!IsValidEmpty && text.Trim() == InitialValue)
                return Fail(EmptyValueMessage, EmptyValueBlurredText);
            if (text.Length == 0)
                return true;
            if (ValidationExpression.Length != 0 && !Regex.IsMatch(text, ValidationExpression))
                return Fail(InvalidValueMessage, InvalidValueBlurredMessage);

            var culture = string.IsNullOrEmpty(extender.CultureName) ? CultureInfo.CurrentCulture : new CultureInfo(extender.CultureName);
            decimal number;
            DateTime date;
            switch (extender.MaskType)
            {
                case MaskedEditType.Number:
                    return decimal.TryParse(text, NumberStyles.Number, culture, out number) || Fail(InvalidValueMessage, InvalidValueBlurredMessage);
                case MaskedEditType.Date:
                case MaskedEditType.Time:
                case MaskedEditType.DateTime:
                    return DateTime.TryParse(text, culture, DateTimeStyles.None, out date) || Fail(InvalidValueMessage, InvalidValueBlurredMessage);
                default:
                    return true;
            }
        }

        private bool Fail(string message, string blurredMessage)
        {
            ErrorMessage = message;
            Text = string.IsNullOrEmpty(blurredMessage) ? message : blurredMessage;
            return false;
        }
    }
}
