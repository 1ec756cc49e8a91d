/*
 * Formats a license-feature subtype cell as text, choosing the format from the Type column of the
 * same row. Port and channel types map the numeric subtype through an enumeration to a localized
 * name. SURF_CHANNEL splits the number into four bytes for a localized format string, and any
 * other type gives an empty string.
 */
using Wrapper;
using CommonUtils;
using System.Data;

namespace AdminAPI.Misc.Licenses
{
    public class FastDataGridLicFeatureSubtype : FastDataGridItem
    {
        private int m_TypeColumnPos;
        private DbEnum m_PortTypeEnum, m_ChannelTypeEnum;

        public FastDataGridLicFeatureSubtype(int typeColumnPos, DbAccessor accessor):base()
        {
            // Both enumerations are looked up once here; if a lookup returns null, the matching
            // cases break out and the cell shows "".
            m_TypeColumnPos = typeColumnPos;
            m_PortTypeEnum = accessor.GetEnumByName("PS_PORT_TYPE");
            m_ChannelTypeEnum = accessor.GetEnumByName("SW_CHANNEL_TYPE");
        }

        public override string  Get(DataRow row, bool edit)
        {
            string type = row[m_TypeColumnPos].ToString();
            switch(type)
            {
                case "PS_PORT":
                case "PS_CHANNEL":
                    if(m_PortTypeEnum != null)
                    {
                        // PS_PORT and PS_CHANNEL share the port enumeration, and the cell value
                        // must be a decimal for the cast to succeed.
                        return National.GetText("LIC_FEATURE_PORT_TYPE_" + m_PortTypeEnum.GetName((decimal)row[ColumnPos]));
                    }
                    break;

                case "SW_CHANNEL":
                    if (m_ChannelTypeEnum != null)
                    {
                        return National.GetText("LIC_FEATURE_CHANNEL_TYPE_" + m_ChannelTypeEnum.GetName((decimal)row[ColumnPos]));
                    }
                    break;

                case "SURF_CHANNEL":
                    if (SwPbx.IsSw()) {
                        return "";
                    }
                    // Example: 3232235777 gives 192, 168, 1 and 1, taken from the most significant
                    // byte down to the least significant.
                    uint binaryIP = decimal.ToUInt32((decimal)row[ColumnPos]);
                        
                    return string.Format(National.GetText("LIC_FEATURE_SUBTYPE_SURF_BOARD"), (binaryIP >> 24) & 0xff, (binaryIP >> 16) & 0xff,
                        (binaryIP >> 8) & 0xff, binaryIP & 0xff);

            }
            return "";
        }
    }
}
