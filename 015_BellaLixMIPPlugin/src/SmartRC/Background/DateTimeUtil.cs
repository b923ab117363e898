/*
 * Converts between DateTime and the fixed "yyyyMMdd HH:mm:ss" text form, with DateTime.Parse for
 * strings containing a dot.
 */
using System;
using System.Linq;
using System.Text;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class DateTimeUtil
    {
        public static DateTime ConvertStringToDateTime(String dateTimeString)
        {
            // Any dot sends the string to DateTime.Parse under the current culture. Otherwise
            // fixed positions are read, and a string shorter than 17 characters throws.
            if (dateTimeString.Contains("."))
            {
                return DateTime.Parse(dateTimeString);
            }
            else
            {
                //20220101 15:07:55
                int year = int.Parse(dateTimeString.Substring(0, 4));
                int month = int.Parse(dateTimeString.Substring(4, 2));
                int day = int.Parse(dateTimeString.Substring(6, 2));

                // Positions 8, 11 and 14 hold the separators and are skipped without checking.
                int hour = int.Parse(dateTimeString.Substring(9, 2));
                int Minute = int.Parse(dateTimeString.Substring(12, 2));
                int Second = int.Parse(dateTimeString.Substring(15, 2));

                DateTime finialDateTime = new DateTime(year, month, day, hour, Minute, Second);

                return finialDateTime;
            }            
        }      

        /// <summary>
        /// Output matches the fixed-position layout read above, so it parses back; milliseconds are
        /// dropped.
        /// </summary>
        public static string ConvertDateTimeToString(DateTime dateTime)
        {
            StringBuilder build = new StringBuilder();
            build.Append(dateTime.Year.ToString("D4"));
            build.Append(dateTime.Month.ToString("D2"));
            build.Append(dateTime.Day.ToString("D2"));
            build.Append(" ");

            build.Append(dateTime.Hour.ToString("D2") + ":");
            build.Append(dateTime.Minute.ToString("D2") + ":");
            build.Append(dateTime.Second.ToString("D2"));

            return build.ToString();
        }
    }
}
