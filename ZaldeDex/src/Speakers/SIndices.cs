/*
 * Shared static column positions for several speaker-related tables, each one a public mutable
 * field visible to all code in the process. Every field starts at -1, which is never a valid
 * column position, so a read before assignment cannot be mistaken for column 0.
 */
namespace ZaldeDex.Speakers
{
    public static class SIndices
    {
        public static int SpeakerId = -1;
        public static int pName = -1;
    }
    /// <summary>
    /// SpeakerId appears in several of these classes; each is a separate field for its own table
    /// and is set independently.
    /// </summary>
    public static class SIIndices {
        public static int SpeakerId = -1;
        public static int State = -1;
        public static int SessionId = -1;
        public static int ResSpkState = -1;
        public static int PowerSupply = -1;
        public static int ImpedLeft = -1;
        public static int ImpedRight = -1;
        public static int MaxAvailGain = -1;
        public static int pResSpkState = -1;
    }
    public static class DSIndices
    {
        public static int UniKey_Mac = -1;
        public static int UniKey_Serial = -1;
        public static int SpeakerId = -1;
        public static int ChanId = -1;
        public static int ConnId = -1;
    }
    public static class SGIndices
    {
        public static int ParentGroupId = -1;
        public static int pName = -1;
        public static int GroupId = -1;
    }
    public static class SRIndices
    {
        public static int RecId = -1;
        public static int GroupId = -1;
        public static int Id = -1;
        public static int Type = -1;
    }
}
