/*
 * Checks National's static text table, loaded from a temporary file with an English and a Czech
 * section. Lookups try the current language first, then English, and end in an err(KEY) marker.
 * Both tests share National's static state, so the missing-file test calls Load again at its end
 * and later tests still find texts.
 */
using System.IO;
using System.Text;
using CommonUtils;
using Xunit;

namespace Tests.CommonUtils
{
	public class NationalTests
	{
		private static void Load()
		{
			string file = Path.GetTempFileName();
			// The \\n in the C# literal writes a backslash and an n into the file; the MAIN_TWO
			// assertion shows the loader turns that pair into a real line break.
			File.WriteAllText(file,
				"; comment\n[En]\nLANG_NAME=English\nMAIN_OK=OK\nMAIN_TWO=Line1\\nLine2\nONLY_EN=Only English\n" +
				"[Cz]\nLANG_NAME=Čeština\nMAIN_OK=Budiž\n", Encoding.UTF8);
			National.LoadLanguages(file);
			File.Delete(file);
		}

		[Fact]
		public void TextsComeFromCurrentLanguageThenDefaultThenErr()
		{
			Load();
			Assert.True(National.Inited);
			Assert.Equal("Line1\nLine2", National.GetText("MAIN_TWO"));

			string changedTo = null;
			National.LanguageChanged handler = id => changedTo = id;
			National.OnLanguageChanged += handler;
			National.SwitchLanguage("cz");
			National.OnLanguageChanged -= handler;

			Assert.Equal("Cz", changedTo);
			Assert.Equal("cz", National.TwoLetterISOLanguageName);
			Assert.Equal("Budiž", National.GetText("MAIN_OK"));
			Assert.Equal("Only English", National.GetText("ONLY_EN"));
			Assert.True(National.TextExists("ONLY_EN"));
			Assert.False(National.TextExists("NO_SUCH_KEY"));
			Assert.Equal("err(NO_SUCH_KEY)", National.GetText("NO_SUCH_KEY"));

			National.SwitchLanguage("Xx");
			Assert.Equal("OK", National.GetText("MAIN_OK"));
		}

		[Fact]
		public void MissingFileLeavesNoTexts()
		{
			National.LoadLanguages(Path.Combine(Path.GetTempPath(), "no_such_dir_cucore", "Lang.ini"));
			Assert.False(National.Inited);
			Assert.Equal("err(MAIN_OK)", National.GetText("MAIN_OK"));
			Load();
		}
	}
}
