using System;
using System.ComponentModel;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// zdroj zvuku
    /// </summary>
    [Flags()]
    public enum SourceType : uint
    {
        None            = 0,
        Microphone      = 1,
        LineIn          = 2,
        VirtualInput    = 4,

        [Description("SRCS_ENUM_INPUT_USER")]
        User            = 8,

        [Description("SRCS_ENUM_INPUT_MP3PLAYLIST")]
        MP3PlayList     = 16,
        GeneralFileList = 32,
        Port            = 64,
        Radio           = 128,

        [Description("SRCS_ENUM_INPUT_GENVIEW")]
        GenView         = 256, 
        
        /// <summary>
        /// HWInput is 3, equal to Microphone | LineIn: a combined mask, not a single bit.
        /// </summary>
        [Description("SRCS_ENUM_INPUT_HW")]
        HWInput         = 3,

        /// <summary>
        /// Virtual has the same value 4 as VirtualInput, so either name may come back from a value
        /// of 4.
        /// </summary>
        [Description("SRCS_ENUM_INPUT_VIRTUAL")]
        Virtual         = 4,
        /// <summary>
        /// FileInput is 48, equal to MP3PlayList | GeneralFileList.
        /// </summary>
        FileInput       = 48,

        [Description("SRCS_ENUM_INPUT_ALL")]
        ShowAll         = 0x3DDF,
        Local           = 512,
        [Description("SRCS_ENUM_COMMON")]
        Common          = 1024,
        NetMike         = 2048,
        NetStreamer     = 4096,
        SipMike         = 8192,
        Bridge          = 16384,
        /// <summary>
        /// Marks a sub-filter of a type (a generated-view tag filter is GenView | Child, the tag
        /// in its SubType). It is not a kind of source, so ShowAll does not include it.
        /// </summary>
        Child           = 32768,
        /// <summary>
        /// All is uint.MaxValue, with every bit set.
        /// </summary>
        All             = 4294967295
    };
}
