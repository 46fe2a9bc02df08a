using System;

namespace Mellelix.CommonUtilities
{
    public static partial class DateTimeExtensions
    {
        /// <summary>The first day of the date's month, at midnight.</summary>
        public static DateTime FirstOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>The last day of the date's month, at midnight.</summary>
        public static DateTime LastOfMonth(this DateTime date)
        {
            return date.FirstOfMonth().AddMonths(1).AddDays(-1);
        }
    }
}
