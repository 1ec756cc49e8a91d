/*
 * Checks Serializer's XML round trip of a small class with public fields, and what Deserialize
 * does when the file is broken or missing.
 */
using System.Collections.Generic;
using System.IO;
using CommonUtils;
using Xunit;

namespace Tests.CommonUtils
{
	public class SerializerTests
	{
		public class Cfg
		{
			public int m_Width = 10;
			public List<string> m_Names = new List<string>();
		}

		[Fact]
		public void RoundTripKeepsValues()
		{
			// The random subfolder does not exist, so Serialize has to create it for the write to
			// succeed.
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "cfg.xml");
			Cfg cfg = new Cfg { m_Width = 42 };
			cfg.m_Names.Add("a");
			Assert.True(Serializer.Serialize(cfg.GetType(), file, cfg));

			Cfg read = null;
			Assert.True(Serializer.Deserialize(file, ref read));
			Assert.Equal(42, read.m_Width);
			Assert.Equal(new[] { "a" }, read.m_Names);
			Directory.Delete(Path.GetDirectoryName(file), true);
		}

		[Fact]
		public void MissingOrBrokenFileKeepsObjectOrGivesDefault()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "<Cfg><m_Width>4");
			Cfg cfg = new Cfg { m_Width = 7 };
			Assert.False(Serializer.Deserialize(file, ref cfg));
			Assert.Equal(7, cfg.m_Width);

			File.Delete(file);
			Cfg none = null;
			// With a missing file and a null reference, Deserialize returns false but hands back a
			// new Cfg with its field defaults, so m_Width is 10.
			Assert.False(Serializer.Deserialize<Cfg>(file, ref none));
			Assert.Equal(10, none.m_Width);
		}
	}
}
