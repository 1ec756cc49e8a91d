using System.Windows.Forms;
using CommonUtils.Components;

namespace ZaldeDex.Speakers
{
	/// <summary>The speaker screens add controls to a focus detector directly (SpeakersMain).</summary>
	internal static class FocusDetectorExtensions
	{
		/// <summary>Makes the control a slave of the focus detector.</summary>
		public static void Add(this FocusDetector.SlaveCollection slaves, Control control)
		{
			slaves.Add(new SlaveControl { Slave = control });
		}
	}
}
