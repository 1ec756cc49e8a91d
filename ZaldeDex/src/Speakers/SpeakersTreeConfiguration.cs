using System;
using System.Collections.Generic;

namespace ZaldeDex.Speakers
{
	/// <summary>Saved state of the WPF speakers tree: the groups that were expanded.</summary>
	[Serializable]
	public class SpeakersTreeConfiguration
	{
		public SpeakersTreeConfiguration()
		{
			Zones = new List<ZoneItemConfiguration>();
		}

		public List<ZoneItemConfiguration> Zones { get; set; }
	}

	[Serializable]
	public class ZoneItemConfiguration
	{
		public decimal Id { get; set; }
		public bool IsExpanded { get; set; }
	}
}
