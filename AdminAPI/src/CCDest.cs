/*
 * Catalogue of call destination kinds. Each kind owns one bit of a 64-bit mask, and each TD_
 * constant ORs bits into the set of kinds allowed in one context. The static constructor fills
 * m_Dests, which maps an enum id to its text key, bit, CCDestType, id column and Par. It also
 * fills m_TableDests, whose positions are the Par values. GetDestTable, GetDestId and AddParams
 * read these lists, so both lists must keep their order. The AddToFastDataGrid helpers put a type
 * column and an id column into a grid, and each column is told the other's name and the allowed
 * mask.
 */
using System;
using System.Collections.Generic;
using CommonUtils;
using Wrapper;

namespace AdminAPI
{
	/// <summary>
	/// One destination kind. Par is an index into CCDest.m_TableDests and is looked up only when
	/// Type is StdPar. ToString returns the localized text of Text, not EnumId.
	/// </summary>
	public class CCDestDef
	{
		public string EnumId;
		public string Text;
		public ulong Mask;
		public CCDestType Type;
		public string IdName;
		public int Par;
		public override string ToString()
		{
			return National.GetText(Text);
		}
		public CCDestDef(string enumId,string text,ulong mask,CCDestType type,string id_name,int par)
		{
			EnumId=enumId;
			Text=text;
			Mask=mask;
			Type=type;
			Par=par;
			IdName=id_name;
		}
	}
	/// <summary>
	/// Describes one lookup table: its name, primary key, comma-separated column list, row filter
	/// and sort order. The five-argument constructor sets m_ColumnName to Name.
	/// </summary>
	public class CCDestTableDef
	{
		public string m_TableName;
		public string m_Pk;
		public string m_Columns;
		public string m_Filter;
		public string m_Order;
		public string m_ColumnName;
		public CCDestTableDef(string tableName,string pk,string columns,string filter,string order) : this(tableName,pk,columns,filter,order,"Name")
		{
		}
		public CCDestTableDef(string tableName,string pk,string columns,string filter,string order,string columnName)
		{
			m_TableName=tableName;
			m_Pk=pk;
			m_Columns=columns;
			m_Filter=filter;
			m_Order=order;
			m_ColumnName=columnName;
		}
	}
	public static class CCDest
	{
		/// <summary>
		/// Each kind owns one bit, from 0 through 34, and bits above 31 need a ulong. For example,
		/// TD_Disa &amp; CCDest.Disa is 0, because TD_Disa holds only bits 0, 8, 9, 23, 25 and 31,
		/// and Disa is bit 14.
		/// </summary>
		public const ulong Default = 1ul<<0;
		public const ulong Disabled = 1ul<<1;
		public const ulong Autoclip = 1ul<<2;
		public const ulong User = 1ul<<3;
		public const ulong Station = 1ul<<4;
		public const ulong Port = 1ul<<5;
		public const ulong RingGroup = 1ul<<6;
		public const ulong Bundle = 1ul<<7;
		public const ulong RouterNorm = 1ul<<8;
		public const ulong RouterComplex = 1ul<<9;
		public const ulong Address = 1ul<<10;
		public const ulong RingTab = 1ul<<11;
		public const ulong Origin = 1ul<<12;
		public const ulong Service = 1ul<<13;
		public const ulong Disa = 1ul<<14;
		public const ulong Bio = 1ul<<15;
		public const ulong EVoiceMail = 1ul<<16;
		public const ulong Modem = 1ul<<17;
		public const ulong Aux = 1ul<<18;
		public const ulong PortType = 1ul<<19;
		public const ulong StationType = 1ul<<20;
		public const ulong Group = 1ul<<21;
		public const ulong Any = 1ul<<22;
		public const ulong RouterSwitch = 1ul << 23;
		public const ulong VoiceMail = 1ul << 24;
		public const ulong Set = 1ul << 25;
		public const ulong White = 1ul << 26;
		public const ulong Black = 1ul << 27;
		public const ulong ObjCallBack = 1ul << 28;
		public const ulong NoEmailStation = 1ul << 29;
		public const ulong StatusControl = 1ul << 30;
		public const ulong RouterExt = 1ul << 31;
		public const ulong AcdGroup	= 1ul << 32;
		public const ulong ContactCenter = 1ul << 33;
		public const ulong HttpSmsCallBack = 1ul << 34;
		/// <summary>
		/// Union of the four router kinds: bits 8, 9, 23 and 31.
		/// </summary>
		public const ulong Router=CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RouterSwitch | CCDest.RouterExt;
		public const ulong TD_RingGroup=CCDest.Disabled | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Disa | CCDest.Bio | CCDest.StatusControl | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Bundle=CCDest.Default | CCDest.Disabled | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.VoiceMail | CCDest.StatusControl | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_Router and TD_RouterDef differ only in ObjCallBack, which only TD_Router contains.
		/// </summary>
		public const ulong TD_Router=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Origin | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Modem | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.ObjCallBack | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_RouterDef=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Origin | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Modem | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_RouterTxtDef is TD_RouterTxt without ObjCallBack, StatusControl and HttpSmsCallBack.
		/// TD_RouterTxt is the only mask here that includes HttpSmsCallBack.
		/// </summary>
		public const ulong TD_RouterTxt=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.Service | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.Set | CCDest.ObjCallBack | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter | CCDest.HttpSmsCallBack;
		public const ulong TD_RouterTxtDef=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.Service | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.Set | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_Disa holds the same bits as TD_Conference, and TD_DisaDef holds the same bits as
		/// TD_ContactCenter.
		/// </summary>
		public const ulong TD_Disa=CCDest.Default | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RouterSwitch | CCDest.Set | CCDest.RouterExt;
		public const ulong TD_DisaDef=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Group=CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.VoiceMail | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_RingTab=CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.VoiceMail | CCDest.StatusControl | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_Forwarding uses NoEmailStation in place of Station and is one of the masks that
		/// include Address. NoEmailStation's table entry, Par 18, filters out EMAIL stations.
		/// </summary>
		public const ulong TD_Forwarding=CCDest.Default | CCDest.Disabled | CCDest.User | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.Address | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.VoiceMail | CCDest.NoEmailStation | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_Properties and TD_PropertiesRing hold identical bits, and TD_ContactCenter is
		/// TD_Properties plus StatusControl.
		/// </summary>
		public const ulong TD_Properties=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_PropertiesRing=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Conference=CCDest.Default | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RouterSwitch | CCDest.Set | CCDest.RouterExt; //для конференций не посылается EVoiceMail
		public const ulong TD_ConferenceItem=CCDest.Default | CCDest.User | CCDest.Station | CCDest.Address;
		/// <summary>
		/// TD_EmailUser and TD_EmailPort hold identical bits.
		/// </summary>
		public const ulong TD_EmailUser=CCDest.Disabled | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.VoiceMail | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_EmailPort=CCDest.Disabled | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.VoiceMail | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Message=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.Service | CCDest.RouterSwitch | CCDest.Set | CCDest.ObjCallBack | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_CFExceptions and TD_Tels differ only in having Disabled versus Default. Together with
		/// TD_FWExceptionsDest, they are the masks that include White and Black.
		/// </summary>
		public const ulong TD_CFExceptions=CCDest.Disabled | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.VoiceMail | CCDest.White | CCDest.Black | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Set=CCDest.Default | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Modem | CCDest.Aux | CCDest.RouterSwitch | CCDest.Set | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Tels=CCDest.Default | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.VoiceMail | CCDest.White | CCDest.Black | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_ACRouter=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Origin | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_ACRouterAddress=CCDest.Default | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.RouterSwitch | CCDest.Set | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// TD_Identify, TD_FWExceptions and TD_RingPatterns draw on the type and group kinds
		/// PortType, StationType and Group. Only TD_Identify includes Any.
		/// </summary>
		public const ulong TD_Identify=CCDest.User | CCDest.Station | CCDest.Port | CCDest.PortType | CCDest.StationType | CCDest.Group | CCDest.Any;
		/// <summary>
		/// TD_FWExceptionsDest is TD_Forwarding without Address, plus White and Black.
		/// </summary>
		public const ulong TD_FWExceptionsDest=CCDest.Default | CCDest.Disabled | CCDest.User | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.VoiceMail | CCDest.White | CCDest.Black | CCDest.NoEmailStation | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_FWExceptions=CCDest.Default | CCDest.User | CCDest.Port | CCDest.PortType | CCDest.StationType | CCDest.Group | CCDest.NoEmailStation;
		public const ulong TD_RingPatterns=CCDest.User | CCDest.Station | CCDest.Port | CCDest.Address | CCDest.PortType | CCDest.StationType | CCDest.Group;
		public const ulong TD_Routing=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Modem | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.ObjCallBack | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_OutBio=CCDest.Default | CCDest.User | CCDest.Station | CCDest.Disa | CCDest.Bio | CCDest.Aux;
		public const ulong TD_InBio=CCDest.User | CCDest.Station | CCDest.Address;
		public const ulong TD_OCBDestRing=CCDest.Default | CCDest.Disabled | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.Service | CCDest.Disa | CCDest.RouterSwitch | CCDest.Set | CCDest.RouterExt;
		public const ulong TD_OCBDestRingOut=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_SmsNA=CCDest.Default | CCDest.Disabled | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.Origin | CCDest.RouterSwitch | CCDest.Set | CCDest.ObjCallBack | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_Emergency=CCDest.Disabled | CCDest.Port | CCDest.Bundle | CCDest.AcdGroup | CCDest.ContactCenter;
		public const ulong TD_ContactCenter=CCDest.Default | CCDest.Disabled | CCDest.Autoclip | CCDest.User | CCDest.Station | CCDest.Port | CCDest.RingGroup | CCDest.Bundle | CCDest.RouterNorm | CCDest.RouterComplex | CCDest.RingTab | CCDest.Service | CCDest.Disa | CCDest.Bio | CCDest.Aux | CCDest.RouterSwitch | CCDest.VoiceMail | CCDest.Set | CCDest.StatusControl | CCDest.RouterExt | CCDest.AcdGroup | CCDest.ContactCenter;
		/// <summary>
		/// Positions match the trailing index comments in the constructor. GetDestDef scans this
		/// list in order, so the first entry with a given EnumId wins.
		/// </summary>
		public static List<CCDestDef> m_Dests;
		/// <summary>
		/// The position of each entry is the Par value of the StdPar kinds that use it.
		/// </summary>
		public static List<CCDestTableDef> m_TableDests;
		/// <summary>
		/// Holds one table name, CCT_OBJECT_ALERTS.
		/// </summary>
		public static List<string> m_MaskedTablesDests;
		/// <summary>
		/// Runs once before CCDest is first used, so both lists are filled before any helper reads
		/// them.
		/// </summary>
		static CCDest()
		{
			m_Dests=new List<CCDestDef>();
			// Disabled-type kinds such as DEFAULT, DISABLED, ORIGIN, ANY, WHITE, BLACK and
			// EVOICEMAIL are not StdPar, so GetDestTable returns null for them, as it does for
			// ADDRESS and SERVICE.
			m_Dests.Add(new CCDestDef("DEFAULT","DEST_DEFAULT",CCDest.Default,CCDestType.Disabled,"",0));//0
			m_Dests.Add(new CCDestDef("DISABLED","DEST_DISABLED",CCDest.Disabled,CCDestType.Disabled,"",0));//1
			// AUTOCLIP uses Par 0, so the CCT_AC_ROUTERS table must stay first in m_TableDests.
			m_Dests.Add(new CCDestDef("AUTOCLIP","DEST_AUTOCLIP",CCDest.Autoclip,CCDestType.StdPar,"Id",0));//2
			m_Dests.Add(new CCDestDef("USER","DEST_USER",CCDest.User,CCDestType.StdPar,"Id",1));//3
			m_Dests.Add(new CCDestDef("STATION","DEST_STATION",CCDest.Station,CCDestType.StdPar,"Id",2));//4
			m_Dests.Add(new CCDestDef("PORT","DEST_PORT",CCDest.Port,CCDestType.StdPar,"Id",3));//5
			m_Dests.Add(new CCDestDef("RING_GROUP","DEST_RING_GROUP",CCDest.RingGroup,CCDestType.StdPar,"Id",4));//6
			m_Dests.Add(new CCDestDef("BUNDLE","DEST_BUNDLE",CCDest.Bundle,CCDestType.StdPar,"Id",5));//7
			m_Dests.Add(new CCDestDef("ROUTER","DEST_ROUTER",CCDest.RouterNorm,CCDestType.StdPar,"Id",6));//8
			m_Dests.Add(new CCDestDef("ADDRESS","DEST_ADDRESS",CCDest.Address,CCDestType.Address,"",0));//9
			m_Dests.Add(new CCDestDef("RING_TAB","DEST_RING_TAB",CCDest.RingTab,CCDestType.StdPar,"Id",7));//10
			m_Dests.Add(new CCDestDef("ORIGIN","DEST_ORIGIN",CCDest.Origin,CCDestType.Disabled,"",0));//11
			m_Dests.Add(new CCDestDef("SERVICE","DEST_SERVICE",CCDest.Service,CCDestType.Service,"",0));//12
			m_Dests.Add(new CCDestDef("DISA","DEST_DISA",CCDest.Disa,CCDestType.StdPar,"Id",8));//13
			// BIO and AUX are keyed by Cfg_Id rather than Id, and GetDestId returns that name.
			m_Dests.Add(new CCDestDef("BIO","DEST_BIO",CCDest.Bio,CCDestType.StdPar,"Cfg_Id",9));//14
			m_Dests.Add(new CCDestDef("EVOICEMAIL","DEST_EVOICEMAIL",CCDest.EVoiceMail,CCDestType.Disabled,"Id",0)); //15
			m_Dests.Add(new CCDestDef("MODEM","DEST_MODEM",CCDest.Modem,CCDestType.StdPar,"Id",10)); //16
			m_Dests.Add(new CCDestDef("AUX","DEST_AUX",CCDest.Aux,CCDestType.StdPar,"Cfg_Id",11));   //17
			m_Dests.Add(new CCDestDef("PORT_TYPE","DEST_PORT_TYPE",CCDest.PortType,CCDestType.StdPar,"Id",12)); //18
			m_Dests.Add(new CCDestDef("STATION_TYPE","DEST_STATION_TYPE",CCDest.StationType,CCDestType.StdPar,"Id",13)); //19
			m_Dests.Add(new CCDestDef("GROUP","DEST_GROUP",CCDest.Group,CCDestType.StdPar,"Id",14)); //20
			m_Dests.Add(new CCDestDef("ANY","DEST_ANY",CCDest.Any,CCDestType.Disabled,"",0)); //21
			// VOICEMAIL shares Par 1 with USER, so GetDestTable gives CCT_USERS for both.
			m_Dests.Add(new CCDestDef("VOICEMAIL","DEST_VOICEMAIL",CCDest.VoiceMail,CCDestType.StdPar,"Id",1)); //22
			m_Dests.Add(new CCDestDef("SET","DEST_SET",CCDest.Set,CCDestType.StdPar,"Id",15)); //23
			m_Dests.Add(new CCDestDef("WHITE","DEST_WHITE",CCDest.White,CCDestType.Disabled,"",0)); //24
			m_Dests.Add(new CCDestDef("BLACK","DEST_BLACK",CCDest.Black,CCDestType.Disabled,"",0)); //25
			m_Dests.Add(new CCDestDef("OBJCALLBACK","DEST_OBJCALLBACK",CCDest.ObjCallBack,CCDestType.StdPar,"Id",16)); //26
			m_Dests.Add(new CCDestDef("COMPLEX_ROUTER","DEST_COMPLEX_ROUTER",CCDest.RouterComplex,CCDestType.StdPar,"Id",17)); //27
			// From here on, Par values run 19 to 24. Par 18 is taken by the NoEmailStation entry
			// at the end, so Par order no longer follows list order.
			m_Dests.Add(new CCDestDef("STATUS_CONTROL","DEST_STATUS_CONTROL",CCDest.StatusControl,CCDestType.StdPar,"Id",19)); // 28
			m_Dests.Add(new CCDestDef("EXT_ROUTER","DEST_EXT_ROUTER",CCDest.RouterExt,CCDestType.StdPar,"Id",20)); // 29
			m_Dests.Add(new CCDestDef("SWITCH_ROUTER","DEST_SWITCH_ROUTER",CCDest.RouterSwitch,CCDestType.StdPar,"Id",21)); // 30
			m_Dests.Add(new CCDestDef("ACD_GROUP","DEST_ACD_GROUP",CCDest.AcdGroup,CCDestType.StdPar,"Id",22)); // 31
			m_Dests.Add(new CCDestDef("CONTACT_CENTER","DEST_CONTACT_CENTER",CCDest.ContactCenter,CCDestType.StdPar,"Id",23)); // 32
			m_Dests.Add(new CCDestDef("HTTPSMS_CALLBACK","DEST_HTTPSMS_CALLBACK",CCDest.HttpSmsCallBack,CCDestType.StdPar,"Id",24)); // 33
			// This entry reuses the EnumId STATION with the NoEmailStation bit and Par 18, the
			// filtered stations table. GetDestDef("STATION") returns the earlier entry with Par 2,
			// not this one.
			m_Dests.Add(new CCDestDef("STATION","DEST_STATION",CCDest.NoEmailStation,CCDestType.StdPar,"Id",18)); // 34

			// These three ids have mask 0 and CCDestType.None. ANDing them with any TD_ mask gives
			// 0, and GetDestTable returns null for them.
			m_Dests.Add(new CCDestDef("EMERGENCY","",0,CCDestType.None,"",0));
			m_Dests.Add(new CCDestDef("AUTOCLIP_REC","",0,CCDestType.None,"",0));
			m_Dests.Add(new CCDestDef("CONNECTOR","",0,CCDestType.None,"",0));

			m_TableDests=new List<CCDestTableDef>();
			// CCT_AC_ROUTERS passes Name explicitly as its column name, while the other entries
			// get Name from the five-argument constructor.
			m_TableDests.Add(new CCDestTableDef("CCT_AC_ROUTERS","","Name","","Name","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_USERS","","Name,InternalNumber","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_STATIONS","","Name,Contact_pInfo","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_PORTS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_RING_GROUPS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_BUNDLES","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_ROUTERS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_RING_TABS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("SST_DISAS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("SST_BIOS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("SST_MODEMS","","Name","","Name")); //10
			m_TableDests.Add(new CCDestTableDef("SST_AUXS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_PORT_TYPES","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_STATION_TYPES","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_GROUPS","","Name","","Name"));
			m_TableDests.Add(new CCDestTableDef("CCT_SETS","","Name","","Name")); //15
			m_TableDests.Add(new CCDestTableDef("SST_OBJCALLBACKS","","Name","","Name")); //16
			m_TableDests.Add(new CCDestTableDef("CCT_COMPLEX_ROUTERS","","Name","","Name")); //17
			// This is a second CCT_STATIONS entry, with a row filter that keeps stations whose
			// StationClass is not EMAIL. It backs NoEmailStation (Par 18).
			m_TableDests.Add(new CCDestTableDef("CCT_STATIONS","","Name,Contact_pInfo,StationClass","StationClass<>'EMAIL'","Name")); //18
			m_TableDests.Add(new CCDestTableDef("SST_STATUS_CONTROL_OBJECTS", "", "Name", "", "Name")); //19
			m_TableDests.Add(new CCDestTableDef("CCT_EXT_ROUTERS", "", "Name", "", "Name")); // 20
			m_TableDests.Add(new CCDestTableDef("CCT_SWITCH_ROUTERS", "", "Name", "", "Name")); // 21
			m_TableDests.Add(new CCDestTableDef("CCT_ACD_GROUPS", "", "Name", "", "Name")); // 22
			m_TableDests.Add(new CCDestTableDef("SST_CONTACT_CENTERS", "", "Name", "", "Name")); // 23
			m_TableDests.Add(new CCDestTableDef("SST_HTTPSMS_CALLBACKS", "", "Name", "", "Name")); // 24
			m_MaskedTablesDests=new List<string>();
			m_MaskedTablesDests.Add("CCT_OBJECT_ALERTS");
		}
		/// <summary>
		/// Registers every table in m_TableDests order and returns the par number of the first one.
		/// Index 0 is handled outside the loop only to capture that number. The static constructor
		/// always adds 25 tables, so index 0 exists.
		/// </summary>
		public static int AddParams(DbBasicView view)
		{
			int first_par=view.AddNeededPar(m_TableDests[0].m_TableName,m_TableDests[0].m_Pk,m_TableDests[0].m_Columns,m_TableDests[0].m_Filter,m_TableDests[0].m_Order);
			for (int i=1;i<m_TableDests.Count;++i)
				view.AddNeededPar(m_TableDests[i].m_TableName,m_TableDests[i].m_Pk,m_TableDests[i].m_Columns,m_TableDests[i].m_Filter,m_TableDests[i].m_Order);
			return first_par;
		}

		/// <summary>
		/// Linear scan that returns null for an unknown or null id and the first match when ids
		/// repeat.
		/// </summary>
		public static CCDestDef GetDestDef(string enumId)
		{
			foreach (CCDestDef def in m_Dests)
				if (def.EnumId == enumId) return def;
			return null;
		}

		public static string GetDestTable(string destType)
		{
			// Only StdPar kinds map to a table. For example, USER gives Par 1 and so CCT_USERS,
			// and BIO gives Par 9 and so SST_BIOS. ADDRESS, SERVICE, Disabled-type and unknown ids
			// give null.
			CCDestDef def=GetDestDef(destType);
			if (def!=null)
				if (def.Type==CCDestType.StdPar)
					return m_TableDests[def.Par].m_TableName;
				else
					return null;
			else
				return null;
		}

		public static string GetDestId(string destType)
		{
			// Returns IdName as stored, such as Cfg_Id for BIO and AUX, or null for an unknown id.
			CCDestDef def=GetDestDef(destType);
			if (def!=null)
				return def.IdName;
			else
				return null;
		}

		/// <summary>
		/// Derives both column names from one stem: the column Dest gives Dest_Type and Dest_Id.
		/// The type item gets the id column name, and the id item gets the type column name plus
		/// dest_par. With pos -1 both are appended. Otherwise the type column goes to pos and the
		/// id column to pos+1, keeping the two adjacent.
		/// </summary>
		public static void AddToFastDataGrid(DbAssignFastDataGrid grid,int pos,ulong mask,int dest_par,string caption_dest_type,string caption_dest_id,string column)
		{
			FastDataGridDestType dest_type=new FastDataGridDestType(column+"_Id",mask);
			dest_type.ColumnName=column+"_Type";
			dest_type.HeaderText=caption_dest_type;
			dest_type.Width=200;
			if (pos==-1)
				grid.m_Grid.Items.Add(dest_type);
			else
				grid.m_Grid.Items.Insert(pos,dest_type);
			
			FastDataGridDestId dest_id=new FastDataGridDestId(grid,dest_par,column+"_Type",mask);
			dest_id.ColumnName=column+"_Id";
			dest_id.HeaderText=caption_dest_id;
			dest_id.Width=200;
			if (pos==-1)
				grid.m_Grid.Items.Add(dest_id);
			else
				grid.m_Grid.Items.Insert(pos+1,dest_id);
		}
		/// <summary>
		/// Same as the overload above, but the caller gives both column names and no widths are
		/// set.
		/// </summary>
		public static void AddToFastDataGrid(DbAssignFastDataGrid grid,int pos,ulong mask,int dest_par,string caption_dest_type,string caption_dest_id,string column_type,string column_id)
		{
			FastDataGridDestType dest_type=new FastDataGridDestType(column_id,mask);
			dest_type.ColumnName=column_type;
			dest_type.HeaderText=caption_dest_type;
			if (pos==-1)
				grid.m_Grid.Items.Add(dest_type);
			else
				grid.m_Grid.Items.Insert(pos,dest_type);
			
			FastDataGridDestId dest_id=new FastDataGridDestId(grid,dest_par,column_type,mask);
			dest_id.ColumnName=column_id;
			dest_id.HeaderText=caption_dest_id;
			if (pos==-1)
				grid.m_Grid.Items.Add(dest_id);
			else
				grid.m_Grid.Items.Insert(pos+1,dest_id);
		}

		/// <summary>
		/// Adds only the type half of the pair. The id column it refers to by name is added
		/// separately.
		/// </summary>
		public static void AddToFastDataGridType(DbAssignFastDataGrid grid,int pos,ulong mask,string caption_dest_type,string column_type,string column_id)
		{
			FastDataGridDestType dest_type=new FastDataGridDestType(column_id,mask);
			dest_type.ColumnName=column_type;
			dest_type.HeaderText=caption_dest_type;
			if (pos==-1)
				grid.m_Grid.Items.Add(dest_type);
			else
				grid.m_Grid.Items.Insert(pos,dest_type);
		}

		/// <summary>
		/// Unlike the pair helpers, a non-negative pos puts the id column at pos itself, not at
		/// pos+1.
		/// </summary>
		public static void AddToFastDataGridId(DbAssignFastDataGrid grid,int pos,ulong mask,int dest_par,string caption_dest_id,string column_type,string column_id)
		{
			FastDataGridDestId dest_id=new FastDataGridDestId(grid,dest_par,column_type,mask);
			dest_id.ColumnName=column_id;
			dest_id.HeaderText=caption_dest_id;
			if (pos==-1)
				grid.m_Grid.Items.Add(dest_id);
			else
				grid.m_Grid.Items.Insert(pos,dest_id);
		}
	}
}
