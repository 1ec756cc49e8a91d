/*
 * Defines trace-address types, each built from a manager, a trace record, a start time and a value
 * array passed straight to TraceAddress. Stp adds setters that mark m_Modified, link indices, and
 * a static join table shared by all instances. GetValue(uint) consults that table by Value[0] and
 * time before falling back to the base value. CCRDest reads Value[2] as a destination kind and
 * Value[1] as its id, resolves names from configuration tables, picks a brush from router or port
 * type, and keeps a list of extra text lines. CCRForw records a typed from/to pair.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;

using Wrapper.Trace;

namespace Wrapper
{
	internal class StpJoin
	{
		public int m_StpJoin;
		/// <summary>
		/// Stp.GetValue(uint) compares the query time only against m_FromTime; the constructor
		/// leaves m_ToTime null.
		/// </summary>
		public uint m_FromTime;
		public uint? m_ToTime;

		public StpJoin(int join, uint time)
		{
			m_StpJoin = join;
			m_FromTime = time;
			m_ToTime = null;
		}
	}

	internal class Stp : TraceAddress
	{
		/// <summary>
		/// Keyed by the int in an Stp's Value[0]. Because the table is static, an entry added for
		/// one Stp affects every Stp with the same first value.
		/// </summary>
		public static Dictionary<int, StpJoin> m_StpJoins =
            new Dictionary<int, StpJoin>();

		public string m_From;
		public int m_LastLink,
				   m_FirstLink;
		public bool m_WasLinked;

		private int? m_Port;
		private string m_Cpn;
		private string m_Clip;
		private int? m_St;
		private int? m_Usr;
		private int? m_PortType;
		private int? m_StType;

		public int? Port
		{
			get { return m_Port;  }
			set { m_Port = value; m_Modified = true; }
		}
		public string Cpn
		{
			get { return m_Cpn;  }
			set { m_Cpn = value; m_Modified = true; }
		}
		public string Clip
		{
			get { return m_Clip;  }
			set { m_Clip = value; m_Modified = true; }
		}
		public int? St
		{
			get { return m_St;  }
			set { m_St = value; m_Modified = true; }
		}
		public int? Usr
		{
			get { return m_Usr;  }
			set { m_Usr = value; m_Modified = true; }
		}
		public int? PortType
		{
			get { return m_PortType;  }
			set { m_PortType = value; m_Modified = true; }
		}
		public int? StType
		{
			get { return m_StType;  }
			set { m_StType = value; m_Modified = true; }
		}

		public Stp(TraceAnalyzerManager M, TraceRecordBase traceRec,
					uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{
			// -1 marks that no link index has been recorded yet.
			m_LastLink = -1;
			m_FirstLink = -1;
			m_WasLinked = false;
		}

		/// <summary>
		/// Equality depends only on the int in Value[0], so two Stp with the same first value are
		/// equal whatever their other fields hold. The cast requires Value[0] to be a boxed int.
		/// </summary>
		public override bool Equals(object obj)
		{
			Stp item = obj as Stp;

			if (item == null)
				return false;

			return (int)item.Value[0]==(int)Value[0];
		}

		public override int GetHashCode()
		{
 			// A null or empty value array gives -1, so all such items share one hash bucket.
 			// Otherwise the hash is the same Value[0] int that Equals compares, which keeps the
 			// two consistent.
 			if (m_Value == null)
				return -1;
			if (m_Value.Length == 0)
				return -1;
			
			return (int)m_Value[0];
		}

		public string PrintTime(TracePrintTimeFormat Type)
		{
			StringBuilder sTime = new StringBuilder();

				// Joins the start and end times with " : ", formatting each through the base
				// PrintTime(AddressTime, format) overload.
				sTime.AppendFormat("{0} : {1}",
				PrintTime(AddressTime.Start, Type),
				PrintTime(AddressTime.End, Type));

			return sTime.ToString();
		}

		public string PrintPort()
		{
			return Print("CCT_PORTS", m_Port);
		}

		public string PrintUser()
		{
			return Print("CCT_USERS", m_Usr);
		}

		public string PrintStation()
		{
			return Print("CCT_STATIONS", m_St);
		}

		public string PrintPortType()
		{
			return Print("CCT_PORT_TYPES", m_PortType);
		}

		public string GetPortType()
		{
				return null;
		}

		public string GetCR()
		{
			return PrintValue(0);
		}

		public Color GetPortColor()
		{
			// Looks up the StackId column of the CCT_PORTS row whose Id is m_Port, using a bare
			// "{0}" format. That stack name then selects the colour from AddressBrushes.
			string porttype = Print("CCT_PORTS", "Id",
										           "StackId",
										           "{0}",
										           m_Port);
			if (porttype == null || porttype == "")
				return Color.Black;
				
			return AddressBrushes.GetAddressColor(porttype);
		}

		/// <summary>
		/// Returns the joined value when a join entry exists for Value[0] and started at or before
		/// time. Otherwise it returns the base value. For example, an entry with m_FromTime 100 and
		/// join 7 gives 7 for time 150 and the base value for time 50.
		/// </summary>
		public int? GetValue(uint time)
		{
			if (m_StpJoins.ContainsKey((int)Value[0]))
			{
				StpJoin item = m_StpJoins[(int)Value[0]];
				if (item.m_FromTime <= time)
				{
					return item.m_StpJoin;
				}
			}

			return base.GetValue();
		}

		/// <summary>
		/// This overload never consults m_StpJoins.
		/// </summary>
		public override int? GetValue()
		{
			return base.GetValue();
		}
	}

	internal class VirtAddr : TraceAddress
	{
		public VirtAddr(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}
	}

	internal class CCRDest : TraceAddress
	{
		/// <summary>
		/// Extra description lines. For ROUTER, BUNDLE and RING_TAB, PrintExtra treats entry 0 as a
		/// record id.
		/// </summary>
		protected List<string> m_Extra;
		private int m_VirtPort;

		public int VirtPort
		{
			get { return m_VirtPort;  }
			set { m_VirtPort = value; }
		}

		public CCRDest(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{
			m_Extra = new List<string>();
		}

		public virtual string PrintType()
		{
			if (Value[2] == null)
				return null;

			return (string)Value[2];
		}

		public string PrintText()
		{
			return Print();
		}

		/// <summary>
		/// Value[2] selects the table that resolves the id in Value[1]. ROUTER and PORT also append
		/// a second column, RouterType or StackId, with a label. Unknown kinds print Value[1] as it
		/// stands, and "FW" prints it as a string. The result is wrapped in brackets, with the
		/// start time added when the preferences show object times.
		/// </summary>
		public virtual string Print()
		{
			if (Value[2] == null)
				return null;

			string destType = (string)Value[2];
			string printOut = "";

			switch (destType)
			{
			case "ROUTER":
				printOut  = Print("CCT_ROUTERS", Value[1]);
				printOut += Print("CCT_ROUTERS", "Id", "RouterType",
									", RouterType: {0}", Value[1], "");
				break;
			case "USER":
				printOut =  PrintName("CCT_USERS", Value[1]);
				break;
			case "STATION":
				printOut = PrintName("CCT_STATIONS", Value[1]);
				break;
			case "PORT":
				printOut = Print("CCT_PORTS", Value[1]);
				printOut += Print("CCT_PORTS", "Id", "StackId",
								", StackId: {0}", Value[1], "");
				break;
			case "RING_TAB":
				printOut = PrintName("CCT_RING_TABS", Value[1]);
				 break;
			case "RING_GROUP":
				printOut = PrintName("CCT_RING_GROUPS", Value[1]);
				break;
			case "BUNDLE":
				printOut = PrintName("CCT_BUNDLES", Value[1]);
				break;
			case "SET":
				printOut = PrintName("CCT_SETS", Value[1]);
				break;
			case "DISA":
				printOut = PrintName("SST_DISAS", Value[1]);
				break;
			case "MODEM":
				printOut = PrintName("SST_MODEMS", Value[1]);
				break;
			case "BIO":
				printOut = PrintName("SST_BIOS", "Cfg_Id", Value[1]);
				break;
			case "AUX":
				printOut = PrintName("SST_AUXS", "Cfg_Id", Value[1]);
				break;
			case "OBJCALLBACK":
				printOut = PrintName("SST_OBJCALLBACKS", Value[1]);
				break;
			case "FW":
				printOut = (string)Value[1];
				break;
			case "AUTOCLIP":
				printOut = PrintName("CCT_AC_ROUTERS", Value[1]);
				break;
			case "COMPLEX_ROUTER":
				printOut = PrintName("CCT_COMPLEX_ROUTERS", Value[1]);
				break;
			case "HTTPSMS_CALLBACK":
				printOut = PrintName("SST_HTTPSMS_CALLBACKS", Value[1]);
				break;
			default:
				printOut = Value[1].ToString();
				break;
			}

			if (m_Tm.m_Preferences.m_ShowTimesForObjects)
				return string.Format("[{0} : {1}]",
					printOut, m_Tm.FormatTraceTime(StartTime, m_Tm.m_Preferences.m_TimeType));
			else
				return string.Format("[{0}]", printOut);
		}

		/// <summary>
		/// Returns an array the size of m_Extra. ROUTER fills every slot. BUNDLE and RING_TAB fill
		/// only slot 0 and leave the rest null. Other kinds return null. For example, ROUTER extras
		/// ["Default", "x"] give ["Router rec : Default", "x"].
		/// </summary>
		public virtual string[] PrintExtra()
		{
			if (m_Extra == null)
			{
				return null;
			}

			string destType = (string)Value[2];
			string[] printOut = new string[m_Extra.Count];

			switch (destType)
			{
			case "ROUTER":
				if (m_Extra.Count>0)
				{
					if (m_Extra[0] != "Default")
						printOut[0] = string.Format("Router rec, Id: {0} ", m_Extra[0]);
					else
						printOut[0] = "Router rec : Default";

					for (int i=1; i<m_Extra.Count; i++)
						printOut[i] = m_Extra[i];
				}
				break;
			case "BUNDLE":
				if (m_Extra.Count > 0)
					printOut[0] = string.Format("Bundle rec, Id : {0}",
												m_Extra[0]);
				break;
			case "RING_TAB":
				if (m_Extra.Count > 0)
					printOut[0] = string.Format("Ring tab rec, Id : {0}",
												m_Extra[0]);
				break;
			default:
				printOut = null;
				break;
			}

			return printOut;
		}

		/// <summary>
		/// ROUTER is coloured by its RouterType and PORT by its StackId. Each of those values must
		/// match a key in AddressBrushes to get a colour other than black. Fallback paths return
		/// the shared Brushes.Black, while matched paths return a new SolidBrush.
		/// </summary>
		public virtual Brush GetBrush()
		{
			if (Value[2] == null)
				return Brushes.Black;

			string destType = (string)Value[2];
			switch (destType)
			{
			case "ROUTER":
				object routerTypeIdobj = GetColumnVal("CCT_ROUTERS", "Id",
													"RouterType", Value[1]);
				if (routerTypeIdobj == null)
					return Brushes.Black;
				string routerType = routerTypeIdobj.ToString();
				
				return AddressBrushes.GetAddressBrush(routerType);
				
			case "PORT":
				object porttypeidobj = GetColumnVal("CCT_PORTS", "Id",
													"StackId", Value[1]);
				if (porttypeidobj == null)
					return Brushes.Black;
				string porttype = porttypeidobj.ToString();
				return AddressBrushes.GetAddressBrush(porttype);
			default:
				return Brushes.Black;			
			}
		}

		/// <summary>
		/// Unlike PrintType, this returns an empty string rather than null when no kind is set.
		/// </summary>
		public virtual string GetCCType()
		{
			if (m_Value[2] != null)
			{
				return (string)m_Value[2];
			}
			return "";
		}

		public void AddExtra(string Extra)
		{
			m_Extra.Add(Extra);
		}

		/// <summary>
		/// An index past the end appends instead of padding. For example, with one entry,
		/// SetExtra(s, 5) stores s at index 1.
		/// </summary>
		public void SetExtra(string Extra, int Idx)
		{
			if (Idx < m_Extra.Count)
			{
				m_Extra[Idx] = Extra;
			}
			else
			{
				m_Extra.Add(Extra);
			}
		}

		/// <summary>
		/// Replaces the first entry that starts with Prefix, otherwise appends. This keeps one
		/// updatable line per prefix.
		/// </summary>
		public void AddExtra(string Extra, string Prefix)
		{
			if (m_Extra == null) return;

			for (int i=0; i<m_Extra.Count; i++)
			{
				// Test exists.
				if (m_Extra[i].StartsWith(Prefix))
				{
					m_Extra[i] = Extra;
					return;
				}
			}
			m_Extra.Add(Extra);
		}

		/// <summary>
		/// An index outside the list is ignored, so nothing is appended.
		/// </summary>
		public void AppendExtra(string Extra, int Idx)
		{
			if (Idx < m_Extra.Count)
			{
				m_Extra[Idx] += Extra;
			}
		}
		
		/// <summary>
		/// Returns true only when no extra lines have been added.
		/// </summary>
		public bool IsNullExtra()
		{
			return m_Extra.Count == 0;
		}
	}

	/// <summary>
	/// Records a forward from one typed id to another. The four-argument Equals compares all four
	/// fields by value; it is an overload and does not override object.Equals.
	/// </summary>
	internal class CCRForw
	{
		public string m_FromType;
		public int m_FromId;
		public string m_ToType;
		public int m_ToId;

		public CCRForw(string fromType, int fromId, string toType, int toId)
		{
			m_FromType = fromType;
			m_FromId = fromId;
			m_ToType = toType;
			m_ToId = toId;
		}

		public bool Equals(string fromType, int fromId, string toType, int toId)
		{
			return (fromId ==m_FromId && fromType==m_FromType &&
					toId ==m_ToId && m_ToType == toType);
		}
	}

	internal class CCRoute : TraceAddress
	{
		public CCRoute(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}
	}

	internal class CCStation : TraceAddress
	{
		public CCStation(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}
	}

	internal class CCRUser : CCRDest
	{
		public CCRUser(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}
	}

	internal class CCRFw : CCRDest
	{
		public CCRFw(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}

		/// <summary>
		/// Prints the raw Value[2] with no table lookup, brackets or time. PrintType is fixed to
		/// "FW".
		/// </summary>
		public override string Print()
		{
			return (string)Value[2];
		}

		public override string PrintType()
		{
			return "FW";
		}
	}

	internal class CCUser : TraceAddress
	{
		public CCUser(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}
	}

	internal class CCPort : TraceAddress
	{
		public CCPort(TraceAnalyzerManager M, TraceRecordBase traceRec,
						uint start_time, object[] value)
			: base(M, traceRec, start_time, value)
		{}
	}
}
