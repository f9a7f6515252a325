/*
 * Stores every value as a string and converts on each read or write with the invariant culture;
 * reads that fail to parse give 0 or black instead of throwing. defaultType picks the typed getter
 * that asObject uses, while the asObject setter goes by the runtime type of the value.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace NormeNia
{
    /// <summary>
    /// 变体：值以字符串保存，按类型读写
    /// </summary>
    public class Variant
    {
        private string value = "";

        /// <summary>
        /// asObject recognises "int", "double" and "color"; anything else reads as the string.
        /// </summary>
        public string defaultType = "";

        public string[] enumData = null;

        public string asString
        {
            get { return value; }
            set { this.value = value == null ? "" : value; }
        }

        public int asInt32
        {
            get
            {
                int result;
                // "12" gives 12; "12.7" fails as an integer, goes through asDouble and truncates
                // to 12; "abc" gives 0.
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
                return (int)asDouble;
            }
            set { this.value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double asDouble
        {
            get
            {
                double result;
                // Float allows a sign, a decimal point and an exponent but no thousands separator:
                // "1e3" gives 1000, "1,000" gives 0.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) return result;
                return 0;
            }
            set { this.value = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary> 颜色，文本为不带#的rrggbb </summary>
        public Color asColor
        {
            get
            {
                int result;
                // "#ff8000" and "ff8000" both give red 255, green 128, blue 0.
                if (int.TryParse(value.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
                    return Color.FromArgb((result >> 16) & 0xff, (result >> 8) & 0xff, result & 0xff);
                return Color.Black;
            }
            // Alpha is dropped and six lowercase digits are kept, e.g. Color.Blue is written as
            // "0000ff".
            set { this.value = (value.ToArgb() & 0xffffff).ToString("x6"); }
        }

        public object asObject
        {
            get
            {
                if (defaultType == "int") return asInt32;
                if (defaultType == "double") return asDouble;
                if (defaultType == "color") return asColor;
                return asString;
            }
            set
            {
                // Color is tested first; types other than int and double, such as float or long,
                // are stored as their invariant string.
                if (value is Color) asColor = (Color)value;
                else if (value is int) asInt32 = (int)value;
                else if (value is double) asDouble = (double)value;
                else asString = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public void assign(Variant value)
        {
            this.value = value.value;
            this.defaultType = value.defaultType;
            // The array is shared with the source, not copied.
            this.enumData = value.enumData;
        }
    }
}
