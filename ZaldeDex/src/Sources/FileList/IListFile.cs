namespace ZaldeDex.Sources.FileList
{
	/**
	 * A proxy (Proxy Pattern) for rows in standard and file lists.
	 */
	public interface IListFile
	{
		/// <summary>
		/// Returns IListFile, so callers clone a row proxy without knowing its concrete class.
		/// </summary>
		IListFile CloneListFile();

		decimal FileId { get; set; }

		string GetRawName();

		/// <summary>
		/// 	Represents the *contents* of the file's comment tag.
		/// </summary>
		string Description { get; set; }

		decimal ListId { get; set; }

		decimal Priority { get; set; }

		System.Data.DataRow Row { get; set; }

		string Text { get; set; }
	}
}
