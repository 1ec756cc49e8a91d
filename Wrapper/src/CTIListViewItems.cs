/*
 * Defines list and tree items for routing views and the serializable routing filter preferences.
 * RoutingNode carries a trace record, type and text with a display brush, and hashes by its tree
 * position. RoutingPref starts with every per-field filter inactive and empty, call filtering and
 * CR-only on, and filter type Id.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using Wrapper.Trace;

namespace Wrapper
{
	internal class StpListViewItem : ListViewItem
	{
		public int m_Stp;
		public StpListViewItem()
		{}
	}

	internal class RoutingNode : TreeNode
	{
		public string m_Type;
		public string m_Text;	
		public Brush m_ForeBrush;
		public int m_NextCr, m_Cr;
		public TraceRecordBase m_TraceRec;
		public int m_Left;

		public RoutingNode(TraceRecordBase traceRec, string Type, string Text)
		{
			m_Type = Type;
			m_Text = Text;
			// The displayed text joins Type and Text with no separator. m_NextCr set to -1 means
			// no next value has been set.
			this.Text = Type + Text;
            

			m_ForeBrush = Brushes.Black;

			m_NextCr = -1;

			m_TraceRec = traceRec;
		}

		/// <summary>
		/// Packs Level into the low 16 bits and Index into the high 16 bits. For example, Level 2
		/// and Index 3 give 3 &lt;&lt; 16 + 2 = 196610. The hash changes whenever the node moves in
		/// the tree.
		/// </summary>
		public override int GetHashCode()
		{
			int numBytes = 2;
			UInt32 index1 = (UInt32)((1<<(Byte)(numBytes*8))-1);
			
			UInt32 index = (UInt32)Level & index1;
			UInt32 index2 = ((UInt32)Index & index1) << (numBytes*8);
			index += index2;

			return (int)index;
		}
	}

	[Serializable]
	public class RoutingPref
	{
		public RoutingSettings.FilterType m_FilterType;
		
		public bool m_CrActive;
		public string m_Cr;

		public bool m_PortActive;
		public string m_Port;

		public bool m_UserActive;
		public string m_User;

		public bool m_StationActive;
		public string m_Station;

		public bool m_VirtAddrActive;
		public string m_VirtAddr;

		public bool m_CallFilter;
		public bool m_CrOnly;

		public RoutingPref()
		{
			m_Cr = "";
			m_Port = "";
			m_User = "";
			m_Station = "";
			m_VirtAddr = "";


			m_CrOnly = true;
			m_CrActive = false;
			m_CallFilter = true;
			m_PortActive = false;
			m_UserActive = false;
			m_VirtAddrActive = false;

			m_FilterType = RoutingSettings.FilterType.Id;
		}
	}
}
