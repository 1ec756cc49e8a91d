/*
 * Table kinds Node, Parent, Data and Count, numbered zero to three.
 */
namespace ZaldeDex.Speakers.Source
{
	/**
	 * 	STATIC
	 */
	public enum TableType
	{
		Node,
		Parent,
		Data,
		Count
	}
}
