/*
 * Base for trace analyzers. In its setup, a subclass registers the trace ids it handles
 * (optionally with callbacks), the control and preference types it uses, the database columns it
 * needs and the analyzer types it depends on. The virtual Init, Start, Analyze, Display,
 * LoadSettings and Stop hooks are left empty for subclasses to override. Every analyzer reaches
 * one shared address store through the manager m_Tm. The GetAddress and CreateAddress helpers look
 * up, create or refresh TraceAddress objects in that store, stamping each with the record time and
 * attaching the record id.
 */
using CommonUtils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Wrapper.Trace;

namespace Wrapper
{
    abstract class TraceAnalyzer
    {
        public delegate void AddressCreated(TraceAddress Addr);

        public readonly string m_Text;

        public Type m_SettingsType;
        protected TraceAnalyzerControl m_SettingsControl;

        protected Type m_PreferencesType;

        protected TraceAnalyzerDependencies m_Dependencies;

        /// <summary>
        /// When true, TraceAnalyzerDependencies.Compute leaves this analyzer out of the run order
        /// unless the run has a database.
        /// </summary>
        protected bool m_NeedDb=false;

        public Type m_DisplayType;
        private TraceAnalyzerControl m_DisplayControl;
        protected Label m_StatusLabel;

        /// <summary>
        /// Manager shared by all analyzers. Every address lookup and creation below goes through
        /// its m_AllAddress store, so it must be set before any GetAddress or CreateAddress call.
        /// </summary>
        public TraceAnalyzerManager m_Tm;
        /// <summary>
        /// Position in the run order. -1 means not placed; Compute resets it to -1 and then assigns
        /// 0, 1, 2 and so on in dependency order.
        /// </summary>
        public int m_Order=-1;
        public string m_ActFileName;

        /// <summary>
        /// Handed to each address in AddAddress, so its Print and GetColumnVal lookups can reach
        /// database tables.
        /// </summary>
        public DbAccessor m_Accessor;

        /// <summary>
        /// Null until the first AddNeededDbColumns call.
        /// </summary>
        public List<DbTableDef> m_DbTables;

        /// <summary>
        /// Null until the first AddTraceIds or AddTraceId call; GetTraceIdCallback assumes it
        /// already exists.
        /// </summary>
        public TraceAnalyzerTraceIds m_TraceIds;

        public TraceAnalyzerControl SettingsControl
        {
            get { return m_SettingsControl; }
            set { m_SettingsControl = value; }
        }

        public Type PreferencesType
        {
            get { return m_PreferencesType; }
        }

        public TraceAnalyzerDependencies Dependencies
        {
            get { return m_Dependencies; }
            set { m_Dependencies = value; }
        }

        public bool NeedDb
        {
            get { return m_NeedDb; }
            set { m_NeedDb = value; }
        }

        public TraceAnalyzerControl DisplayControl
        {
            get { return m_DisplayControl; }
            set { m_DisplayControl = value; }
        }

        public Label StatusLabel
        {
            get { return m_StatusLabel; }
            set { m_StatusLabel = value; }
        }

        public TraceAnalyzer(string text)
        {
            m_Text = text;
        }

        public virtual void Analyze(TraceRecordBase record)
        {
        }

        public virtual void Init()
        {
        }

        public virtual void Start()
        { 
        }

        public virtual void Display()
        { 
        }

        public virtual void LoadSettings(Object Pref)
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Only a type whose immediate base class is TraceAnalyzerControl passes. A control that
        /// derives through an intermediate class throws here.
        /// </summary>
        public void AddSettingsControl(Type Control)
        {
            if(Control.BaseType == typeof(TraceAnalyzerControl))
            {
                m_SettingsType = Control;
            }
            else
            {
                throw new SystemException(String.Format("Type {0} must inherit from TraceAnalyzerControl but inherites from {1}",Control.ToString(), Control.BaseType.ToString()));
            }
        }

        /// <summary>
        /// Same direct-base rule as AddSettingsControl.
        /// </summary>
        public void AddDisplayControl(Type Control)
        {
            if (Control.BaseType == typeof(TraceAnalyzerControl))
            {
                m_DisplayType = Control;
            }
            else
            {
                throw new SystemException(String.Format("Type {0} must inherit from TraceAnalyzerControl but inherites from {1}", Control.ToString(), Control.BaseType.ToString()));
            }
        }

        public void AddPreferences(Type Type)
        {
            m_PreferencesType = Type;
        }

        /// <summary>
        /// Each call appends one table/columns pair. Repeated calls for the same table add separate
        /// entries.
        /// </summary>
        public void AddNeededDbColumns(string Table,string Columns)
        {
            if (m_DbTables == null)
                m_DbTables = new List<DbTableDef>();
            m_DbTables.Add(new DbTableDef(Table, Columns));
        }

        /// <summary>
        /// Writes pref as XML to a config file named after the class, e.g. an analyzer whose
        /// default ToString is "Wrapper.CallAnalyzer" saves to "CallAnalyzer.xml". Nothing is
        /// written when no preferences type was registered.
        /// </summary>
        protected void SaveSettings(Object pref)
        {
            string name = GetName(this);
            if (name == null  || m_PreferencesType == null)
                return;
            string path = WrapperMain.m_AppStorage.GetConfigFilePath(name + ".xml");
            Serializer.Serialize(m_PreferencesType, path, pref);
        }

        /// <summary>
        /// Registers ids without callbacks. Names the manager cannot resolve, and ids already
        /// registered, are dropped by TraceAnalyzerTraceIds.
        /// </summary>
        public void AddTraceIds(params string[] Ids)
        {
            if (m_TraceIds == null)
                m_TraceIds = new TraceAnalyzerTraceIds(this);
            m_TraceIds.Add(Ids);
        }

        public void AddTraceId(string Id, OnTraceRecord Callback)
        {
            if (m_TraceIds == null)
                m_TraceIds = new TraceAnalyzerTraceIds(this);
            m_TraceIds.Add(Id, Callback);
        }

        /// <summary>
        /// Returns null when the id has no callback.
        /// </summary>
        public OnTraceRecord GetTraceIdCallback(int Id)
        {
            return m_TraceIds.GetCallback(Id);
        }

        /// <summary>
        /// Only direct subclasses of TraceAnalyzer are accepted, and a type already listed is
        /// ignored. m_Dependencies must have been assigned first, because this method does not
        /// create it.
        /// </summary>
        public void AddDependencies(Type AnalyzerType)
        {
            if(AnalyzerType.BaseType != typeof(TraceAnalyzer))
            {
                throw new SystemException(string.Format("'{0}' does not derive from TraceAnalyzer class.", AnalyzerType));
            }
            m_Dependencies.Add(AnalyzerType);
        }

        public TraceAddress GetAddress(int Id)
        {
            return GetAddressById(Id);
        }

        /// <summary>
        /// Pure lookup of an address of this type with matching values. Nothing is created, timed
        /// or linked.
        /// </summary>
        public TraceAddress GetAddress(Type AddressType, params object[] Value)
        {
            if(AddressType == null)
            {
                throw new SystemException("Type cannot be null.");
            }
            return m_Tm.m_AllAddress.GetAddressByTypeAndValue(AddressType, null, Value);
        }

        /// <summary>
        /// These convenience overloads forward to the full version with a null status and discard
        /// the elapsed time.
        /// </summary>
        public TraceAddress GetAddress(Type AddressType, TraceRecordBase Rec, params object[] Value)
        {
            uint tmp = 0;
            return GetAddress(AddressType, Rec, null,null,out tmp, Value);
        }

        public TraceAddress GetAddress(Type AddressType, TraceRecordBase Rec,
                                        AddressCreated Created, params object[] Value)
        {
            uint tmp = 0;
            return GetAddress(AddressType, Rec, Created,null,out tmp, Value);
        }

        public TraceAddress GetAddress(Type AddressType, TraceRecordBase Rec,
                                        AddressCreated Created, string Status, params object[] Value)
        {
            uint tmp = 0;
            return GetAddress(AddressType, Rec, Created, Status, out tmp, Value);
        }

        /// <summary>
        /// Find-or-create. On a miss, a new address is built through the constructor taking
        /// (TraceAnalyzerManager, TraceRecordBase, uint, object[]), so every address type used here
        /// must declare exactly that constructor. A new address reports DiffTime 0.
        /// </summary>
        public TraceAddress GetAddress(Type AddressType, TraceRecordBase Rec, 
                                        AddressCreated Created,string Status, out uint DiffTime, params object[] Value)
        {
            if (AddressType == null)
            {
                throw new SystemException("Type cannot be null.");
            }
            if(Rec == null)
            {
                throw new SystemException("TraceRecord cannot be null.");
            }
            TraceAddress Address = m_Tm.m_AllAddress.GetAddressByTypeAndValue(AddressType, null, Value);
            DiffTime = 0;
            if (Address == null)
            {
                Address = AddressType.GetConstructor(new Type[] { typeof(TraceAnalyzerManager), typeof(TraceRecordBase), 
                                    typeof(uint), typeof(Object[])}).Invoke(new Object[] {m_Tm, Rec, Rec.Time, 
                                    Value }) as TraceAddress;
                //Status is CREATED at creation
                Address.Status = "CREATED";
                Address.Time = Rec.Time;
                AddAddress(Address);
                Address.LinkTraceRecord(Rec);
            }
            else
            {
                // For an existing address, a null Status keeps the current status. DiffTime is the
                // time since the address was last touched: Time 1000 with Rec.Time 1250 gives
                // DiffTime 250, and Time becomes 1250.
                if(Status != null)
                    Address.Status = Status;
                DiffTime = Rec.Time - Address.Time;
                Address.Time = Rec.Time;
                Address.LinkTraceRecord(Rec);
            }
            return Address;
        }

        public TraceAddress[] GetAddress(Type AddressType)
        {
            return GetAddress(AddressType, false, false,null);
        }

        /// <summary>
        /// Returns null rather than an empty array when no id is found. With RemoveModified true,
        /// each returned address has its Modified flag cleared; otherwise the flag is left as it
        /// was.
        /// </summary>
        public TraceAddress[] GetAddress(Type AddressType, bool OnlyModified,bool RemoveModified,params object[] Value)
        {
            List<int> Addrs = m_Tm.m_AllAddress.GetAddressIdsByType(AddressType, OnlyModified);
            if (Addrs == null || Addrs.Count == 0)
                return null;
            int i = 0;
            TraceAddress[] Result = new TraceAddress[Addrs.Count];
            foreach (int id in Addrs)
            {
                Result[i] = m_Tm.m_AllAddress.GetAddressById(id);
                Result[i].Modified = !RemoveModified && Result[i].Modified; 
                i++;
            }
            return Result;
        }

        /// <summary>
        /// Always builds a new address, even when one with the same values exists, using the same
        /// constructor contract as GetAddress. The record id is attached before the address enters
        /// the store.
        /// </summary>
        public TraceAddress CreateAddress(Type AddressType, TraceRecordBase Rec,string Status,params object[] Value)
        {
            TraceAddress Address = AddressType.GetConstructor(new Type[] { typeof(TraceAnalyzerManager), typeof(TraceRecordBase), 
                                    typeof(uint), typeof(Object[])}).Invoke(new Object[] {m_Tm, Rec, Rec.Time, 
                                    Value }) as TraceAddress;
            //Status is CREATED at creation
            Address.Status = "CREATED";
            Address.Time = Rec.Time;
            Address.LinkTraceRecord(Rec);
            AddAddress(Address);
            return Address;
        }

        /// <summary>
        /// The accessor is assigned before the address enters the store, and the address the store
        /// returns is passed back.
        /// </summary>
        public TraceAddress AddAddress(TraceAddress Address)
        {
            //set accessor. We mus set it via the tracer since
            //we have the reference to the tracer in the node  
            Address.m_Accessor = m_Accessor;
            return m_Tm.m_AllAddress.Add(Address);
        }

        public TraceAddress GetAddressByTypeAndValue(Type type, ITraceAddressComparer comparer, params object[] value)
        {
            return m_Tm.m_AllAddress.GetAddressByTypeAndValue(type, comparer, value);
        }

        public List<int> GetAddressIdsByType(Type type)
        {
            return m_Tm.m_AllAddress.GetAddressIdsByType(type);
        }

        public List<int> GetAddressIdsByType(Type type, bool OnlyModified)
        {
            return m_Tm.m_AllAddress.GetAddressIdsByType(type, OnlyModified);
        }

        private TraceAddress GetAddressById(int id)
        {
            return m_Tm.m_AllAddress.GetAddressById(id);
        }

        /// <summary>
        /// Returns the last dot-separated segment of ToString, e.g. "Wrapper.CallAnalyzer" gives
        /// "CallAnalyzer". A null analyzer gives null.
        /// </summary>
        public static string GetName(TraceAnalyzer Analyzer)
        {
            if (Analyzer == null)
                return null;
            string[] tmp = Analyzer.ToString().Split('.');
            if (tmp.Length == 0)
                return null;
            return tmp[tmp.Length - 1];
        }
        /// <summary>
        /// Holds one table name with the column list given to AddNeededDbColumns.
        /// </summary>
        internal class DbTableDef
        {
            public string m_Table;
            public string m_Columns;

            public DbTableDef(string t,string c)
            {
                m_Table = t;
                m_Columns = c;
            }
        }
    }
}
