/*
 * Rule tests that need no device. They cover CCAssignLicence.IsLicensed over small Feature/Status
 * views, TcIntervalHelper's text for an interval row that sets no limits, and the CSV import of
 * ports through CSVXMLImport with column mappings and defaults. Licences and Interval build the
 * minimal DataTables those calls read, and PortsImport is a subclass that exposes the parameter
 * rows the import builds. The CSV test switches the thread to the invariant culture and writes a
 * temporary file, then restores the culture and deletes the file in finally.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using AdminAPI;
using AdminAPI.CC.Add;
using AdminAPI.Misc.TimeConditions;
using CommonUtils;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>Rules the admin screens rest on: the licence gate, the time-interval texts, the CSV import of ports.</summary>
    public class AdminRulesTests
    {
        /// <summary>
        /// Takes the arguments in feature/status pairs, e.g. ("ROUTING", "EXPIRED", "OTHER", "OK")
        /// gives two rows.
        /// </summary>
        static DataView Licences(params string[] featureStatus)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Feature", typeof(string));
            t.Columns.Add("Status", typeof(string));
            // The index steps by two, so an odd count of arguments would read past the end of the
            // array.
            for (int i = 0; i < featureStatus.Length; i += 2)
                t.Rows.Add(featureStatus[i], featureStatus[i + 1]);
            return new DataView(t);
        }

        [Fact]
        public void LicenceCountsOnlyAnOkRowOfItsFeature()
        {
            Assert.True(CCAssignLicence.IsLicensed(Licences("ROUTING", "OK"), "ROUTING"));
            // ROUTING's only row is EXPIRED, and the OK row belongs to OTHER, so ROUTING is not
            // licensed.
            Assert.False(CCAssignLicence.IsLicensed(Licences("ROUTING", "EXPIRED", "OTHER", "OK"), "ROUTING"));
            // An empty view and a null view both count as unlicensed.
            Assert.False(CCAssignLicence.IsLicensed(Licences(), "ROUTING"));
            Assert.False(CCAssignLicence.IsLicensed(null, "ROUTING"));
        }

        /// <summary>
        /// Every Time_Validity_ flag column defaults to false, so only NEGATIVE can differ; Id is
        /// set to 7.
        /// </summary>
        static DataRow Interval(bool negative)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Id", typeof(decimal));
            foreach (string flag in new[] { "ON_HOLIDAY", "MONTH_RANGE", "DAY_RANGE", "TIME_RANGE", "BEGIN", "END", "NEGATIVE",
                "ON_SUNDAY", "ON_MONDAY", "ON_TUESDAY", "ON_WEDNESDAY", "ON_THURSDAY", "ON_FRIDAY", "ON_SATURDAY" })
                t.Columns.Add("Time_Validity_" + flag, typeof(bool)).DefaultValue = false;
            DataRow row = t.Rows.Add();
            row["Id"] = 7m;
            row["Time_Validity_NEGATIVE"] = negative;
            return row;
        }

        [Fact]
        public void IntervalWithoutLimitsReadsAlwaysAndNegatedReadsNever()
        {
            TcIntervalHelper plain = new TcIntervalHelper(Interval(false));
            Assert.Equal(7m, plain.Id);
            // Expected texts go through National.GetText, so the check holds whatever language is
            // loaded.
            Assert.Equal(National.GetText("TC_ALWAYS"), plain.ToString());
            Assert.Equal(National.GetText("TC_NEVER"), new TcIntervalHelper(Interval(true)).ToString());
        }
        /// <summary>The CSV import as the import dialog runs it, with the rows it hands to the script exposed.</summary>
        class PortsImport : CSVXMLImport
        {
            public PortsImport(ColumnMappingCollection cmc, string file) : base("CCImportPorts", cmc, file, "PORTS") { }
            /// <summary>
            /// Casts CreateDataParams' result to DataTransferParams and returns its i-th entry, one
            /// per imported row.
            /// </summary>
            public DataTransferParam Row(int i) { return (DataTransferParam)((DataTransferParams)CreateDataParams()).Get(i); }
        }

        [Fact]
        public void CsvImportOfPortsFillsMissingAndInvalidValuesFromTheDefaults()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture keeps value parsing independent of the machine's culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // A GUID in the name keeps repeated or parallel runs from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), "ports_" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                // The file has the header Name,StackId,RingTon and one row; "abc" in RingTon is
                // not a decimal, and there is no Comment column.
                File.WriteAllText(file, "Name,StackId,RingTon\r\nPort A,SIP,abc\r\n");
                // With a default of -1 and the DECIMAL check, the invalid "abc" is replaced by -1.
                // The Comment mapping's default "" fills the column the file lacks.
                ColumnMapping ring = new ColumnMapping("RingTon", "RingTon", -1m, false);
                ring.m_CheckType = ColumnMapping.CheckType.DECIMAL;
                ColumnMappingCollection cmc = ColumnMappingCollection.Create(
                    new ColumnMapping("Name", "Name"), new ColumnMapping("StackId", "StackId"), ring,
                    new ColumnMapping("Comment", "Comment", "", false));
                DataTransferParam row = new PortsImport(cmc, file).Row(0);
                Assert.Equal("Port A", row.Get("Name"));
                Assert.Equal("SIP", row.Get("StackId"));
                Assert.Equal(-1m, row.Get("RingTon"));
                Assert.Equal("", row.Get("Comment"));

                // A column the file lacks and that has no default fails the import.
                cmc.Add(new ColumnMapping("PortTypeId", "PortTypeId"));
                // PortTypeId is neither in the file nor given a default, so building the rows
                // throws BADTABLESCHEMA.
                ImportException e = Assert.Throws<ImportException>(() => new PortsImport(cmc, file).Row(0));
                Assert.Equal(ImportException.ErrorCode.BADTABLESCHEMA, e.m_ErrorCode);
            }
            finally
            {
                // Runs even when an assert fails, so the culture and temporary file never leak
                // into other tests.
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
