/*
 * Maps each session source type to the factory that turns a data row into the matching
 * IAudioSource. One instance, created on the first read of Instance, builds the lookup table once
 * in its private constructor. A caller asks GetFactory for a type and then calls CreateSource on
 * the result with the row.
 */
using ZaldeDex.Constants;
using System.Collections.Generic;

namespace ZaldeDex.AudioSources
{
    public class AudioSourceFactoryManager
    {
        #region SINGLETON

        private static AudioSourceFactoryManager s_instance;

        public static AudioSourceFactoryManager Instance
        {
            get
            {
                // The first read creates the instance together with its table, and every later
                // read returns that same object.
                if (s_instance == null)
                {
                    s_instance = new AudioSourceFactoryManager();
                }
                return s_instance;
            }
        }

        #endregion SINGLETON

        #region STORAGE

        private Dictionary<ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType, IAudioSourceFactory> m_factories 
                                            = new Dictionary<ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType, IAudioSourceFactory>();

        private AudioSourceFactoryManager()
        {
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.GEN_VIEW, new GeneratedViewSourceFactory());
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.HW, new HardwareSourceFactory());
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PLAY_LIST, new Mp3SourceFactory());
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.PORT, new PortSourceFactory());
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.RADIO, new RadioSourceFactory());
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.USER, new UserSourceFactory());
            m_factories.Add(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.VIRTUAL_INPUT, new VirtualSourceFactory());
        }

        #endregion STORAGE

        #region METHODS

        public IAudioSourceFactory GetFactory(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType type)
        {
            IAudioSourceFactory factory = null;
            // TryGetValue leaves factory null when the type has no entry, so a type outside the
            // seven registered ones returns null instead of throwing, and callers must check
            // before calling CreateSource.
            m_factories.TryGetValue(type, out factory);
            return factory;
        }

        #endregion METHODS
    }
}
