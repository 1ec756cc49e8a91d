namespace ZaldeDex.Sources.NetMike
{
/// <summary>
/// Identifiers for the button (= message) keys on the NetMike.
/// </summary>
	public enum ButtonKeyId {
		/// <summary>
		/// Numbering starts at 8, so NUMBERn_NAMEPLATE equals n + 7 and NUMBER12_NAMEPLATE is 19.
		/// </summary>
		NUMBER1_NAMEPLATE = 8,
		NUMBER2_NAMEPLATE,
		NUMBER3_NAMEPLATE,
		NUMBER4_NAMEPLATE,
		NUMBER5_NAMEPLATE,
		NUMBER6_NAMEPLATE,
		NUMBER7_NAMEPLATE,
		NUMBER8_NAMEPLATE,
		NUMBER9_NAMEPLATE,
		NUMBER10_NAMEPLATE,
		NUMBER11_NAMEPLATE,
		NUMBER12_NAMEPLATE
	}
}
