/*
 * Payload handed over during a speaker-tree drag: the selected destinations plus whether the
 * all-speakers group was selected.
 */
using System.Collections.Generic;
using CommonUtils;
using ZaldeDex;
using ZaldeDex.Speakers;

namespace ZaldeDex.Speakers
{
    public class SpeakersDragDropData
    {
        public SpeakersDragDropData()
        {
            SpeakersAndGroups = new List<Destination>();
        }

        public List<Destination> SpeakersAndGroups { get; set; }

        public bool AllNetSpeakersSelected { get; set; }
    }
}
