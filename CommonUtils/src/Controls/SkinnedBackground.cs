/*
 * Renders a source image into a bitmap the size of a target control's client area and sets it as
 * that control's BackgroundImage with ImageLayout.None. Every property setter and every size
 * change of the control call Refresh, which rebuilds the bitmap through Draw. Draw picks the
 * interpolation for the fill type and hands the nine-part work to DrawSlices, which clamps the
 * margins, computes the source and destination grid lines and draws each cell by stretching or
 * tiling. The component keeps the last bitmap it made and disposes the previous one after
 * replacing it, and again on Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Paints SourceImage as the background of DoomedControl, resized to the control. The image is
    /// cut in nine parts by the Left, Top, Right and Bottom margins: the corners keep their size,
    /// the edges and the middle are resized (FillType.Stretch, StretchInterpolative) or repeated
    /// (FillType.Stripes, with the margins given by Stripes: X left, Y top, Width right, Height
    /// bottom). StretchImage resizes the whole image; TopLine draws only the top band of the image
    /// and fills the rest with the colour of the image's middle.
    /// </summary>
    public class SkinnedBackground : Component
    {
        public enum FillType
        {
            Stretch,
            StretchInterpolative,
            StretchImage,
            Stripes,
            TopLine
        }

        private Image m_SourceImage;
        /// <summary>
        /// SizeChanged of this control is subscribed while it is set.
        /// </summary>
        private Control m_DoomedControl;
        private FillType m_FillLayout = FillType.Stretch;
        private int m_Left;
        private int m_Top;
        private int m_Right;
        private int m_Bottom;
        /// <summary>
        /// Margins used only by FillType.Stripes: X left, Y top, Width right, Height bottom.
        /// </summary>
        private Rectangle m_Stripes;
        /// <summary>
        /// Bitmap last set as the control's BackgroundImage, disposed by this component.
        /// </summary>
        private Bitmap m_Background;

        public SkinnedBackground()
        {
        }

        public SkinnedBackground(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        [DefaultValue(null)]
        public Image SourceImage
        {
            get { return m_SourceImage; }
            set { m_SourceImage = value; Refresh(); }
        }

        /// <summary>Control whose background is painted.</summary>
        [DefaultValue(null)]
        public Control DoomedControl
        {
            get { return m_DoomedControl; }
            set
            {
                if (m_DoomedControl != null)
                    m_DoomedControl.SizeChanged -= new EventHandler(DoomedControl_SizeChanged);
                m_DoomedControl = value;
                if (m_DoomedControl != null)
                    m_DoomedControl.SizeChanged += new EventHandler(DoomedControl_SizeChanged);
                Refresh();
            }
        }

        public FillType FillLayout
        {
            get { return m_FillLayout; }
            set { m_FillLayout = value; Refresh(); }
        }

        public int Left
        {
            get { return m_Left; }
            set { m_Left = value; Refresh(); }
        }

        public int Top
        {
            get { return m_Top; }
            set { m_Top = value; Refresh(); }
        }

        public int Right
        {
            get { return m_Right; }
            set { m_Right = value; Refresh(); }
        }

        public int Bottom
        {
            get { return m_Bottom; }
            set { m_Bottom = value; Refresh(); }
        }

        public Rectangle Stripes
        {
            get { return m_Stripes; }
            set { m_Stripes = value; Refresh(); }
        }

        private void DoomedControl_SizeChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Nothing happens until both an image and a control are set, and a zero-sized client
            // area is skipped because a Bitmap cannot have zero width or height.
            if (m_DoomedControl == null || m_SourceImage == null)
                return;
            Size size = m_DoomedControl.ClientSize;
            if (size.Width <= 0 || size.Height <= 0)
                return;
            Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bitmap))
                Draw(g, new Rectangle(Point.Empty, size));
            // The new bitmap is assigned to the control before the old one is disposed.
            Bitmap old = m_Background;
            m_Background = bitmap;
            m_DoomedControl.BackgroundImageLayout = ImageLayout.None;
            m_DoomedControl.BackgroundImage = bitmap;
            if (old != null)
                old.Dispose();
        }

        private void Draw(Graphics g, Rectangle dest)
        {
            Rectangle src = new Rectangle(Point.Empty, m_SourceImage.Size);
            g.PixelOffsetMode = PixelOffsetMode.Half;
            switch (m_FillLayout)
            {
                case FillType.StretchImage:
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(m_SourceImage, dest, src, GraphicsUnit.Pixel);
                    break;
                case FillType.Stripes:
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    DrawSlices(g, src, dest, m_Stripes.X, m_Stripes.Y, m_Stripes.Width, m_Stripes.Height, true);
                    break;
                case FillType.TopLine:
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    // The image is copied to a Bitmap to read a pixel, and the centre pixel fills
                    // the whole area first. Example: a 40x30 image samples pixel (20, 15).
                    using (Bitmap bmp = new Bitmap(m_SourceImage))
                    using (SolidBrush brush = new SolidBrush(bmp.GetPixel(bmp.Width / 2, bmp.Height / 2)))
                        g.FillRectangle(brush, dest);
                    // Then only the top Top rows of the image are sliced across the top of the
                    // control, with Left and Right as side margins and no top or bottom margin.
                    DrawSlices(g, new Rectangle(0, 0, src.Width, Math.Min(m_Top, src.Height)),
                        new Rectangle(dest.X, dest.Y, dest.Width, Math.Min(m_Top, dest.Height)), m_Left, 0, m_Right, 0, false);
                    break;
                case FillType.StretchInterpolative:
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    DrawSlices(g, src, dest, m_Left, m_Top, m_Right, m_Bottom, false);
                    break;
                default:
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    DrawSlices(g, src, dest, m_Left, m_Top, m_Right, m_Bottom, false);
                    break;
            }
        }

        private void DrawSlices(Graphics g, Rectangle src, Rectangle dest, int left, int top, int right, int bottom, bool tile)
        {
            // Margins are clamped so that left + right never exceed the source width and top +
            // bottom never exceed its height. Example: width 20 with left 15 and right 10 keeps
            // right at 5.
            left = Math.Max(0, Math.Min(left, src.Width));
            right = Math.Max(0, Math.Min(right, src.Width - left));
            top = Math.Max(0, Math.Min(top, src.Height));
            bottom = Math.Max(0, Math.Min(bottom, src.Height - top));
            int[] sx = { src.X, src.X + left, src.Right - right, src.Right };
            int[] sy = { src.Y, src.Y + top, src.Bottom - bottom, src.Bottom };
            // Corner cells keep their source size; when the control is narrower than left + right,
            // the right column starts no earlier than dest.X + left, and cells left with no size
            // are skipped below.
            int[] dx = { dest.X, dest.X + left, Math.Max(dest.X + left, dest.Right - right), dest.Right };
            int[] dy = { dest.Y, dest.Y + top, Math.Max(dest.Y + top, dest.Bottom - bottom), dest.Bottom };
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    // Example: a 30-pixel-wide source with left 10 and right 10 on a 100-pixel
                    // destination gives source columns 0, 10, 20, 30 and destination columns 0,
                    // 10, 90, 100, so the middle column grows from 10 to 80 pixels.
                    Rectangle s = Rectangle.FromLTRB(sx[col], sy[row], sx[col + 1], sy[row + 1]);
                    Rectangle d = Rectangle.FromLTRB(dx[col], dy[row], dx[col + 1], dy[row + 1]);
                    if (s.Width <= 0 || s.Height <= 0 || d.Width <= 0 || d.Height <= 0)
                        continue;
                    // Tiling only where the sizes differ; cells of equal size, such as the
                    // corners, are drawn once.
                    if (tile && (s.Size != d.Size))
                        DrawTiled(g, s, d);
                    else
                        DrawPart(g, d, s);
                }
            }
        }

        /// <summary>Draws a part of the image; flipped tiling keeps the edges from blending with the background.</summary>
        private void DrawPart(Graphics g, Rectangle dest, Rectangle src)
        {
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(m_SourceImage, dest, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        private void DrawTiled(Graphics g, Rectangle s, Rectangle d)
        {
            // The clip cuts the last row and column of tiles at the cell edge, and the previous
            // clip is restored afterwards. Example: a 10-pixel tile in a 25-pixel cell is drawn at
            // 0, 10 and 20, the last one cut to 5 pixels.
            Region clip = g.Clip;
            g.SetClip(d);
            for (int y = d.Y; y < d.Bottom; y += s.Height)
            {
                for (int x = d.X; x < d.Right; x += s.Width)
                    DrawPart(g, new Rectangle(x, y, s.Width, s.Height), s);
            }
            g.Clip = clip;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Setting the property removes the SizeChanged handler, and with no control
                // Refresh does nothing.
                DoomedControl = null;
                if (m_Background != null)
                    m_Background.Dispose();
                m_Background = null;
            }
            base.Dispose(disposing);
        }
    }
}
