/*
 * Checks DbMain.Serialize and Deserialize against a scheme with one table that has a column of
 * each type, loaded from a temporary file through DbExternal. A row with every column filled is
 * serialized and its length checked. It is then decoded into a fresh row, which must match the
 * original column by column. A column map is then used to carry only three columns. The finally
 * block clears m_SchemeFile and deletes the file.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class DbTypeCodecTests
    {
        /// <summary>
        /// The enum's ON item has the value -1, and the bit field is split into a 1-bit A and a
        /// 4-bit B. PChar and Image are the variable-length column types.
        /// </summary>
        const string Scheme = @"<Scheme>
  <Enum Name=""MODE"" Id=""7""><Item Name=""OFF"" Value=""0""/><Item Name=""ON"" Value=""-1""/></Enum>
  <BitField Name=""FLAGS"" Id=""3""><Item Name=""A"" Lsb=""0"" NumBits=""1""/><Item Name=""B"" Lsb=""1"" NumBits=""4""/></BitField>
  <Table Name=""T"" Id=""1"">
    <Column Name=""Id"" Type=""Integer"" Size=""4"" Format=""Unsigned"" PrimaryKey=""1"" AutoFill=""1""/>
    <Column Name=""Small"" Type=""Integer"" Size=""2""/>
    <Column Name=""Mode"" Type=""Integer"" Size=""1"" Format=""Enum"" FormatParam=""MODE""/>
    <Column Name=""On"" Type=""Integer"" Size=""1"" Format=""Bool""/>
    <Column Name=""Flags"" Type=""Integer"" Size=""4"" Format=""BitField"" FormatParam=""FLAGS""/>
    <Column Name=""Code"" Type=""Char"" Size=""8""/>
    <Column Name=""Mac"" Type=""Char"" Size=""6"" Format=""MacAddr""/>
    <Column Name=""Text"" Type=""PChar"" Size=""4""/>
    <Column Name=""Blob"" Type=""Image"" Size=""8""/>
    <Column Name=""Guid"" Type=""Uuid"" Size=""16""/>
    <Column Name=""Stamp"" Type=""TimeStamp"" Size=""8""/>
    <Column Name=""Time"" Type=""DateTime"" Size=""4""/>
  </Table>
</Scheme>";

        [Fact]
        public void RecordsEncodeAndDecodeEveryColumnType()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, Scheme);
            DbExternal.m_SchemeFile = file;
            try
            {
                Assert.True(DbExternal.ReadLocalScheme(false));
                // The dataset is built from the scheme read above, and the bit field appears in
                // the row as Flags_A and Flags_B.
                DbDataTable t = DbScheme.CreateFromWrapper(false).CreateDataSet(DbDataSetType.Act).FindTable("T");
                DataRow row = t.NewRow();
                // 4000000000 is above Int32's maximum, so this checks that the unsigned 4-byte
                // column keeps its full range.
                row["Id"] = 4000000000m;
                row["Small"] = -1234m;
                row["Mode"] = "ON";
                row["On"] = true;
                row["Flags_A"] = true;
                // 9 fits in the 4-bit B item, whose range is 0 to 15.
                row["Flags_B"] = (byte)9;
                row["Code"] = "Abc";
                row["Mac"] = new byte[] { 1, 2, 3, 4, 5, 6 };
                row["Text"] = "Přehrávač";
                row["Blob"] = new byte[] { 9, 8, 7 };
                row["Guid"] = Guid.NewGuid();
                row["Stamp"] = new DateTime(2020, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc);
                row["Time"] = new DateTime(2021, 1, 2, 3, 4, 5);

                byte[] rec = DbMain.Serialize(row, null);
                // Texts and blobs follow the fixed part of the record.
                Assert.Equal(t.m_DbTable.RecordSize + Encoding.UTF8.GetByteCount("Přehrávač") + 1 + 3, rec.Length);
                DataRow back = t.NewRow();
                DbMain.Deserialize(back, rec, null);
                // The columns are compared by index, so every column, including the bit field
                // parts, must round-trip.
                for (int i = 0; i < t.Columns.Count; i++)
                    Assert.Equal(row[i], back[i]);

                // A mapped record carries only the chosen fields, one after another.
                int[] map = { 2, 7, 8 };
                DataRow part = t.NewRow();
                DbMain.Deserialize(part, DbMain.Serialize(row, map), map);
                Assert.Equal("ON", part["Mode"]);
                Assert.Equal("Přehrávač", part["Text"]);
                Assert.Equal(new byte[] { 9, 8, 7 }, (byte[])part["Blob"]);
            }
            finally
            {
                // Reset so that later tests do not read the deleted file.
                DbExternal.m_SchemeFile = null;
                File.Delete(file);
            }
        }
    }
}
