using System;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// Kind of change passed to DbAssignCommon.SetData and DbWpfCommonSource.DbDataChanged.
    /// The callers spell the same four kinds in several ways; each spelling is an alias of one of
    /// Update, Delete, Insert and Clear. The names the callers use in one switch next to each other
    /// (CreateNew/ForceDelete, EvSet*) keep values of their own.
    /// </summary>
    public enum SetDataEventType
    {
        Update = 0,
        UPDATE = Update, update = Update, Udp = Update, UpdateRow = Update, Updated = Update,
        Modified = Update, MODIFIED = Update, Modify = Update, Changed = Update, CHANGED = Update,
        Changing = Update, ROW_UPDATE = Update, SDT_UPDATE = Update, eData = Update, Fixup = Update,
        SEDTchangeParent = Update,

        Delete = 1,
        DELETE = Delete, delete = Delete, Deleted = Delete, Removed = Delete, ROW_DELETE = Delete,
        SDT_DELETE = Delete,

        Insert = 2,
        INSERT = Insert, insert = Insert, Add = Insert, ADD = Insert, Added = Insert, NewRow = Insert,
        ROW_INSERT = Insert, SDT_INSERT = Insert, SDE_INSERT1 = Insert, CreateNew = Insert,

        Clear = 3,
        CLEAR = Clear, SDT_CLEAR = Clear, Reset = Clear, ResetData = Clear, Resetting = Clear,
        ExternalChange = Clear, New = Clear, SET_ALL = Clear, ROW_ROLLBACK = Clear,

        ForceDelete = 4,
        EvSetEmpty = 5,
        EvSetParent = 6,
        EvSetSelfSelect = 7,
        EvSetSelfCancel = 8,
    }

    /// <summary>
    /// One change of a row of a needed parameter's table. m_Row is the changed row (for Clear, a
    /// row of the cleared table is not available and m_Row is a detached new row of it).
    /// </summary>
    public class SetDataEvent : EventArgs
    {
        public DataRow m_Row;
        public SetDataEventType m_Type;

        public SetDataEvent(DataRow row, SetDataEventType type)
        {
            m_Row = row;
            m_Type = type;
        }
    }
}
