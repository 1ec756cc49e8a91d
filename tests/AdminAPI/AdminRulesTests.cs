using System;
using System.Data;
using AdminAPI;
using AdminAPI.Misc.TimeConditions;
using CommonUtils;
using Xunit;

namespace Tests.AdminAPI
{
    /// <summary>Rules the admin screens rest on: the licence gate and the time-interval texts.</summary>
    public class AdminRulesTests
    {
        static DataView Licences(params string[] featureStatus)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Feature", typeof(string));
            t.Columns.Add("Status", typeof(string));
            for (int i = 0; i < featureStatus.Length; i += 2)
                t.Rows.Add(featureStatus[i], featureStatus[i + 1]);
            return new DataView(t);
        }

        [Fact]
        public void LicenceCountsOnlyAnOkRowOfItsFeature()
        {
            Assert.True(CCAssignLicence.IsLicensed(Licences("ROUTING", "OK"), "ROUTING"));
            Assert.False(CCAssignLicence.IsLicensed(Licences("ROUTING", "EXPIRED", "OTHER", "OK"), "ROUTING"));
            Assert.False(CCAssignLicence.IsLicensed(Licences(), "ROUTING"));
            Assert.False(CCAssignLicence.IsLicensed(null, "ROUTING"));
        }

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
            Assert.Equal(National.GetText("TC_ALWAYS"), plain.ToString());
            Assert.Equal(National.GetText("TC_NEVER"), new TcIntervalHelper(Interval(true)).ToString());
        }
    }
}
