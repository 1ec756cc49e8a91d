/*
 * Packs a KeywordIdentifier and a KeywordType into one uint, with the identifier shifted left
 * three bits and the type in the low three bits. A value decodes as identifier = value >> 3 and
 * type = value & 7.
 */
namespace ZaldeDex.Sources.FileList
{
	/**
	 * 	Numerical identifier combined with the type
	 */
	public enum KeywordEnum : uint
	{
		/// <summary>
		/// Zero, matching both the NONE identifier and the Standalone type, and the enum's default
		/// value.
		/// </summary>
		NONE = 0,

		// KeywordType.Standalone 
		ALL = ((uint)KeywordIdentifier.ALL << 3) | (uint)KeywordType.Standalone,

		// KeywordType.Vague
		FILE = ((uint)KeywordIdentifier.FILE << 3) | (uint)KeywordType.Vague,
		/// <summary>
		/// Worked values: FILE is 2 &lt;&lt; 3 | 1 = 17, and YEAR is 3 &lt;&lt; 3 | 1 = 25.
		/// </summary>
		YEAR = ((uint)KeywordIdentifier.YEAR << 3) | (uint)KeywordType.Vague,
		COMMENT = ((uint)KeywordIdentifier.COMMENT << 3) | (uint)KeywordType.Vague,
		TITLE = ((uint)KeywordIdentifier.TITLE << 3) | (uint)KeywordType.Vague,
		TRACK = ((uint)KeywordIdentifier.TRACK << 3) | (uint)KeywordType.Vague,
		DIR = ((uint)KeywordIdentifier.DIR << 3) | (uint)KeywordType.Vague,

		ARTIST = ((uint)KeywordIdentifier.ARTIST << 3) | (uint)KeywordType.Vague,
		ALBUM = ((uint)KeywordIdentifier.ALBUM << 3) | (uint)KeywordType.Vague,
		GENRE = ((uint)KeywordIdentifier.GENRE << 3) | (uint)KeywordType.Vague,
		
		// KeywordType.Strict
		FILE_IS = ((uint)KeywordIdentifier.FILE_IS << 3) | (uint)KeywordType.Strict,

		COMMENT_IS = ((uint)KeywordIdentifier.COMMENT_IS << 3) | (uint)KeywordType.Strict,
		TITLE_IS = ((uint)KeywordIdentifier.TITLE_IS << 3) | (uint)KeywordType.Strict,
		DIR_IS = ((uint)KeywordIdentifier.DIR_IS << 3) | (uint)KeywordType.Strict,

		ARTIST_IS = ((uint)KeywordIdentifier.ARTIST_IS << 3) | (uint)KeywordType.Strict,
		ALBUM_IS = ((uint)KeywordIdentifier.ALBUM_IS << 3) | (uint)KeywordType.Strict,
		GENRE_IS = ((uint)KeywordIdentifier.GENRE_IS << 3) | (uint)KeywordType.Strict,

		// KeywordType.BinaryOperator
		AND = ((uint)KeywordIdentifier.AND << 3) | (uint)KeywordType.BinaryOperator,
		/// <summary>
		/// OR is 25 &lt;&lt; 3 | 3 = 203, and NOT below is 26 &lt;&lt; 3 | 4 = 212.
		/// </summary>
		OR = ((uint)KeywordIdentifier.OR << 3) | (uint)KeywordType.BinaryOperator,

		// KeywordType.UnaryOperator
		NOT = ((uint)KeywordIdentifier.NOT << 3) | (uint)KeywordType.UnaryOperator,
	}
}
