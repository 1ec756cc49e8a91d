/*
 * Stores a font as three public fields that XmlSerializer can write. The Font property turns those
 * fields back into a Font and is excluded from serialization.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace CommonUtils
{
    /// <summary>A font kept in an XML settings file (name, size in points, style).</summary>
    [Serializable()]
    public class FontParam
    {
        public string m_Name;
        public float m_Size;
        public FontStyle m_Style;

        /// <summary>The default dialog font.</summary>
        public FontParam()
            : this(SystemFonts.DefaultFont)
        {
        }

        public FontParam(Font font)
        {
            // The size is kept in points, so rebuilding with GraphicsUnit.Point restores the same
            // size whatever unit the source font used.
            m_Name = font.FontFamily.Name;
            m_Size = font.SizeInPoints;
            m_Style = font.Style;
        }

        [XmlIgnore]
        public Font Font
        {
            // Each read of this property creates a new Font object.
            get { return new Font(m_Name, m_Size, m_Style, GraphicsUnit.Point); }
            set
            {
                m_Name = value.FontFamily.Name;
                m_Size = value.SizeInPoints;
                m_Style = value.Style;
            }
        }
    }
}
