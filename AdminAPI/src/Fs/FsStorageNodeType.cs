namespace AdminAPI.Fs
{
	/// <summary>Kind of a node of the storage logical tree.</summary>
	public enum FsStorageNodeType
	{
		Storage,
		Map
	}
}
