// Stand-in for the native PBX link library (its W* entry points): the CTI XML channel, which goes over
// the PBX link (WrapperExternal, channel DeviceLink.ChannelCti; payload: the transaction id as uint32, then
// the document as a BinaryWriter string, both ways), and PCM playback, which takes the 8 kHz 16-bit mono
// PCM it is given and plays it out at its real rate (there is no sound device behind it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Wrapper
{
    public static partial class ExternalEntryPoints
    {
        private static readonly object s_Lock = new object();

        /// <summary>Event mask for the event loop: 32 = CTI results waiting, 64 = audio events waiting.</summary>
        public static int PendingEvents()
        {
            int ev = 0;
            lock (s_Lock)
            {
                byte[] payload;
                while ((payload = WrapperExternal.Receive(DeviceLink.ChannelCti)) != null)
                {
                    BinaryReader r = new BinaryReader(new MemoryStream(payload));
                    CtiWrapper.Result res = new CtiWrapper.Result();
                    res.Event = (int)CtiWrapper.Event.Document;
                    res.Tid = r.ReadUInt32();
                    res.Message = r.ReadString();
                    if (s_XmlInited)
                        s_XmlResults.Enqueue(res);
                }
                if (s_XmlResults.Count > 0)
                    ev |= WrapperMain.EventCti;
                if (s_AudioEvents.Count > 0)
                    ev |= WrapperMain.EventAudio;
            }
            return ev;
        }

        #region CTI XML

        private static readonly Queue<CtiWrapper.Result> s_XmlResults = new Queue<CtiWrapper.Result>();
        private static IntPtr s_XmlResult = IntPtr.Zero;
        private static bool s_XmlInited;

        public static void WXmlInit()
        {
            lock (s_Lock)
            {
                s_XmlResults.Clear();
                s_XmlInited = true;
            }
        }

        /// <summary>
        /// Sends a CTI document over the PBX link. A document that cannot be sent (no link) gets the
        /// library's Error result for its transaction.
        /// </summary>
        public static void WXmlSend(string xml, UInt32 tid)
        {
            if (!s_XmlInited)
                return;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(tid);
            w.Write(xml ?? "");
            if (WrapperExternal.Send(DeviceLink.ChannelCti, ms.ToArray()))
                return;
            lock (s_Lock)
                s_XmlResults.Enqueue(new CtiWrapper.Result { Event = (int)CtiWrapper.Event.Error, Message = "No link to the device", Status = 1, Tid = tid });
        }

        /// <summary>Next CTI result (CtiWrapper.Result layout); Event None when nothing is waiting.</summary>
        public static IntPtr WXmlGetResult()
        {
            CtiWrapper.Result r = new CtiWrapper.Result();
            lock (s_Lock)
            {
                if (s_XmlResults.Count > 0)
                    r = s_XmlResults.Dequeue();
                else
                    r.Event = (int)CtiWrapper.Event.None;
                if (s_XmlResult != IntPtr.Zero)
                    Marshal.DestroyStructure(s_XmlResult, typeof(CtiWrapper.Result));
                else
                    s_XmlResult = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CtiWrapper.Result)));
                Marshal.StructureToPtr(r, s_XmlResult, false);
            }
            return s_XmlResult;
        }

        #endregion

        #region Audio

        /// <summary>Bytes per second of 8 kHz 16-bit mono PCM.</summary>
        public const int PcmBytesPerSecond = 16000;

        private class Sound
        {
            public int Handle;
            public byte[] Buffer;
            public int Segment;
            public int Read;
            public int Fill;
            public bool Playing;
            public bool Finishing;
            public Timer Clock;
            public int Requested;
        }

        private static readonly Dictionary<int, Sound> s_Sounds = new Dictionary<int, Sound>();
        private static readonly Queue<AudioEventData> s_AudioEvents = new Queue<AudioEventData>();
        private static IntPtr s_AudioEvent = IntPtr.Zero;
        private static int s_LastSound;

        public static void WAudioInit()
        {
            lock (s_Lock)
                s_AudioEvents.Clear();
        }

        /// <summary>Next audio event (AudioEventData layout), IntPtr.Zero when none is waiting.</summary>
        public static IntPtr WAudioGetResult()
        {
            lock (s_Lock)
            {
                if (s_AudioEvents.Count == 0)
                    return IntPtr.Zero;
                if (s_AudioEvent == IntPtr.Zero)
                    s_AudioEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(AudioEventData)));
                Marshal.StructureToPtr(s_AudioEvents.Dequeue(), s_AudioEvent, false);
                return s_AudioEvent;
            }
        }

        /// <summary>A sound with a ring buffer of bufferSizeMs, consumed in segments of segmentSizeMs; -1 for invalid sizes.</summary>
        public static int WAudioSoundAllocPcm8000(int segmentSizeMs, int bufferSizeMs)
        {
            if (segmentSizeMs <= 0 || bufferSizeMs < segmentSizeMs)
                return -1;
            lock (s_Lock)
            {
                Sound s = new Sound();
                s.Handle = ++s_LastSound;
                s.Segment = segmentSizeMs * PcmBytesPerSecond / 1000 & ~1;
                s.Buffer = new byte[bufferSizeMs * PcmBytesPerSecond / 1000 & ~1];
                s_Sounds.Add(s.Handle, s);
                return s.Handle;
            }
        }

        private static Sound GetSound(int h)
        {
            Sound s;
            s_Sounds.TryGetValue(h, out s);
            return s;
        }

        public static void WAudioSoundFree(int h)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null)
                    return;
                StopClock(s);
                s_Sounds.Remove(h);
            }
        }

        public static int WAudioSoundPlay(int h)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null)
                    return -1;
                s.Playing = true;
                s.Finishing = false;
                if (s.Clock == null)
                {
                    int ms = s.Segment * 1000 / PcmBytesPerSecond;
                    s.Clock = new Timer(delegate { Tick(h); }, null, 0, Math.Max(ms, 1));
                }
                return 0;
            }
        }

        public static int WAudioSoundStop(int h)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null)
                    return -1;
                StopClock(s);
                s.Playing = false;
                s.Fill = 0;
                s.Requested = 0;
                return 0;
            }
        }

        /// <summary>Plays out what is buffered, then reports SoundFinished.</summary>
        public static int WAudioSoundFinish(int h)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null)
                    return -1;
                s.Finishing = true;
                return 0;
            }
        }

        /// <summary>Drops the buffered PCM.</summary>
        public static int WAudioSoundFlush(int h)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null)
                    return -1;
                s.Fill = 0;
                s.Requested = 0;
                return 0;
            }
        }

        private static void StopClock(Sound s)
        {
            if (s.Clock != null)
            {
                s.Clock.Dispose();
                s.Clock = null;
            }
        }

        /// <summary>One segment time: a segment is played out of the buffer; free room is asked for with SoundFill.</summary>
        private static void Tick(int h)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null || !s.Playing)
                    return;
                int n = Math.Min(s.Segment, s.Fill);
                s.Read = (s.Read + n) % s.Buffer.Length;
                s.Fill -= n;
                if (s.Finishing)
                {
                    if (s.Fill == 0)
                    {
                        s.Playing = false;
                        StopClock(s);
                        s_AudioEvents.Enqueue(new AudioEventData { m_Handle = h, Event = (int)AudioEvent.SoundFinished });
                    }
                    return;
                }
                int room = s.Buffer.Length - s.Fill - s.Requested;
                if (room > 0)
                {
                    s.Requested += room;
                    s_AudioEvents.Enqueue(new AudioEventData { m_Handle = h, Event = (int)AudioEvent.SoundFill, Size = room });
                }
            }
        }

        private static IntPtr s_LockedSpan1 = IntPtr.Zero;
        private static IntPtr s_LockedSpan2 = IntPtr.Zero;

        /// <summary>
        /// Gives room for size bytes after the buffered PCM, in one span up to the end of the ring
        /// and one wrapped span; -1 when it does not fit.
        /// </summary>
        public static int WAudioSoundLockBuffer(int h, int size, out IntPtr p1, out int s1, out IntPtr p2, out int s2)
        {
            p1 = p2 = IntPtr.Zero;
            s1 = s2 = 0;
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null || size < 0 || size > s.Buffer.Length - s.Fill)
                    return -1;
                int write = (s.Read + s.Fill) % s.Buffer.Length;
                s1 = Math.Min(size, s.Buffer.Length - write);
                s2 = size - s1;
                if (s_LockedSpan1 != IntPtr.Zero)
                    Marshal.FreeHGlobal(s_LockedSpan1);
                if (s_LockedSpan2 != IntPtr.Zero)
                    Marshal.FreeHGlobal(s_LockedSpan2);
                s_LockedSpan1 = p1 = Marshal.AllocHGlobal(Math.Max(s1, 1));
                s_LockedSpan2 = p2 = Marshal.AllocHGlobal(Math.Max(s2, 1));
                return 0;
            }
        }

        /// <summary>Takes the PCM written into the locked spans into the ring buffer.</summary>
        public static int WAudioSoundUnlockBuffer(int h, IntPtr p1, int s1, IntPtr p2, int s2)
        {
            lock (s_Lock)
            {
                Sound s = GetSound(h);
                if (s == null || p1 != s_LockedSpan1 || p2 != s_LockedSpan2)
                    return -1;
                int write = (s.Read + s.Fill) % s.Buffer.Length;
                if (s1 > 0)
                    Marshal.Copy(p1, s.Buffer, write, s1);
                if (s2 > 0)
                    Marshal.Copy(p2, s.Buffer, 0, s2);
                s.Fill += s1 + s2;
                s.Requested = Math.Max(0, s.Requested - s1 - s2);
                Marshal.FreeHGlobal(s_LockedSpan1);
                Marshal.FreeHGlobal(s_LockedSpan2);
                s_LockedSpan1 = s_LockedSpan2 = IntPtr.Zero;
                return 0;
            }
        }

        #endregion
    }
}
