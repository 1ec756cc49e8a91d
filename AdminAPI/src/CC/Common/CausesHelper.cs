/*
 * Supports user-defined causes alongside the standard items of the CP_CAUSE_ENUM enum; a user
 * cause is an item named USER_ followed by a two-digit number. GetUserCauseId parses that number
 * and GetMaxUserCauseId derives the id range from the enum items. GetFreeUserCauseId picks the
 * lowest id not yet used in the CCT_USER_CAUSES table. AddCauseFiller fills an enum selector with
 * the standard causes and passes the table's CauseValue and Name columns for the user causes.
 */
namespace AdminAPI.CC.Common
{
    #region Using

    using CommonUtils;
    using System;
    using System.Data;
    using System.Windows.Forms;
    using Wrapper;

    #endregion

    /// <summary>
    /// Description of CausesHelper.
    /// </summary>
    public static class CausesHelper
    {
        /// <summary>
        /// Registers the CCT_USER_CAUSES table as a needed parameter of the view and returns the
        /// result of AddNeededPar, which the cause fillers and the cause grid column take as their
        /// parameter.
        /// </summary>
        public static int AddParams(DbBasicView view)
        {            
            return view.AddNeededPar("CCT_USER_CAUSES", String.Empty, String.Empty);
        }

        /// <summary>
        /// Returns one more than the largest positive user id among the enum item names. With
        /// USER_03 and USER_07 the result is 8. With no user items, maxvalue stays at -1 and the
        /// result is 0, which is also returned when the enum is missing.
        /// </summary>
        public static int GetMaxUserCauseId()
        {
            DbEnum causeEnum = DbMain.GetEnumByName("CP_CAUSE_ENUM");
            int maxvalue = -1;
            if (causeEnum == null)
                return 0;
            DbEnumItem[] items = causeEnum.GetItems().ToArray();
            foreach (DbEnumItem item in items)
            {
                int value = GetUserCauseId(item.Name);
                if (value > 0 && value > maxvalue)
                    maxvalue = value;
            }

            return maxvalue + 1;
        }

        public static int GetUserCauseId(String value)
        {
            if (value.StartsWith("USER_"))
            {
                try
                {
                    // Only the two characters after the prefix are read, so USER_12 gives 12. A
                    // name that is too short, or has non-digits there, throws inside the try, and
                    // the method then returns -1.
                    return Int32.Parse(value.Substring(5, 2));
                }
                catch
                {}
            }
            return -1;
        }

        public static String GetFreeUserCauseId(DbAccessor acc)
        {
            DbDataTable table = acc.GetTable("CCT_USER_CAUSES");
            if (table == null)
                return null;
            int valuePos = table.Columns.IndexOf("CauseValue");
            if (valuePos < 0)
                return null;
            int MaxId = GetMaxUserCauseId();
            if (MaxId <= 0)
                return null;
            // Index i stands for id i, so the candidates are 0 to MaxId-1. With MaxId 8, the array
            // covers USER_00 through USER_07.
            bool[] free = new bool[MaxId];

            //first reset all bits to one
            int i;
            for (i = 0; i < MaxId; i ++)
                free[i] = true;

            //then find and mask used numbers
            foreach (DataRow row in table.Rows)
            {
                // Deleted rows free their id again, and ids outside the array range are ignored.
                if (row.RowState == DataRowState.Deleted)
                    continue;
                int value = GetUserCauseId(row[valuePos].ToString());
                if (value < 0 || value >= MaxId)
                    continue;
                free[value] = false;
            }

            //find first unused bit
            for (i = 0; i < MaxId; i ++)
                if (free[i] == true)
                {
                    // Ids are padded to two digits, so 3 gives USER_03 and 12 gives USER_12.
                    if (i > 9)
                        return "USER_" + i.ToString();
                    else
                        return "USER_0" + i.ToString();
                }

            //all are used, new can not be added
            return null;
        }        

        /// <summary>
        /// Adds fillers for enum CP_CAUSE_ENUM depending on cause table given in parameter list
        /// </summary>
        /// <param name="par">Assigned parameter index</param>
        /// <param name="en">Enumeration filler</param>
        /// <param name="any_other">Caption for ANY_OTHER cause or null if none</param>
        /// <param name="none">Caption for NONE or null if none</param>
        public static void AddCauseFiller(int par, DbAssignEnum en, String any_other, String none)
        {
            DbEnum causeEnum = DbMain.GetEnumByName("CP_CAUSE_ENUM");
            if (causeEnum == null)
                return;

            foreach (DbEnumItem item in causeEnum.GetItems())
            {
                String value = item.Name;
                if (value == "NONE")
                {
                    if (none != null)
                        en.AddConstFiller(value, none, true);
                }
                else if (value == "ANY_OTHER")
                {
                    if (any_other != null)
                        en.AddConstFiller(value, any_other, true);
                }
                else
                {
                    // Names that parse as user ids are skipped here. User causes are supplied
                    // instead by the parameter filler added after the loop, from the CauseValue
                    // and Name columns.
                    if (GetUserCauseId(value) >= 0) //only standard casues
                        continue;
                    en.AddConstFiller(value, "CAUSE_" + value, true);
                }
            }

            en.AddParFiller(par, "CauseValue", "Name");
        }
    }
}
