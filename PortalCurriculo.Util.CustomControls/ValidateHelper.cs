/*
 * Checks that text parses as a date in a given culture, and for birthdays also that the date lies
 * in the past but no more than 100 years back.
 */
using System;
using System.Globalization;

namespace PortalCurriculo.Util.CustomControls {
    public static class ValidateHelper {
        public static bool ValidateBirthday(string date, CultureInfo culture) {
            if (!ValidateDate(date, culture))
                return false;

            DateTime dateTime;
            DateTime.TryParse(date, culture, DateTimeStyles.None, out dateTime);

            if (dateTime >= DateTime.Today)
                return false;

            // A date exactly 100 years before today still passes, because this comparison is
            // strict.
            if (dateTime.AddYears(100) < DateTime.Today)
                return false;

            return true;
        }

        public static bool ValidateDate(string date, CultureInfo culture) {
            DateTime result;
            return DateTime.TryParse(date, culture, DateTimeStyles.None, out result);
        }
    }
}
