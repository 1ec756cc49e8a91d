/*
 * Wraps the native audio entry points and keeps a static registry that maps native sound handles
 * to AudioSound objects. Init must run before any AudioSound.Open, because Open adds to the
 * dictionary that Init creates. The host polls GetResult with an event mask. Each call fetches at
 * most one native event and routes it by handle to the registered AudioSound, whose OnEvent
 * updates State or raises FillEvent. AudioSound.Open allocates a native handle, for 8 kHz mono PCM
 * only, and registers it; Close frees and unregisters it; Exit disposes every sound still
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Wrapper
{
    public static class AudioExternal
    {
        /// <summary>
        /// Filled by AudioSound.Open and emptied by AudioSound.Close, so it holds exactly the
        /// sounds whose native handle is currently allocated.
        /// </summary>
        internal static Dictionary<int, AudioSound> Sounds;

        public static void Init()
        {
            ExternalEntryPoints.WAudioInit();
            // Created after native init; calling AudioSound.Open or GetResult before Init hits a
            // null dictionary and throws NullReferenceException.
            Sounds = new Dictionary<int, AudioSound>(37);
        }

        public static void Exit()
        {
            // The snapshot is required because Dispose calls Close, which removes the sound from
            // Sounds; enumerating the live Values collection while it changes would throw
            // InvalidOperationException.
            foreach (AudioSound sound in Sounds.Values.ToList())
                sound.Dispose();
        }

        /// <summary>
        /// Polls the native side for one audio event, but only when bit WrapperMain.EventAudio of the
        /// event mask is set. Events for handles that are no longer registered are dropped.
        /// </summary>
        public static void GetResult(int ev)
        {
            if ((ev & WrapperMain.EventAudio) == 0)
                return;
            IntPtr Ptr = ExternalEntryPoints.WAudioGetResult();
            // A zero pointer means the native side has no event pending for this poll.
            if (Ptr == IntPtr.Zero)
                return;
            // Copies the native event into a managed struct so its handle, event code and size can
            // be read.
            AudioEventData Event = (AudioEventData)Marshal.PtrToStructure(Ptr, typeof(AudioEventData));
            AudioSound Sound;
            if (!Sounds.TryGetValue(Event.m_Handle, out Sound))
                return;
            Sound.OnEvent(Event);
        }

        public static int SoundAllocPcm8000(int SegmentSizeMs, int BufferSizeMs)
        {
            return ExternalEntryPoints.WAudioSoundAllocPcm8000(SegmentSizeMs, BufferSizeMs);
        }

        public static void SoundFree(int hSound)
        {
            ExternalEntryPoints.WAudioSoundFree(hSound);
        }

        public static int SoundPlay(int hSound)
        {
            return ExternalEntryPoints.WAudioSoundPlay(hSound);
        }

        public static int SoundStop(int hSound)
        {
            return ExternalEntryPoints.WAudioSoundStop(hSound);
        }

        public static int SoundFinish(int hSound)
        {
            return ExternalEntryPoints.WAudioSoundFinish(hSound);
        }

        public static int SoundFlush(int hSound)
        {
            return ExternalEntryPoints.WAudioSoundFlush(hSound);
        }

        public static int SoundLockBuffer(int hSound, int size, out IntPtr pLockPtr, out int pLockPtrSize,
                out IntPtr pLockWrappedPtr, out int pLockWrappedPtrSize)
        {
            return ExternalEntryPoints.WAudioSoundLockBuffer(hSound, size, out pLockPtr, out pLockPtrSize,
                out pLockWrappedPtr, out pLockWrappedPtrSize);
        }

        public static int SoundUnlockBuffer(int hSound, IntPtr pLockPtr, int pLockPtrSize,
                    IntPtr pLockWrappedPtr, int pLockWrappedPtrSize)
        {
            return ExternalEntryPoints.WAudioSoundUnlockBuffer(hSound, pLockPtr, pLockPtrSize,
                pLockWrappedPtr, pLockWrappedPtrSize);
        }

        /// <summary>
        /// Locks data.Length bytes and copies the data into up to two regions, then unlocks. For
        /// example, a 1000-byte array with regions of 600 and 400 sends bytes 0..599 to pLockPtr
        /// and bytes 600..999 to pLockWrappedPtr. It returns -1 if the lock fails, otherwise the
        /// result of the unlock.
        /// </summary>
        public static int SoundWriteBuffer(int hSound, byte[] data)
        {
            IntPtr pLockPtr, pLockWrappedPtr;
            int pLockPtrSize, pLockWrappedPtrSize;
            if (SoundLockBuffer(hSound, data.Length, out pLockPtr, out pLockPtrSize, out pLockWrappedPtr, out pLockWrappedPtrSize) == -1)
                return -1;
            if (pLockPtrSize != 0)
                Marshal.Copy(data, 0, pLockPtr, pLockPtrSize);
            if (pLockWrappedPtrSize != 0)
                Marshal.Copy(data, pLockPtrSize, pLockWrappedPtr, pLockWrappedPtrSize);
            return SoundUnlockBuffer(hSound, pLockPtr, pLockPtrSize, pLockWrappedPtr, pLockWrappedPtrSize);
        }
    }

    /// <summary>
    /// Managed owner of one native sound handle. m_Handle is -1 while closed, and every operation
    /// except Open does nothing in that state.
    /// </summary>
    public class AudioSound : IDisposable
    {
        public delegate void AudioSoundStateDelegate(AudioSound sound);
        public event AudioSoundStateDelegate StateEvent;

        public delegate void AudioSoundFillDelegate(AudioSound sound, int FillCount);
        public event AudioSoundFillDelegate FillEvent;

        private AudioState m_State;
        private int m_Handle;

        public AudioSound()
        {
            m_Handle = -1;
            m_State = AudioState.Stop;
        }

        public AudioState State
        {
            get
            {
                return m_State;
            }
            set
            {
                // StateEvent fires only on a real change, so setting Stop on an already stopped
                // sound raises nothing.
                if (value == m_State)
                    return;
                m_State = value;
                if (StateEvent == null)
                    return;
                StateEvent(this);
            }
        }

        /// <summary>
        /// Accepts only uncompressed PCM, one channel and 8000 Hz, and returns false for any other
        /// format. Calling it on an already open sound returns true without allocating again.
        /// </summary>
        public bool Open(CommonUtils.Wave.WaveCompression compression, int channels, int sampleRate, int segmentSizeMs, int bufferSizeMs)
        {
            if (compression != CommonUtils.Wave.WaveCompression.WAVE_FORMAT_PCM)
                return false;
            if (channels != 1)
                return false;
            if (sampleRate != 8000)
                return false;
            if (m_Handle != -1)
                return true;
            m_Handle = AudioExternal.SoundAllocPcm8000(segmentSizeMs, bufferSizeMs);
            if (m_Handle == -1)
                return false;
            // Two live AudioSound objects must never share a handle, since GetResult would route
            // events to only one of them.
            if (AudioExternal.Sounds.ContainsKey(m_Handle))
                throw new Exception("Audio sound already exist");
            AudioExternal.Sounds.Add(m_Handle, this);
            return true;
        }

        public void Close()
        {
            if (m_Handle == -1)
                return;
            // StateEvent fires while the handle is still allocated and registered. Removing it
            // from Sounds afterwards stops GetResult from routing further events here.
            AudioExternal.SoundStop(m_Handle);
            State = AudioState.Stop;
            AudioExternal.SoundFree(m_Handle);
            AudioExternal.Sounds.Remove(m_Handle);
            m_Handle = -1;
        }

        public void Play()
        {
            if (m_Handle == -1)
                return;
            // State changes to Play before the native play call, so StateEvent handlers run before
            // playback is requested.
            State = AudioState.Play;
            AudioExternal.SoundPlay(m_Handle);
        }

        public void Stop()
        {
            if (m_Handle == -1)
                return;
            AudioExternal.SoundStop(m_Handle);
            State = AudioState.Stop;
        }

        public void Finish()
        {
            if (m_Handle == -1)
                return;
            // State is left unchanged here. It only becomes Stop when the native SoundFinished
            // event arrives through GetResult.
            AudioExternal.SoundFinish(m_Handle);
        }

        public void Flush()
        {
            if (m_Handle == -1)
                return;
            AudioExternal.SoundFlush(m_Handle);
        }

        public void WriteBuffer(byte[] data)
        {
            if (m_Handle == -1)
                return;
            // The lock/copy/unlock result is discarded, so callers cannot tell whether the data
            // was queued.
            AudioExternal.SoundWriteBuffer(m_Handle, data);
        }

        #region IDisposable Member

        public void Dispose()
        {
            // A second Dispose does nothing more, because Close returns once m_Handle is -1.
            Close();
            GC.SuppressFinalize(this);
        }

        #endregion

        internal void OnEvent(AudioEventData eventData)
        {
            if (m_Handle == -1)
                return;
            // Only SoundFinished and SoundFill are acted on; any other event code is ignored. For
            // SoundFill, eventData.Size is passed as the FillCount argument.
            AudioEvent ev = (AudioEvent)eventData.Event;
            switch (ev)
            {
                case AudioEvent.SoundFinished:
                    State = AudioState.Stop;
                    break;
                case AudioEvent.SoundFill:
                    if (FillEvent != null)
                        FillEvent(this, eventData.Size);
                    break;
            }
        }
    }
}
