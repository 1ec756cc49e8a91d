namespace ZaldeDex.Speakers
{
	/// <summary>Image indices of the speakers' image lists (AdminMain.SpeakersListSmallImages / LargeImages).</summary>
	public static class IconList
	{
		public enum Type
		{
			/// <summary>A group (zone).</summary>
			Group = 0,
			/// <summary>A speaker that is logged but idle (shown until its state is known).</summary>
			Guest = 3,
			/// <summary>An idle speaker.</summary>
			Speaker = 7,
			/// <summary>A transmitting speaker.</summary>
			TransSpeaker = 10
		}
	}
}
