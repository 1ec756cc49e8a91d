/*
 * Draws the row-drag cursor in code on first access and keeps it in a static field, so later reads
 * return the same icon.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Wrapper.Properties
{
    /// <summary>
    /// Images of the Wrapper library, drawn in code.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until the drag getter first runs; after that, every read reuses it.
        /// </summary>
        static Icon s_Drag;

        /// <summary>
        /// Cursor image while a grid row is dragged: an arrow over a small row.
        /// </summary>
        internal static Icon drag
        {
            get
            {
                if (s_Drag == null)
                {
                    using (Bitmap bmp = new Bitmap(32, 32))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            g.Clear(Color.Transparent);
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            // Arrow outline with its tip at the bitmap's top-left corner (0,0).
                            Point[] arrow = { new Point(0, 0), new Point(0, 16), new Point(4, 12), new Point(7, 18), new Point(9, 17), new Point(6, 11), new Point(11, 11) };
                            g.FillPolygon(Brushes.White, arrow);
                            g.DrawPolygon(Pens.Black, arrow);
                            // A 20 by 8 row below and to the right of the arrow, starting at
                            // (10,20).
                            g.FillRectangle(Brushes.LightSteelBlue, 10, 20, 20, 8);
                            g.DrawRectangle(Pens.Black, 10, 20, 20, 8);
                        }
                        // GetHicon makes a separate icon handle, so the icon still works after the
                        // bitmap is disposed.
                        s_Drag = Icon.FromHandle(bmp.GetHicon());
                    }
                }
                return s_Drag;
            }
        }
    }
}
