/*
 * Drawing and numeric helpers: a fixed palette for active and inactive states, a rounded-rectangle
 * path builder, percentage darkening and lightening of colours, power-of-base rounding, and
 * DateTime min and max.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZaldeDex.Common
{
    internal class SchedulerHelpers
    {
        public static readonly Color controlBackColor = Color.FromArgb(0, 157, 220);
        public static readonly Color controlBorderColor = Color.FromArgb(0, 157, 220);
        public static readonly Color controlDarkBackColor = Color.FromArgb(0, 157, 220);
        public static readonly Color inactiveControlBackColor = Color.Silver;
        public static readonly Color inactiveControlBorderColor = Color.DarkGray;
        public static readonly Color inactiveControlDarkBackColor = Color.Gray;

        public static GraphicsPath RoundRectangle(Rectangle r, int radius, Corners corners)
        {
            // Shrinks the rectangle by one pixel so its right and bottom edges fall on the last
            // pixel inside r. The radius is then clamped because it is used as the arc's bounding
            // square; for example, a 10x10 rect with radius 20 becomes 9x9 with radius 9.
            r.Width -= 1;
            r.Height -= 1;
            if (radius > r.Width)
                radius = r.Width;
            if (radius > r.Height)
                radius = r.Height;

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            // A zero or negative size yields an empty path.
            if (r.Width <= 0 || r.Height <= 0)
            {
                path.CloseFigure();
                return path;
            }

            if (radius <= 0)
            {
                path.AddRectangle(r);
                return path;
            }
            else
                if ((corners & Corners.TopLeft) == Corners.TopLeft)
                    path.AddArc(r.Left, r.Top, radius, radius, 180, 90);
                else
                    path.AddLine(r.Left, r.Top, r.Left, r.Top);

            if ((corners & Corners.TopRight) == Corners.TopRight)
                path.AddArc(r.Right - radius, r.Top, radius, radius, 270, 90);
            else
                path.AddLine(r.Right, r.Top, r.Right, r.Top);

            if ((corners & Corners.BottomRight) == Corners.BottomRight)
                path.AddArc(r.Right - radius, r.Bottom - radius, radius, radius, 0, 90);
            else
                path.AddLine(r.Right, r.Bottom, r.Right, r.Bottom);

            if ((corners & Corners.BottomLeft) == Corners.BottomLeft)
                path.AddArc(r.Left, r.Bottom - radius, radius, radius, 90, 90);
            else
                path.AddLine(r.Left, r.Bottom, r.Left, r.Bottom);

            path.CloseFigure();
            return path;
        }

        public static Color DarkenColor(Color colorIn, int percent)
        {
            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");
            byte A = colorIn.A;
            // Each channel loses percent of its own value, truncated. For example, R=200 at 25%
            // becomes 200-50=150; 100% gives black with alpha kept.
            int R = colorIn.R - (int)((colorIn.R / 100f) * (float)percent);
            int G = colorIn.G - (int)((colorIn.G / 100f) * (float)percent);
            int B = colorIn.B - (int)((colorIn.B / 100f) * (float)percent);
            return Color.FromArgb(A, R, G, B);
        }
        public static Color LightenColor(Color colorIn, int percent)
        {
            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");
            const int nMax = 255;
            byte A = colorIn.A;
            // Each channel moves percent of the way toward 255. For example, R=55 at 50% becomes
            // 55+(int)(2.0*50)=155.
            int R = colorIn.R + (int)(((float)(nMax - colorIn.R) / 100f) * (float)percent);
            int G = colorIn.G + (int)(((float)(nMax - colorIn.G) / 100f) * (float)percent);
            int B = colorIn.B + (int)(((float)(nMax - colorIn.B) / 100f) * (float)percent);
            return Color.FromArgb(A, R, G, B);
        }


        public static int GetDigitRound(decimal number, int baseNumber)
        {
                // The logarithm is rounded to one decimal and then truncated by the cast, so it
                // rounds up only when within 0.05 of the next integer. For example, 500 gives
                // log10 2.699, rounded to 2.7, result 2; 999 gives 2.9996, rounded to 3.0, result
                // 3.
                return (int)Math.Round(Math.Log((double)number, (double)baseNumber), 1);
        }

        public static int GetDigitRound(decimal number)
        {
                return (int)Math.Round(Math.Log10((double)number), 1);
       }

        public static double GetNaturalRound(decimal number, int baseNumber)
        {
            // Raises the base to that exponent; for example, 500 with base 10 gives 10^2 = 100.
            return Math.Pow(baseNumber, GetDigitRound(number, baseNumber));
        }

        public static double GetNaturalRound(decimal number)
        {
            return Math.Pow(10, GetDigitRound(number));
        }

        public static DateTime Max(DateTime dt1, DateTime dt2)
        {
            // When the two values are equal, both Max and Min return dt2.
            return dt1 > dt2 ? dt1 : dt2;
        }

        public static DateTime Min(DateTime dt1, DateTime dt2)
        {
            return dt1 < dt2 ? dt1 : dt2;
        }

    }
}
