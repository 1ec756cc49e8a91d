/*
 * A list view row that carries a source's type, subtype, data row, table name and edit flags.
 * Through IDbXmlStruct it exposes only its type and id, and only for reading. The id is taken from
 * the first column of the bound row.
 */
using System;
using System.Windows.Forms;
using System.Data;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sources
{
    public class SourcesListItem : ListViewItem, IDbXmlStruct
    {
        public bool CanChange
        {
	        get
	        {
		        return canChange;
	        }
	        internal set
	        {
		        canChange = value;
	        }
        }
        /// <summary>
        /// Starts true, but both constructors overwrite it with their canChange argument through
        /// Initialize.
        /// </summary>
        private bool canChange = true;

        #region Member variables
        private SourceType m_type;
        private DataRowView m_data;
        #endregion


        #region Constructors
        /// <summary>
        /// Without a subtype argument, SubType is set to String.Empty.
        /// </summary>
        public SourcesListItem(string text, ListViewGroup group, SourceType sourceType,
            DataRowView data, bool canChange, bool canChangeName, string tableName)
            : base(text, group)
        {
            Initialize(sourceType, String.Empty, data, canChange, canChangeName, tableName);
        }

        public SourcesListItem(string text, ListViewGroup group, SourceType sourceType,
            string subType, DataRowView data, bool canChange, bool canChangeName, string tableName)
            : base(text, group)
        {
            Initialize(sourceType, subType, data, canChange, canChangeName, tableName);
        }

        #endregion


        #region Methods
        private void Initialize(SourceType sourceType, string subType, DataRowView data, bool canChange, bool canChangeName, string tableName)
        {
            m_type = sourceType;
            m_data = data;
            this.canChange = canChange;
            CanChangeName = canChangeName;
            TableName = tableName;
            SubType = subType;
        }
        #endregion




        #region Properties
        public decimal Id
        {
            get
            {
                // -1 stands for no bound row or a row detached from its table.
                if (m_data == null || m_data.Row.RowState == DataRowState.Detached)
                    return -1;

                // Unboxes the first column as decimal, which throws if that column holds another
                // type.
                return (decimal)m_data[0];
            }
        }

        public SourceType SrcType
        {
            get
            {
                return m_type;
            }
            internal set
            {
                m_type = value;
            }
        }

        public string SubType { get; private set; }

        public System.Data.DataRowView Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }


        public bool CanChangeName { get; private set; }

        public string TableName { get; private set; }

        #endregion


        #region IDbXmlStruct implementation
        public object Get(string member)
        {
            switch (member)
            {
                case "SourceType":
                    // Returns the type in its database form from SourceTypeHelper, not the enum
                    // name.
                    return SourceTypeHelper.SourceType2DbEnum(m_type);
                case "Id":
                    return this.Id;
            }

            // Any other member name gives null; Has reports exactly these two names.
            return null;
        }

        public void Set(string member, object value)
        {
            // Always throws: the item can only be read through this interface.
            throw new Exception("cannot set properties for SourceListItem, because it's read only!");
        }

        public bool Has(string member)
        {
            if (member == "SourceType" || member == "Id")
                return true;

            return false;
        } 
        #endregion
    }
}
