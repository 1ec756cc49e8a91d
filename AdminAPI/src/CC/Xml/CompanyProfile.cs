/*
 * Builds a group tree, then one user and one SIP station per number in a range. CCAutoInsert makes
 * the groups. For each number, CCAutoInsertSIPStation creates the user through
 * CCInsertAutoUserData, then its station through CCInsertAutoStation. Each find-or-insert method
 * returns the Id of an existing match instead of inserting, so rows already present are reused.
 * New groups and users also get an FS_QUOTA VOICEMAIL row.
 */
using System;
using System.Data;
using Wrapper;


namespace AdminAPI.CC.Xml
{
    public class CompanyProfile : DbExecutor
    {
        /// <summary>
        /// Doubles single quotes so a value fits inside the quoted Name='{0}' filters, e.g. Dept's
        /// becomes Dept''s; null passes through as null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Takes the name at companyParams[groupType] and finds or creates that group under
        /// parentId; an existing match returns its first Id and adds no quota row.
        /// </summary>
        public decimal CCInsertGroup(decimal parentId, int groupType, string[] companyParams)
        {
            DataRow[] drsExisted = base.Select("CCT_GROUPS", "Name='{0}' AND GroupId={1}", EscapeFilterValue(companyParams[groupType]), parentId);
            if (base.IsEmpty(drsExisted))
            {
                DataRow drInserted = base.Insert("CCT_GROUPS",
                    new DbColFill("Name", companyParams[groupType]), new DbColFill("GroupId", parentId));

                base.Insert("FS_QUOTA", new DbColFill("Key_Service", "VOICEMAIL"),
                    new DbColFill("Key_Sid_Type", "GROUP"), new DbColFill("Key_Sid_Id", drInserted["Id"]));
                return (decimal)drInserted["Id"];
            }
            return (decimal)drsExisted[0]["Id"];
        }

        public void InsertVMUsers(decimal userId)
        {
            base.Insert("SST_VM_USER", new DbColFill("Id", userId));
        }

        public decimal InsertDataTels(decimal type, string name)
        {
            return (decimal)base.Insert("DATA_TELS",
                new DbColFill("Type", type), new DbColFill("Name", name))["Id"];
        }
        public decimal InsertDataUserTels(decimal telId, decimal groupId, decimal userId)
        {
            return (decimal)base.Insert("DATA_USER_TELS",
                new DbColFill("TelId", telId), new DbColFill("GroupId", groupId), 
                new DbColFill("UserId", userId))["Id"];
        }
        
        /// <summary>
        /// Finds a station by userId, or inserts one whose Name and Contact_pInfo are both the
        /// number and whose Flags_RESEND_MSG mirrors sip.
        /// </summary>
        public decimal CCInsertAutoStation(decimal userId, string stationNumber, bool sip)
        {
            DataRow[] drsExisted = base.Select("CCT_STATIONS", "UserId='{0}'", userId);
            if (base.IsEmpty(drsExisted))
            {
                DataRow drInserted = base.Insert("CCT_STATIONS",
                    new DbColFill("UserId", userId),
                    new DbColFill("Name", stationNumber), new DbColFill("Contact_pInfo", stationNumber),
                    new DbColFill("Flags_ACTIVE", true), new DbColFill("Owner_PortId", decimal.MinusOne), new DbColFill("Flags_RESEND_MSG", sip));
                if(sip)
                    drInserted["StationClass"] = "SIP";

                return (decimal)drInserted["Id"];
            }
            return (decimal)drsExisted[0]["Id"];
        }

        /// <summary>
        /// A new name gets the user row, then an SST_VM_USER row with the same Id, a type 0
        /// DATA_TELS row named like the user, a DATA_USER_TELS link with group -1, and a USER quota
        /// row; an existing name returns its first Id and adds none of these.
        /// </summary>
        public decimal CCInsertAutoUserData(decimal groupId, string Name)
        {
            DataRow[] drsExisted = base.Select("CCT_USERS", "Name='{0}' AND GroupId={1}", EscapeFilterValue(Name), groupId);
            if (base.IsEmpty(drsExisted))
            {
                DataRow drInserted = base.Insert("CCT_USERS",
                    new DbColFill("Name", Name), new DbColFill("GroupId", groupId), 
                    new DbColFill("InternalNumber", Name), new DbColFill("Pin", "1111"));
                decimal userId = (decimal)drInserted["Id"];
                InsertVMUsers(userId);
                decimal telId = InsertDataTels(decimal.Zero, Name);
                InsertDataUserTels(telId, decimal.MinusOne, userId);

                base.Insert("FS_QUOTA", new DbColFill("Key_Service", "VOICEMAIL"),
                    new DbColFill("Key_Sid_Type", "USER"), 
                    new DbColFill("Key_Sid_Id", (decimal)drInserted["Id"]));
                return userId;
            }
            return (decimal)drsExisted[0]["Id"];
        }

        /// <summary>
        /// The number's decimal text, e.g. 200 becomes "200", is used as both the user name and the
        /// station name, and the user's Id is returned.
        /// </summary>
        public decimal CCAutoInsertSIPStation(decimal StationNumber, decimal groupId, decimal  macAddr, decimal type)
        {
            decimal userId = CCInsertAutoUserData(groupId, StationNumber.ToString());
            CCInsertAutoStation(userId, StationNumber.ToString(), true);
            return userId;


        }
        public void CCAutoInsert(decimal NumberingPlanStartAVL, decimal StationsCntAVL,
            decimal NumberingPlanStartSIP, decimal StationsCntSIP,
            decimal NumberingPlanStartCornet, decimal StationsCntCornet, string Company, string Dept)
        {            
            decimal sNumber = NumberingPlanStartAVL;
            decimal groupId = decimal.MinusOne;

            // With a non-empty Company, a top-level group under -1 is made for it and Dept is
            // nested beneath it; otherwise Dept sits directly under -1.
            if (Company != null && !Company.Equals(String.Empty))
            {
                groupId = CCInsertGroup(decimal.MinusOne, 0, new string[] { Company});
            }
            groupId = CCInsertGroup(groupId, 0, new string[] { Dept });

                          
            // Runs from NumberingPlanStartSIP up to, but not including, start plus count, e.g.
            // start 200 and count 3 give 200, 201 and 202; a count of zero adds nothing.
            for (sNumber=NumberingPlanStartSIP; 
                 sNumber < NumberingPlanStartSIP+StationsCntSIP; 
                 sNumber++)
            {
                CCAutoInsertSIPStation(sNumber, groupId, 0,0);
                CCAutoInsertSIPStation(sNumber, groupId, 0,0);

            }            
        }
    }
}
