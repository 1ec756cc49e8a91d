/*
 * Feature-name constants for NetMike, each a string starting with the Group value and a dot.
 */
namespace ZaldeDex.Sources.NetMike
{
	public static class NetMikeFeatures
	{
		/// <summary>
		/// The public names repeat this prefix literally, so changing it alone renames nothing.
		/// </summary>
		private const string Group = "NetMic";

		public const string Shown = "NetMic.Shown";
		public const string RenameOnNameClick = "NetMic.Rename On Name Click";
		public const string RenameOnPencilClick = "NetMic.Rename On Pencil Click";
		public const string Telnet = "NetMic.Telnet";
		public const string ButtonConfiguration = "NetMic.Button Configuration";
		public const string RenameLabel = "NetMic.Rename Label";
		public const string ButtonMode = "NetMic.Button Mode";
		public const string Destinations = "NetMic.Destinations";


	}
}
