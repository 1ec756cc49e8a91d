namespace ZaldeDex.Sources.NetMike
{
/// <summary>
/// Identifiers for the button (= message) keys on the NetMike.
/// </summary>
	public enum ButtonKeyId {
		/// <summary>
		/// Numbering starts at 8, so ButtonN equals N + 7 and Button12 is 19.
		/// </summary>
		Button1 = 8,
		Button2,
		Button3,
		Button4,
		Button5,
		Button6,
		Button7,
		Button8,
		Button9,
		Button10,
		Button11,
		Button12
	}
}
