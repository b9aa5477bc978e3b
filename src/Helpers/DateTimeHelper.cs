/*
 * Parses timestamps leniently and turns them into short Portuguese display labels: the time alone
 * for today, "Ontem" plus the time for yesterday, the weekday name for two to four days back, and
 * the full date otherwise.
 */
using System;
using System.Globalization;

namespace Dortanex.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Supplies Brazilian Portuguese weekday names for the two-to-four-day case.
        /// </summary>
        private static CultureInfo cultureInfo = new CultureInfo("pt-BR");
        public static DateTimeOffset StringToDateTime(string dt)
        {
            // Blank or unparsable input falls back to the current moment instead of throwing, so
            // callers always get a value.
            if (string.IsNullOrWhiteSpace(dt))
                return DateTimeOffset.Now;

            try
            {
                return DateTimeOffset.Parse(dt);
            }
            catch
            {
                return DateTimeOffset.Now;
            }
        }

        public static string FormataHorario(DateTimeOffset dateTime)
        {
            // A default DateTimeOffset has zero ticks and is shown as an empty label.
            if (dateTime.Ticks == 0)
            {
                return string.Empty;
            }

            var time = dateTime.ToLocalTime().ToString("HH:mm");

            var now = DateTime.Now;

            // Counts calendar days, not elapsed hours: a timestamp at 23:50 yesterday, read at
            // 00:10 today, gives 1.
            var diff = (now.Date - dateTime.ToLocalTime().Date).Days;

            switch (diff)
            {
                case 0:
                    // HOJE
                    return time;
                case 1:
                    // ONTEM
                    return $"Ontem {time}";
                case 2:
                case 3:
                case 4:
                    // DIAS DA SEMANA
                    return string.Format("{0} {1}", dateTime.ToLocalTime().ToString("dddd", cultureInfo), time);
                // Negative differences, for timestamps after today, also land here.
                default:
                    // DATAS
                    return string.Format("{0} {1}", dateTime.ToLocalTime().ToString(@"dd/MM/yyyy"), time);
            }
        }
    }

}
