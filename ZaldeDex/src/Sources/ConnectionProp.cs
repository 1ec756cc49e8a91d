using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sources
{
    public partial class ConnectionProp : DbBasicView
    {
        /// <summary>
        /// Chooses which table and id parameter the view binds to. Init only creates the combo
        /// bindings when m_Parameter holds one of these values.
        /// </summary>
        public enum ConnectionPreset
        {
	        VirtualInput, VirtualUser, NetSpeaker, Connection
        }

        /// <summary>
        /// The names are appended to "CONN_CHANNELS_" to build localization keys, e.g. STEREO gives
        /// "CONN_CHANNELS_STEREO". MONOBridged is stored as MONO with Flags_Bridged set to true.
        /// </summary>
        public enum Channels
        {
	        MONO, STEREO, MONOBridged
        }


        #region construct & destruct
        public ConnectionProp()
        {
            InitializeComponent();

            // Application.Idle is a static event, so a handler left attached would keep this view
            // alive and run after disposal.
            BeforeDispose += new WrapperVoidDel(ConnectionProp_BeforeDispose);
        }
        #endregion


        #region methods
        public string TranslateChannels(Channels channel)
        {
	        return National.GetText("CONN_CHANNELS_" + channel.ToString());
        }
        /// <summary>
        /// Takes the raw database enum name and uses the same key format as the enum overload.
        /// </summary>
        public string TranslateChannels(string channel)
        {
	        return National.GetText("CONN_CHANNELS_" + channel);
        }
        #endregion
                
        #region database
        public override void Init()
        {
	        base.Init();

            // For any other parameter no bindings are created, but the conversion table below is
            // still read.
            if (m_Parameter != null && m_Parameter is ConnectionPreset)
            {
	            switch ((ConnectionPreset)m_Parameter)
	            {
                    case ConnectionPreset.NetSpeaker:
                        m_neededPar = AddNeededPar("ELLELIX_SRVT_SPEAKERS", "Par(SpeakerId)",
			                "", OnParChanged);
			        break;
                    case ConnectionPreset.VirtualInput:
                        m_neededPar = AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS",
        			        "Par(VirtualInputId)", "", OnParChanged);
			        break;
                    case ConnectionPreset.VirtualUser:
                        m_neededPar = AddNeededPar("ELLELIX_SRVT_USERS",
        	                "Par(UserId)", "", OnParChanged);
			        break;
                    case ConnectionPreset.Connection:
                        m_neededPar = AddNeededPar("ELLELIX_SRVT_CONNECTIONS",
        	                "Par(ConnectionId)", "", OnParChanged);
			        break;
	            }
 
                // The bindings are created after m_neededPar is set because each one binds to that
                // parameter.
                ass1 = AssignCombo(this.comboBox1, this.label1, "ConParams_Format_SamplesPerSec", "ELLELIX_SRV_SAMPLES_PER_SEC", "CONN_SAMPLESPERSEC_");
                ass2 = AssignCombo(this.comboBox2, this.label2, "ConParams_Format_BitsPerSample", "ELLELIX_SRV_BITS_PER_SAMPLE", "CONN_BITSPERSAMPLE_");
                // Channels uses its own binding because one combo choice writes two columns.
                AddAssign(new AssignComboChannels(this, this.comboBox3, m_neededPar));
                ass4 = AssignCombo(this.comboBox4, this.label4, "ConParams_BitRate", "ELLELIX_SRV_BIT_RATE", "CONN_BITRATE_");
            }

            // OnReadRows stores the conversion table and schedules the first filtering pass.
            Accessor.Begin(OnReadRows);
            Accessor.ReadRows("ELLELIX_SRVT_ACM_ENC_CONV", "");
            Accessor.End();
        }
        void ConnectionProp_BeforeDispose()
        {
	        if (idleHooked)
	        {
		        Application.Idle -= Application_Idle;
		        idleHooked = false;
	        }
        }
        /// <summary>
        /// Parameter changes are ignored until the conversion table has loaded. After that,
        /// filtering waits for idle so the bindings can refill the combos first.
        /// </summary>
        void OnParChanged(object sender, DbNeededParConst.SetDataViewEventArgs args)
        {
            if (filterTable == null) return;
	        RequestDelayedFilter();
        }
        void RequestDelayedFilter()
        {
	        // Removing before adding keeps at most one subscription, however often this is called.
	        Application.Idle -= Application_Idle;
	        Application.Idle += Application_Idle;
	        idleHooked = true;
        }

        private int m_neededPar;
        private DbAssignComboBox ass1;
        private DbAssignComboBox ass2;
        private DbAssignComboBox ass4;
        private bool idleHooked;

        // filtruju vlastnostmi prekodovani - hradla a mavlu na pracovni sadu - at nejsou nabazany parametry nepouzitelne
        class FillerFilter
        {
	        Dictionary<string, DbAssignEnumItem> nonFilteredItems;
	        DbDataTable filterTable;
	        string columnName;
	        ComboBox comboBox;
	        DbAssignComboBox ass;
	        /// <summary>
	        /// Takes a snapshot of the combo items, keyed by their string value. Filter rebuilds
	        /// the combo only from this snapshot, so items missing at construction never come back.
	        /// With duplicate values, the last item wins.
	        /// </summary>
	        public FillerFilter(ComboBox combo, DbAssignComboBox assign, DbDataTable table, string columnName)
	        {
		        if (table == null || combo == null)
			        throw new NullReferenceException("public FillerFilter(ComboBox combo, DbDataTable table, string columnName) some parameters are null!");

		        nonFilteredItems = new Dictionary<string, DbAssignEnumItem>(combo.Items.Count);
		        filterTable = table;
		        this.columnName = columnName;
		        comboBox = combo;
                ass = assign;

		        foreach (DbAssignEnumItem item in combo.Items)
		        {
			        nonFilteredItems[item.m_Value as string] = item;
		        }
	        }
	        /// <summary>
	        /// Refills the combo with snapshot items whose value appears in columnName of the
	        /// matching rows. Each value is added once, in row order. No matching rows leaves the
	        /// combo empty and unselected.
	        /// </summary>
	        public void Filter(string filterStringOfDbSelect)
	        {
		        DbAssignEnumItem selectedItem = comboBox.SelectedItem as DbAssignEnumItem;

                DataRow[] rows = ((DataTable)filterTable).Select(filterStringOfDbSelect);

		        // zjistim si v jake je sloupec vlastnosti prekodovani
                int columnIndex = -1;
                if (rows != null && rows.Length > 0) 
                    columnIndex = rows[0].Table.Columns.IndexOf(columnName);

		        DbMain.HasChanges(true);

		        Dictionary<string, int> processedFilteredItems = new Dictionary<string, int>(rows.Length);

		        // do comba o velikosti vyfiltrovanych vlastnosti vlozim pouze ty, ktere nebyly vyfiltrovany
		        comboBox.Items.Clear();
		        int found;
		        int selectIndex = 0;

                foreach (DataRow row in rows)
		        {
			        DbAssignEnumItem item;
			        string valueName = row[columnIndex] as string;
			        // pokud mame ze selectu ke stringu do combaca prirazeno pokud non flitered prvek, a
			        // pokud jsme toto nezpracovali, vlozim do comba
			        if (nonFilteredItems.TryGetValue(valueName, out item) && !processedFilteredItems.TryGetValue(valueName, out found))
			        {
				        // The dictionary only serves as a set of values already added; the stored
				        // number is never read.
				        processedFilteredItems[valueName] = 666; // pouze zpracovani
				        int addIndex = comboBox.Items.Add(item);

				        // jestli je toto selector s vybranym itemem, oznacim si to
				        if (valueName == selectedItem.m_Value as string)
				        {
					        selectIndex = addIndex;
				        }
			        }
		        }

		        if (comboBox.Items.Count > 0)
		        {
			        // If the earlier selection was not re-added, the first item is selected.
			        ass.SelectItemNonEvented(comboBox.Items[selectIndex]);
		        }
	        }
        };

        void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null filter means no idle pass has run yet. A pending idle pass filters everything
            // anyway.
            if (filter == null || idleHooked) return;

            // Detached so that removing items inside FilterBitRate cannot re-enter this handler.
            comboBox1.SelectedIndexChanged -= comboBox1_SelectedIndexChanged;

            FilterBitRate();

            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
        }

        void Application_Idle(object sender, EventArgs e)
        {
	        // One-shot: the handler detaches itself and is attached again only through
	        // RequestDelayedFilter.
	        Application.Idle -= Application_Idle;

	        // The snapshot is taken before FilterBitRate removes items, so it keeps the full bit
	        // rate list.
	        filter = new FillerFilter(this.comboBox4, ass4, filterTable, "BitRate");

	        idleHooked = false;
	               
	        // ak si nie sme isti, ze sme nacitali uz vsetky 4 parametre, zrusime filtrovanie a pockame si na dalsi hodinovy signal - budeme pockavat, kym nenajdeme 4 vybrane parametre
	        if (!CheckComboSelection())
	        {
		        // Try again on the next idle. This repeats until the bindings have selected a
		        // value in each combo that the preset fills.
		        RequestDelayedFilter();
		        return;
	        }

            // Detached so the removals below do not fire it. Adding it back afterwards is also the
            // only place the handler gets attached.
            comboBox1.SelectedIndexChanged -= comboBox1_SelectedIndexChanged;

            FilterFrequency();
            FilterBitRate();
            FilterBitsPerSampleAndChannels();

            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
        }
        /// <summary>
        /// If the table is missing, filtering is never scheduled and OnParChanged keeps returning
        /// early.
        /// </summary>
        void OnReadRows()
        {
	        DbDataTable table = Accessor.GetTable("ELLELIX_SRVT_ACM_ENC_CONV");
	        if (table != null)
	        {
		        filterTable = table;
		        RequestDelayedFilter();
	        }
        }
        DbAssignComboBox AssignCombo(ComboBox combo, Control control, string column, string enumName, string locPrefix)
        {
            DbAssignComboBox ass = new DbAssignComboBox(this, combo, control, m_neededPar, column);
            ass.AddEnumFiller(enumName, locPrefix);
            AddAssign(ass);
            return ass;
        }
        /// <summary>
        /// Accepts only 1 to 4; other numbers throw. The chosen combo must have a selected item.
        /// </summary>
        string GetComboValue(int comboNum)
        {
	        ComboBox combo;
	        switch (comboNum)
	        {
                case 1:
        	        combo = comboBox1;
        	        break;
                case 2:
        	        combo = comboBox2;
        	        break;
                case 3:
        	        combo = comboBox3;
        	        break;
                case 4:
        	        combo = comboBox4;
        	        break;
            default:
            throw new Exception("GetComboValue(int comboNum) - invalid combo index!");		
            }

            return (combo.SelectedItem as DbAssignEnumItem).m_Value as string;
        }


        /// <summary>
        /// metoda zkontroluje, ze mame vsechny 4 comba vyplnene - znamena to, ze v nich mame vybrano - tedy muzu filtrovat dalsi data
        /// </summary>
        /// <returns>false pokud nemame provest filtraci</returns>
        /// <remarks>Without a preset no combo is bound, and the NetSpeaker preset leaves the channels
        /// combo empty (AssignComboChannels.SetCombo): a combo that is never filled is not waited for.</remarks>
        bool CheckComboSelection()
        {
	        if (m_Parameter is ConnectionPreset && (comboBox1.SelectedIndex < 0 ||
		        comboBox2.SelectedIndex < 0 ||
		        (comboBox3.SelectedIndex < 0 && (ConnectionPreset)m_Parameter != ConnectionPreset.NetSpeaker) ||
		        comboBox4.SelectedIndex < 0))
	        {
		        return false;
	        }

	        return true;
        }

        /// <summary>
        /// filtrovana (podle prekodovani) je samplovaci frekvence
        /// </summary>
        void FilterFrequency()
        {
	        // v comboBox1 nechame pouze jednu moznost reprezentujici 44100
            for (int i = comboBox1.Items.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt does not shift items not yet visited. If no
                // item has the value "FREQ_44100", the combo ends up empty.
                if (((DbAssignEnumItem)comboBox1.Items[i]).m_Value.ToString() != "FREQ_44100")
		        {
			        comboBox1.Items.RemoveAt(i);
		        }
            }
        }
        
        /// <summary>
        /// metoda filtruje moznosti combaca comboBox4 a to tak, aby se v nem nenachazely datove toky pod 32k, 40k a 144k
        /// </summary>
        void FilterBitRate()
        {
            for (int i = comboBox4.Items.Count - 1; i >= 0; i--)
            {
                // Every value must look like "RATE_<number>k". For example, "RATE_64k" gives 64
                // and is kept, while "RATE_24k" gives 24 and is removed. Any other form makes
                // int.Parse throw.
                int value = int.Parse(((DbAssignEnumItem)comboBox4.Items[i]).m_Value.ToString().Replace("RATE_", "").TrimEnd(new char[] { 'k' }));
                if (value < 32 || value == 40 || value == 144)
                {
                    comboBox4.Items.RemoveAt(i);
                }
            }
        }
        
        void FilterBitsPerSampleAndChannels()
        {
        }

        FillerFilter filter;
        DbDataTable filterTable;


        #endregion
    };


    /// <summary>
    /// Maps a single combo of localized strings onto two columns, ConParams_Format_Channels and
    /// Flags_Bridged. The items are compared as translated text, not as enum values.
    /// </summary>
    public class AssignComboChannels : Wrapper.DbAssignCommon
    {
	    int _par;
	    ComboBox _combo;
	    ConnectionProp.ConnectionPreset _param;
	    ConnectionProp _view;
	    public AssignComboChannels(DbBasicView view, ComboBox combo, int par) : base(view)
        {
		    // The view must be a ConnectionProp, and its m_Parameter must be a ConnectionPreset,
		    // or these casts throw.
		    _view = (ConnectionProp)view;
		    _combo = combo;
		    _combo.SelectedIndexChanged += new EventHandler(_combo_SelectedIndexChanged);
		    _par = AddPar(par, true, new DbAssignColumn("ConParams_Format_Channels", typeof(string)));
		    _param = (ConnectionProp.ConnectionPreset)view.m_Parameter;
        }
    
	    /// <summary>
	    /// Stops re-entry between SetData, which fills the combo and so raises
	    /// SelectedIndexChanged, and the handler that writes the choice back.
	    /// </summary>
	    bool m_changing;
	    void _combo_SelectedIndexChanged(object sender, EventArgs e)
        {
		    if (m_changing)
			    return;

		    m_changing = true;

		    // zjistime si selected item comba - to je hodnota, MONOBridges, MONO, nebo STEREO
		    string combostring = (string) ((ComboBox) sender).SelectedItem;
		    // dal si DataView - pro parametr viz konstruktor - je to tabulka s danymi parametry
		    DataView result = base.GetPar(_par);
		    // pokud je v combu vybrano MONOBridged, do databaze nastavim MONO a bridged na true
		    if (combostring == TranslateChannels(ConnectionProp.Channels.MONOBridged))
		    {
			    // Writes to the first row of the parameter view, so that view needs at least one
			    // row.
			    result[0]["ConParams_Format_Channels"] = ConnectionProp.Channels.MONO.ToString();
			    result[0]["Flags_Bridged"] = true;
		    }
		    // v opacnem pripade, testujt mono nebo stereo, ->v tabulce bridged provest neco podle parametru, kterym je editor v konstruktoru zvlastnen
		    else
		    {
			    // v tabulce ConParams_Format_Channels individualni akce pro mono a stereo
			    if (combostring == TranslateChannels(ConnectionProp.Channels.MONO))
			    {
				    result[0]["ConParams_Format_Channels"] = ConnectionProp.Channels.MONO.ToString();
			    }
			    else if (combostring == TranslateChannels(ConnectionProp.Channels.STEREO))
			    {
				    result[0]["ConParams_Format_Channels"] = ConnectionProp.Channels.STEREO.ToString();
			    }
			
			    // v tabulce bridged akce pro zvolene editovane prostredi
                if (_param == ConnectionProp.ConnectionPreset.NetSpeaker)
					    result[0]["Flags_Bridged"] = false;
		    }

		    m_changing = false;
        }

        public string TranslateChannels(ConnectionProp.Channels channel)
        {
	        return National.GetText("CONN_CHANNELS_" + channel.ToString());
        }

	    /// <summary>
	    /// The combo is rebuilt only when the event argument is null.
	    /// </summary>
	    public override void SetData(Wrapper.SetDataEvent e)
        {
		    if (m_changing)
			    return;
		
		    m_changing = true;

		    if (e == null)
		    {
			    SetCombo();
		    }

		    m_changing = false;
        }

        /// <summary>
        /// metoda osetruje nastaveni comba s channel konstantami
        /// </summary>
        private void SetCombo()
        {
		    if (_combo.Items.Count > 0)
		    {
			    _combo.Items.Clear();
		    }

		    DbEnum enumerator = m_View.Accessor.GetEnumByName("ELLELIX_SRV_CHANNELS");
		    // stahuju si radek s parametrem (par je konstanta typu int (viz pole tridy)
		    DataView result = base.GetPar(_par);
		    string colchannel = null;
		    bool Bridged = false;

            // For NetSpeaker the combo stays empty and colchannel stays null, so nothing gets
            // selected.
            if (_param != ConnectionProp.ConnectionPreset.NetSpeaker)
		    {
			    foreach (DbEnumItem dbItem in enumerator.Items)
			    {
				    _combo.Items.Add(_view.TranslateChannels(dbItem.Name));
			    }

			    colchannel = result[0]["ConParams_Format_Channels"].ToString();
		    }

		    // The stored enum name is translated first because the combo holds translated text.
		    colchannel = _view.TranslateChannels(colchannel);

		    // podrivy na prekladanym - nastavi se kombo na spravnou hodnotu
		    if (Bridged)
		    {
			    _combo.SelectedItem = _view.TranslateChannels(ConnectionProp.Channels.MONOBridged);
			    return;
		    }
		    // do comba s channels vlozim stereo, pokud odpovidaji parametry z databaze
		    if (colchannel == _view.TranslateChannels(ConnectionProp.Channels.STEREO))
		    {
			    _combo.SelectedItem = _view.TranslateChannels(ConnectionProp.Channels.STEREO);
			    return;
		    }
		    // do comba s channels vlozim mono, pokud odpovidaji parametry z databaze
		    if (colchannel == _view.TranslateChannels(ConnectionProp.Channels.MONO) && !Bridged)
		    {
			    _combo.SelectedItem = _view.TranslateChannels(ConnectionProp.Channels.MONO);
		    }
        }

    };

}
