/*
 * Two item kinds for speakers tree nodes: SpkGroups and SpkRecs.
 */
namespace ZaldeDex.Speakers.Source
{
	public enum SpeakersTreeNodeItemType
	{
		SpkGroups,
		SpkRecs
	}
}
