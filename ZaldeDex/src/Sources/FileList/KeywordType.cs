/*
 * Keyword kinds, zero to four, stored in KeywordEnum's low three bits.
 */
namespace ZaldeDex.Sources.FileList
{
	/**
	 * 	STATIC
	 */
	public enum KeywordType : int
	{
		Standalone,
		Vague,
		Strict,
		BinaryOperator,
		UnaryOperator
	}
}
