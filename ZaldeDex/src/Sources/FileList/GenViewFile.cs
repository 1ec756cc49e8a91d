/*
 * Adapts a data row to the IListFile interface in two shapes. GenViewFile reads and writes fields
 * of the row at column positions held in GVFIndices. GenViewFileLVI is a ListView item that
 * forwards each member to a GenViewFile and adds the duration as a subitem.
 */
using System.Data;
using System.Windows.Forms;

namespace ZaldeDex.Sources.FileList
{
	public class GenViewFile : IListFile
	{
		public DataRow Row { get; set; }
		public decimal ListId
		{
			get { return (decimal)Row[(int)GVFIndices.GenViewId]; }
			set { Row[(int) GVFIndices.GenViewId] = value; }
		}
		/// <summary>
		/// Writes to FileId and Priority are ignored, and Priority always reads 0.
		/// </summary>
		public decimal FileId
		{
			get { return (decimal)Row[(int)GVFIndices.GenViewFileId]; } 
			set { }
		}

        public decimal Priority
        {
            get { return 0; }
            set { }
        }

        public string GetRawName()
        {
            return Description;
        }

		public string Description
		{
			get { return (string)Row[(int)GVFIndices.pDescription]; }
			set { Row[(int)GVFIndices.pDescription] = value; }
		}

        public int Duration
        {
            // The column holds a decimal number of seconds, and the int cast drops any fraction.
            get { return (int)(decimal)Row[(int)GVFIndices.Duration]; } 
        }

		public GenViewFile(System.Data.DataRow row)
		{
			Row = row;
		}

		public string Text
		{
			get { return this.ToString(); }
			set { }
		}

		/// <summary>
		/// Returns a new list item over the same row, not a copy of the row.
		/// </summary>
		public IListFile CloneListFile()
		{
			return new GenViewFileLVI(Row);
		}
	}

	public class GenViewFileLVI : ListViewItem, IListFile
	{
		IListFile ilf;
		public DataRow Row
		{
			get { return ilf.Row; }
			set { ilf.Row = value; }
		}
		public decimal ListId
		{
			get { return ilf.ListId; }
			set { ilf.ListId = value; }
		}
		public decimal FileId
		{
			get { return ilf.FileId; }
			set { }
		}

        public decimal Priority
        {
            get { return ilf.Priority; }
            set { }
        }

        public string GetRawName()
        {
            return ilf.GetRawName();
        }

		public string Description 
		{ 
			get { return ilf.Description; }
			set { ilf.Description = value; }
		}

		private GenViewFileLVI(GenViewFile gvf)
		{
			ilf = gvf;
			base.Text = Description;

            // For a Duration of 125 the subitem reads "2:05"; the backslash escapes the colon in
            // the custom TimeSpan format.
            System.TimeSpan d = new System.TimeSpan(0, 0, (int)(decimal)ilf.Row[(int)GVFIndices.Duration]);
            base.SubItems.Add(d.ToString("m\\:ss"));
        }

		public GenViewFileLVI(System.Data.DataRow row)
			: this(new GenViewFile(row))
		{ }

		public override string ToString()
		{
			return Description;
		}

		/// <summary>
		/// Hides ListViewItem.Text. Through this type or IListFile it returns Description and
		/// ignores writes, while the list shows the base Text set in the constructor.
		/// </summary>
		public string Text
		{
			get { return this.ToString(); }
			set { }
		}

        public int Duration 
        {
            get { return (ilf as GenViewFile).Duration; }
        }

		public IListFile CloneListFile()
		{
			return new GenViewFileLVI(ilf as GenViewFile);
		}
	}

}
