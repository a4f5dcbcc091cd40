/*
 * Turns a byte count into display text by dividing it by the largest power of 1024 it reaches and
 * adding a unit suffix taken from the list bof() returns; the out overload splits that text, and
 * FormatByteCount2 chooses among four number formats.
 */
using System;
using System.Linq;

namespace belmelio.utils.Converters
{
    public static class ViewConverters
    {
        public static string FormatBytesToViewString(long bytes)
        {
            var unit = 1024;
            if (bytes < unit) { return bytes + V.ci.bol(); }
            // The exponent is the floor of log base 1024, so 1536 bytes gives 1, the suffix at
            // index 0 and a value of 1.5.
            var exp = (int)(Math.Log(bytes) / Math.Log(unit));
            var suffix = V.ci.bof().ElementAt(exp - 1);
            return string.Format(V.ci.bom(), bytes / Math.Pow(unit, exp), suffix);
        }

        /// <summary>
        /// The size and its unit apart: "1.5" and "MB".
        /// </summary>
        public static void FormatBytesToViewString(long bytes, out string size, out string postfix)
        {
            var text = FormatBytesToViewString(bytes);
            // The formatted text must contain a space; without one LastIndexOf gives -1 and
            // Substring throws.
            var space = text.LastIndexOf(' ');
            size = text.Substring(0, space);
            postfix = text.Substring(space + 1);
        }

        public static string FormatByteCount2(long bytes)
        {
            var unit = 1024;
            if (bytes < unit) { return bytes + ""; }
            var exp = (int)(Math.Log(bytes) / Math.Log(unit));
            var suffix = V.ci.bof().ElementAt(exp - 1);
            var downloaded = bytes / Math.Pow(unit, exp);
            var pre = "";
            // The format depends on whether the scaled value is below 100 and whether it is whole:
            // 1536 gives 1.5 and bog(), while 102400 gives exactly 100 and boj().
            if (downloaded < 100)
            {
                pre = (downloaded % 1 == 0) ? string.Format(V.ci.boh(), downloaded)
                    : string.Format(V.ci.bog(), downloaded);
            }
            else
            {
                pre = (downloaded % 1 == 0) ? string.Format(V.ci.boj(), downloaded)
                    : string.Format(V.ci.boi(), downloaded);
            }
            return pre + string.Format(V.ci.bok(), suffix);
        }
    }
}
