using System;
using System.Collections.Generic;

namespace Wrapper
{
    /// <summary>
    /// The stored layout of all views (Views.xml): one DbSerializableConfig per view path.
    /// </summary>
    [Serializable]
    public class SerializablePref
    {
        public List<DbSerializableConfig> m_Configs;

        public SerializablePref()
        {
            m_Configs = new List<DbSerializableConfig>();
        }
    }
}
