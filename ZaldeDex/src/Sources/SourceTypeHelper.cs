/*
 * Converts between SourceType values and the strings used for them in the database, in both
 * directions. The two switches do not mirror each other, so a value written out is not always read
 * back as the same type.
 */
namespace ZaldeDex.Sources
{
    public class SourceTypeHelper
    {
        #region Static methods

        public static SourceType DbEnum2SourceType(string dbEnum)
        {
            switch (dbEnum)
            {
                case "PLAY_LIST":
                    return SourceType.MP3PlayList;
                case "HW":
                    return SourceType.HWInput;
                case "VIRTUAL_INPUT":
                    return SourceType.VirtualInput;
                case "PORT":
                    return SourceType.Port;
                case "RADIO":
                    return SourceType.Radio;
                case "USER":
                    return SourceType.User;
                case "GEN_VIEW":
                    return SourceType.GenView;
                case "COMMON_SRC":
                    return SourceType.Common;
                case "BRIDGE":
                    return SourceType.Bridge;
            }

            // Any string not listed, including null, yields None.
            return SourceType.None;
        }

        public static string SourceType2DbEnum(SourceType srcType)
        {
            // The switch matches whole values, so a flag combination is mapped only where it is
            // listed, as MP3PlayList with Local is; any other combination falls through to NONE.
            switch (srcType)
            {
                case SourceType.MP3PlayList:
                case SourceType.MP3PlayList | SourceType.Local:
                    return "PLAY_LIST";
                case SourceType.HWInput:
                    return "HW";
                case SourceType.VirtualInput:
                    return "VIRTUAL_INPUT";
                case SourceType.User:
                    return "USER";
                case SourceType.Port:
                    return "PORT";
                case SourceType.Radio:
                    return "RADIO";
                case SourceType.GenView:
                    return "GEN_VIEW";
                case SourceType.Common:
                    return "COMMON_SRC";
                // Three types share MIKE, and Bridge is written as SPEAKER; DbEnum2SourceType
                // reads neither string, so these come back as None.
                case SourceType.NetMike:
                case SourceType.NetStreamer:
                case SourceType.SipMike:
                    return "MIKE";
                case SourceType.Bridge:
                    return "SPEAKER";
            }

            return "NONE";
        }
        #endregion
    }
}
