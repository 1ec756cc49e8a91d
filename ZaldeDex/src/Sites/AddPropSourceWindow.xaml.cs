/*
 * Runs a modal dialog that asks for a name and a source to attach to a property.
 * AddPropSourceWindowData is the DataContext and decides whether Add is enabled, while the
 * embedded sourcesList view supplies the selection through its SelectedSourceChanged event. The
 * constructor hands the list its object type, object id and site id in m_Parameter, and the list
 * view is initialised on load. After the dialog returns true, the caller reads SourceName and
 * SourceId. Loading and unloading register and unregister the window with DbModalForm and shut the
 * list view down.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using CommonUtils;
using System.Data;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for AddPropSourceWindow.xaml
    /// </summary>
    public partial class AddPropSourceWindow : Window
    {
        /// <summary>
        /// View model for the dialog; each setter also raises change notifications for the derived
        /// properties that depend on it, so the bound Add button and error display refresh.
        /// </summary>
        public class AddPropSourceWindowData : VMBAse
        {
            /// <summary>
            /// Property whose existing sources the name is checked against; fixed at construction.
            /// </summary>
            private decimal _propId;
            private string _name;
            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                    OnPropertyChanged("IsAddEnabled");
                    OnPropertyChanged("NameError");
                }
            }


            /// <summary>
            /// True only for a non-empty name that already exists for this property, so an empty
            /// box shows no error while Add stays disabled.
            /// </summary>
            public bool NameError
            {
                get { return !string.IsNullOrEmpty(Name) && !ValidName(Name); }
            }

            public string HeaderLabel { get { return National.GetText("SITES_SOURCES_ADD_SOURCE_HEADER"); } }


            private AddPropSourcesListData.SourceListItem _selectedSource;
            public AddPropSourcesListData.SourceListItem SelectedSource
            {
                get { return _selectedSource; }
                set
                {
                    _selectedSource = value;
                    OnPropertyChanged("SelectedSource");
                    OnPropertyChanged("IsAddEnabled");
                }
            }

            /// <summary>
            /// Add requires a non-empty name not yet used for this property and a chosen source;
            /// ValidName calls GetTable on each evaluation, so every Name or SelectedSource change
            /// rereads the table.
            /// </summary>
            public bool IsAddEnabled
            {
                get { return !string.IsNullOrEmpty(Name) && ValidName(Name) && SelectedSource != null; }
            }

            public AddPropSourceWindowData(decimal propId)
            {
                _propId = propId;
            }

            /// <summary>
            /// Returns true when no row in ELLELIX_AXIS_PROP_SOURCES for this property has the same
            /// name. Quotes are doubled for the filter expression, so it's becomes it''s.
            /// </summary>
            private bool ValidName(string name)
            {
                DbAccessor db = new DbAccessor();
                DataTable propSources = (DataTable)db.GetTable("ELLELIX_AXIS_PROP_SOURCES");
                return propSources.Select(string.Format("PropId={0} AND Name='{1}'", _propId, name.Replace("'", "''"))).Length == 0;
            }

        }

        private AddPropSourceWindowData _data;
        public string SourceName
        {
            get { return _data.Name; }
        }
        /// <summary>
        /// Dereferences SelectedSource directly, so read it only after a source has been chosen, as
        /// IsAddEnabled demands.
        /// </summary>
        public decimal SourceId
        {
            get { return _data.SelectedSource.SourceId; }
        }

        public AddPropSourceWindow(string objectType, string objectId, string siteId, decimal propId)
        {
            InitializeComponent();
            this.DataContext = _data = new AddPropSourceWindowData(propId);
            // The list view reads these three strings by position: index 0 is the object type, 1
            // the object id, 2 the site id.
            sourcesList.m_Parameter = new string[] { objectType, objectId, siteId };
            sourcesList.SelectedSourceChanged += new Action<AddPropSourcesListData.SourceListItem>(SourcesList_SelectedSourceChanged);

            WpfNational.SetTexts(this);
            textName.Focus();
            // Reads PropId, SourceId and Name of ELLELIX_AXIS_PROP_SOURCES, the columns ValidName
            // filters on.
            DbAccessor db = new DbAccessor();
            db.Begin(null);
            db.ReadColumns("ELLELIX_AXIS_PROP_SOURCES", "PropId,SourceId,Name");
            db.End();
        }

        /// <summary>
        /// Forwards the list's selection into the view model so IsAddEnabled is re-evaluated.
        /// </summary>
        void SourcesList_SelectedSourceChanged(AddPropSourcesListData.SourceListItem obj)
        {
            _data.SelectedSource = obj;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DbModalForm.AddWindow(this);

            DbWpfView.InitView(sourcesList);
        }


        /// <summary>
        /// Reverses Window_Loaded: unregisters the modal window, exits the list view and re-enables
        /// the main form.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            DbModalForm.RemoveWindow(this);

            sourcesList.ExitView();
            WrapperMain.SetMainFormEnabled();
        }


        /// <summary>
        /// Closing with DialogResult true signals the caller to read SourceName and SourceId.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
