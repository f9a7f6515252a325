/*
 * Converts between RGB and HSI by rotating the RGB cube so that the gray diagonal becomes the z
 * axis. Hue is the angle around that axis, saturation is the distance from it, and intensity is
 * the position along it. Each is scaled to about one unit. hsi2Rgb undoes the scaling and the
 * rotation, then clamps the result.
 */
using System;

namespace PelneRen
{
    public class BraverixColor
    {
        /// <summary>
        /// 将RGB色彩值转换为HSI颜色模型值。
        /// </summary>
        /// <param name="rgb">要转换的RGB色彩值。</param>
        /// <returns>返回转换后的HSI色彩值对象。</returns>
        public static HSI rgb2Hsi(System.Drawing.Color rgb)
        {
            double red, green, blue;
            double x, y, z;
            double hue, saturation, intensity;

            red = (double)rgb.R;
            green = (double)rgb.G;
            blue = (double)rgb.B;

            // Pure red (255,0,0) gives x≈208.2, y=0 and z≈147.2, which yields hue 0, saturation 1
            // and intensity 1/3.
            x = red * Math.Sqrt(2.0 / 3.0) - (green + blue) / Math.Sqrt(6.0);
            y = (green - blue) * Math.Sqrt(2.0) / 2.0;
            z = (red + green + blue) / Math.Sqrt(3.0);

            // Atan2 returns values from -π to π, so hue ranges from -0.5 to 0.5. Pure blue gives
            // -1/3, and any gray gives atan2(0,0)=0.
            hue = Math.Atan2(y, x);
            saturation = Math.Sqrt(x * x + y * y);
            intensity = z;

            hue = hue / (2.0 * Math.PI);
            // 255·√(2/3) is the saturation of a pure primary, so primaries map to 1.
            saturation = saturation / (255.0 * Math.Sqrt(2.0 / 3.0));
            // √195075 = 255·√3, the z of white, so white maps to intensity 1.
            intensity = intensity / Math.Sqrt(195075.0);

            return new HSI(hue, saturation, intensity);
        }

        /// <summary>
        /// 将HSI色彩值转换为RGB颜色模型值。
        /// </summary>
        /// <param name="hsi">要转换的HSI色彩值。</param>
        /// <returns>返回转换后的RGB色彩值对象。</returns>
        public static System.Drawing.Color hsi2Rgb(HSI hsi)
        {
            double h, w, r, red, green, blue;

            double hue = hsi.Hue;
            double saturation = hsi.Saturation;
            double intensity = hsi.Intensity;

            hue = hue * 2 * Math.PI;
            saturation = saturation * 255 * Math.Sqrt(2.0 / 3.0);
            intensity = intensity * Math.Sqrt(195075);

            h = saturation * Math.Cos(hue);
            w = saturation * Math.Sin(hue);
            r = intensity;

            red = h * Math.Sqrt(2.0 / 3.0) + r / Math.Sqrt(3.0);
            green = (-h) / Math.Sqrt(6.0) + w / Math.Sqrt(2.0) + r / Math.Sqrt(3.0);
            blue = (-h) / Math.Sqrt(6.0) - w / Math.Sqrt(2.0) + r / Math.Sqrt(3.0);

            // Some HSI inputs fall outside the RGB cube, so each channel is clamped to 0–255
            // before Convert.ToByte rounds it.
            red = Math.Max(0, Math.Min(255, red));
            green = Math.Max(0, Math.Min(255, green));
            blue = Math.Max(0, Math.Min(255, blue));

            return System.Drawing.Color.FromArgb(255, Convert.ToByte(red), Convert.ToByte(green), Convert.ToByte(blue));
        }

        /// <summary>
        /// 表示一个HSI色彩值。
        /// </summary>
        public class HSI
        {
            public double Hue = 0.0;
            public double Saturation = 0.0;
            public double Intensity = 0.0;

            public HSI()
            {
            }

            public HSI(double hue, double saturation, double intensity)
            {
                this.Hue = hue;
                this.Saturation = saturation;
                this.Intensity = intensity;
            }
        }
    }
}
