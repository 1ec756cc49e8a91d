/*
 * Mirrors a playlist-files data view into a WinForms ListView. SetData, which Update also calls,
 * rebuilds every item from the view's rows and keeps each DataRow in the item's Tag. It ignores
 * events of type Added. Column positions come from the static PLFIndices class, which is filled
 * once from the first table seen.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZaldeDex.Common;
using Wrapper;

namespace ZaldeDex.Sources.FileList
{
	public class AssignMP3PlayList : DbAssignCommon
	{
		private ListView m_listView;
		private int m_mp3Files;

		public AssignMP3PlayList(DbBasicView view, ListView listView, int mp3FilesPar)
			: base(view)
		{
			m_listView = listView;
			// The throw comes before AddPar, so a null list view leaves no parameter registered.
			if (m_listView == null)
				throw new NullReferenceException("Parameter 'listView' is null!");

            m_mp3Files = AddPar(mp3FilesPar, true,
                new DbAssignColumn("PlayListId", typeof(decimal)),
                new DbAssignColumn("Priority", typeof(decimal)),
                new DbAssignColumn("pFileName", typeof(string))
                );
        }

		private ListViewItem CreateLVI(System.Data.DataRow row)
		{
			return new ListViewItem(Utils.GetValueFromDBObject<string>(row[(int)PLFIndices.pFileName], "")) { ImageIndex = 0, Tag = row };
		}

        public void Update()
        {
            SetData(null);
        }

        /// <summary>
        /// Because this flag is static, the fill runs once per process for all instances. Every
        /// later table is therefore assumed to have the same column layout.
        /// </summary>
        static bool indicesHelperFilled = false;
        public override void SetData(SetDataEvent e)
        {
            DataView dv = GetPar(m_mp3Files);
            if (!indicesHelperFilled && dv != null)
            {
                // PLFIndices fields start at -1, so CreateLVI depends on this fill having run
                // first.
                IndicesFiller.Fill(dv.Table, typeof(PLFIndices));
                indicesHelperFilled = true;
            }

            if (e != null && e.m_Type == SetDataEventType.Added)
            {
                return;
            }

            ListViewItem[] arrayLVS = null;

            // For three rows, the old items are cleared and three new ones are built and added in
            // a single AddRange call.
            if (dv.Count > 0)
            {
                m_listView.Items.Clear();
                arrayLVS = new ListViewItem[dv.Count];                    
                int i = 0;
                foreach (DataRowView row in dv)
                {
                    arrayLVS[i] = CreateLVI(row.Row);
                    i++;
                }
                m_listView.Items.AddRange(arrayLVS);
            }
            else if (dv.Count == 0)
            {
                m_listView.Items.Clear();
            }
        }
	}

    public static class PLIndices
    {
        public static int PlayListId = -1;
        public static int pName = -1;
    }

    public static class PLFIndices
    {
        public static int PlayListId = -1;
        public static int FileId = -1;
        public static int pFileName = -1;
        public static int Priority = -1;
        public static int Duration = -1;
    }

}
