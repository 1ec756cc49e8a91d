/*
 * Keyword numbers that KeywordEnum shifts left three bits. The Strict numbers start at 16 and the
 * operators at 24, and Strict has no YEAR or TRACK entry.
 */
namespace ZaldeDex.Sources.FileList
{
	/**
	 * 	STATIC
	 */
	public enum KeywordIdentifier : int
	{
		// KeywordType.Standalone 
		NONE = 0,
		ALL,

		// KeywordType.Vague
		FILE,
		YEAR,
		COMMENT,
		TITLE,
		TRACK,
		DIR,

		ARTIST,
		ALBUM,
		GENRE,
		
		// KeywordType.Strict
		FILE_IS = 16,

		COMMENT_IS,
		TITLE_IS,
		DIR_IS,

		ARTIST_IS,
		ALBUM_IS,
		GENRE_IS,

		// KeywordType.BinaryOperator
		AND = 24,
		OR,

		// KeywordType.UnaryOperator
		NOT
	}
}
