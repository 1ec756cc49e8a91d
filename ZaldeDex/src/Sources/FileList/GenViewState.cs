/*
 * View states; SYNTAX_ERROR is zero, so default(GenViewState) is SYNTAX_ERROR.
 */
using AdminAPI;

namespace ZaldeDex.Sources.FileList
{
	/*
	 *  The view's state.
	 */
	public enum GenViewState
	{
		SYNTAX_ERROR = 0,
		WAIT_GENERATE,
		GENERATING,
		GENERATED
	}
}
