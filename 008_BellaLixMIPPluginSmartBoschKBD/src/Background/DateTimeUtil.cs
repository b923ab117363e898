/*
 * Converts timestamps between DateTime and the fixed text layout "yyyyMMdd HH:mm:ss". Strings
 * containing a dot are handed to DateTime.Parse instead.
 */
using System;
using System.Linq;
using System.Text;

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    public class DateTimeUtil
    {
        public static DateTime ConvertStringToDateTime(String dateTimeString)
        {
            // Support for XPath date format 
            if (dateTimeString.Contains("."))
            {
                // Any string with a '.' anywhere takes this path, so it is parsed with the current
                // culture's rules.
                return DateTime.Parse(dateTimeString);
            }
            else
            {
                // The fixed offsets read year 0-3, month 4-5, day 6-7, hour 9-10, minute 12-13 and
                // second 15-16. Characters 8, 11 and 14 are skipped whatever they contain. Input
                // shorter than 17 characters throws.
                int year = int.Parse(dateTimeString.Substring(0, 4));
                int month = int.Parse(dateTimeString.Substring(4, 2));
                int day = int.Parse(dateTimeString.Substring(6, 2));
                int hour = int.Parse(dateTimeString.Substring(9, 2));
                int minute = int.Parse(dateTimeString.Substring(12, 2));
                int second = int.Parse(dateTimeString.Substring(15, 2));

                DateTime dateTime = new DateTime(year, month, day, hour, minute, second);
                String test = ConvertDateTimeToString(dateTime);
                return dateTime;
            }
        }

        /// <summary>
        /// Writes the same layout that the fixed-offset branch above reads back, zero-padded, for
        /// example hour 8 becomes "08".
        /// </summary>
        public static String ConvertDateTimeToString(DateTime dateTime)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(dateTime.Year.ToString("D4"));
            sb.Append(dateTime.Month.ToString("D2"));
            sb.Append(dateTime.Day.ToString("D2"));
            sb.Append(" ");
            sb.Append(dateTime.Hour.ToString("D2") + ":");
            sb.Append(dateTime.Minute.ToString("D2") + ":");
            sb.Append(dateTime.Second.ToString("D2"));
            return sb.ToString();
        }
    }
}
