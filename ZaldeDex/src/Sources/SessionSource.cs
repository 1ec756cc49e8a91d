/*
 * Describes one source by type, id, name and generator tag, and derives its hash from the type and
 * id alone, so a source can be keyed by those two values.
 */
namespace ZaldeDex.Sources
{
    public class SessionSource
    {
        private SourceType m_srcType;
        private string m_name;
        private int m_id;

        private FileList.GenTag m_genType = FileList.GenTag.NONE;
        public FileList.GenTag GenType
        {
            get { return m_genType; }
            internal set { m_genType = value; }
        }

        public SourceType SrcType
        {
            get { return m_srcType; }
            set { m_srcType = value; }
        }

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public SessionSource(SourceType sourceType, int id)
        {
            m_srcType = sourceType;
            m_id = id;
        }


        /// <summary>
        /// Packs the type into the bits above the low 16 and ORs in the id: a type with value 2 and
        /// id 5 gives (2 &lt;&lt; 16) | 5 = 131077, so ids are expected to fit in 16 bits.
        /// </summary>
        public static int GetHashCode(SourceType sourceType, int id)
        {
            return ((int)sourceType << 16) | id;
        }

        public override int GetHashCode()
        {
            return GetHashCode(m_srcType, m_id); 
        }
    }
}
