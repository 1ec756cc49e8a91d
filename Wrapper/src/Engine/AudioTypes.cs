using System.Runtime.InteropServices;

namespace Wrapper
{
    public enum AudioState
    {
        Stop,
        Play,
    }

    /// <summary>Event codes of the native audio layer (AudioEventData.Event).</summary>
    public enum AudioEvent
    {
        SoundFinished = 1,
        SoundFill = 2,
    }

    /// <summary>Native audio event, read with Marshal.PtrToStructure from WAudioGetResult.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct AudioEventData
    {
        public int m_Handle;
        public int Event;
        public int Size;
    }
}
