/*
 * Captures the current time once, formatted with the invariant culture so the separators, and
 * therefore the substring offsets, stay fixed, and hands out its parts as folder names.
 */
using System;

namespace DesktopClear
{
    internal class Today
    {

        //2022/08/31 08:19:00
        string now = "";
        internal Today()
        {
            this.now = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
        internal string Month()
        {
            return this.now.Substring(5, 2);
        }
        internal string Year()
        {
            return this.now.Substring(0, 4);
        }
        internal string String()
        {
            return this.now;
        }

        internal string DayTime(bool isDay)
        {
            if (isDay)
            {
                return this.now.Substring(8, 2);
            }
            else
            {
                // Day, hour, minute and second as eight digits; e.g. the 5th at 14:30:07 gives
                // "05143007".
                return this.now.Substring(8, 2) +
                    this.now.Substring(11, 2) +
                    this.now.Substring(14, 2) +
                    this.now.Substring(17, 2);
            }

        }
    }

}
