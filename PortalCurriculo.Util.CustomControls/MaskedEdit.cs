/*
 * Extends the toolkit's masked edit extender with its own Type list, from which it derives a
 * default Mask, the toolkit's MaskType and the culture name. MaskEditValidator reads Type and
 * Culture from this control to choose and run its checks.
 */
using System;
using AjaxControlToolkit;
using System.Web.UI;

namespace PortalCurriculo.Util.CustomControls {
    public class MaskedEdit : MaskedEditExtender {
        public enum MaskedEditType {
            None = 0,
            Date = 1,
            Number = 2,
            Time = 3,
            DateTime = 4,
            SimplePhone = 5,
            FullPhone = 6,
            PhoneDDD = 7,
            CPF = 8,
            CNPJ = 9,
            Birthday = 10,
            RG = 11,
            CEP = 12
        }

        private MaskedEditType _maskType;

        public MaskedEditType Type {
            get { return _maskType; }
            set { _maskType = value; }
        }

        private System.Globalization.CultureInfo _culture;

        public System.Globalization.CultureInfo Culture {
            get { return _culture; }
            set { _culture = value; }
        }

        /// <summary>
        /// These private members shadow the base MaskType and CultureName within this class, which
        /// is why FillBaseMask assigns those values through base.
        /// </summary>
        private AjaxControlToolkit.MaskedEditType _toolkitMask;

        [Obsolete]
        private AjaxControlToolkit.MaskedEditType MaskType { get { return _toolkitMask; } set { _toolkitMask = value; } }

        private string _cultureName;

        [Obsolete]
        private string CultureName { get { return _cultureName; } set { _cultureName = value; } }

        /// <summary>
        /// FillMask runs before FillBaseMask, and both run before base.OnLoad, so the mask, mask
        /// type and culture name are set before the toolkit's own load handling runs.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            FillMask();
            FillBaseMask();
            base.OnLoad(e);
        }

        /// <summary>
        /// Only Date, Birthday, DateTime, Time and Number map to a toolkit mask type; the phone,
        /// CPF, CNPJ, RG, CEP and None types stay as toolkit None. A null Culture makes
        /// Culture.Name throw, which is caught and leaves CultureName null.
        /// </summary>
        private void FillBaseMask() {
            base.MaskType = AjaxControlToolkit.MaskedEditType.None;
            switch (Type) {
                case MaskedEditType.Date:
                case MaskedEditType.Birthday:
                    base.MaskType = AjaxControlToolkit.MaskedEditType.Date;
                    break;
                case MaskedEditType.DateTime:
                    base.MaskType = AjaxControlToolkit.MaskedEditType.DateTime;
                    break;
                case MaskedEditType.Time:
                    base.MaskType = AjaxControlToolkit.MaskedEditType.Time;
                    break;
                case MaskedEditType.Number:
                    base.MaskType = AjaxControlToolkit.MaskedEditType.Number;
                    break;
            }
            try {
                base.CultureName = Culture.Name;
            } catch (Exception) {
                base.CultureName = null;
            }
        }

        private void FillMask() {
            // A Mask set on the control is kept. Otherwise Type picks a default, and None leaves
            // Mask empty.
            if (!string.IsNullOrEmpty(Mask))
                return;
            switch (Type) {
                case MaskedEditType.CPF:
                    Mask = "999999999-99";
                    break;
                case MaskedEditType.CNPJ:
                    Mask = "99.999.999/9999-99";
                    break;
                case MaskedEditType.CEP:
                    Mask = "99999-999";
                    break;
                case MaskedEditType.Date:
                case MaskedEditType.Birthday:
                    Mask = "99/99/9999";
                    break;
                case MaskedEditType.FullPhone:
                    Mask = "99 (99) 9999-9999";
                    break;
                case MaskedEditType.PhoneDDD:
                    Mask = "(99) 9999-9999";
                    break;
                case MaskedEditType.SimplePhone:
                    Mask = "9999-9999";
                    break;
                case MaskedEditType.DateTime:
                    Mask = "99/99/9999 99:99";
                    break;
                case MaskedEditType.Time:
                    Mask = "99:99";
                    break;
                case MaskedEditType.Number:
                    Mask = "9,99";
                    break;
                case MaskedEditType.RG:
                    Mask = "99.999.999-?";
                    break;
            }
        }
    }
}
