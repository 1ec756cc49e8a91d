/*
 * Shows and edits the sources of one property object in a WPF list, through routed commands to
 * add, remove and reorder them. m_Parameter is a string array: [0] is the object type (such as
 * "SITE" or "DEST"), [1] is the name of the parent parameter holding the object id, and [2] is
 * "TRUE" to show volume. Init wires four tables into a SourcesListSource and binds the list to its
 * sorted sources. Selection changes are republished as "PropSourceId". Adding first makes sure a
 * props row exists for the object, then asks for a source in a dialog.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for SourcesListWPF.xaml
    /// </summary>
    public partial class SourcesListWPF : DbWpfView
    {
        public static RoutedCommand AddSourceCommand = new RoutedCommand();
        public static RoutedCommand RemoveSourceCommand = new RoutedCommand();
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        private SourcesListSource _src = null;

        public SourcesListWPF()
        {
            InitializeComponent();
        }
        public override void Init()
        {
            base.Init();
            // Only the props row of this object type and id is requested; the returned index is
            // passed to _src.Init.
            int props = AddNeededPar("ELLELIX_AXIS_PROPS", "", "", String.Format("ObjectType='{0}' AND ObjectId=Par({1})", ((string[])m_Parameter)[0], ((string[])m_Parameter)[1]), "");
            int propSources = AddNeededPar("ELLELIX_AXIS_PROP_SOURCES", "", "");
            int devSources = AddNeededPar("ELLELIX_AXIS_DEV_SOURCES", "", "");
            int devs = AddNeededPar("ELLELIX_AXIS_DEVS", "", "");
            // Multicast is never shown; the line flag is set only for "SITE" objects.
            _src = new SourcesListSource(this, ((string[])m_Parameter)[2] == "TRUE", false, ((string[])m_Parameter)[0] == "SITE");
            _src.Init(props, propSources, devSources, devs);
            AddSource(_src);
            _src.SetDataContext(this);
            // Binds to the sorted view, so priority swaps reorder the list after a refresh.
            listView.ItemsSource = ((SourcesListData)_src.Data).SortedSources;
            _src.SelectedItemChanged += OnSelectedSourceChanged;
        }
        private void CheckProps(Action done)
        {
            DbAccessor acc = new DbAccessor();
            acc.Begin(delegate()
            {
                DataTable props = (DataTable)acc.GetTable("ELLELIX_AXIS_PROPS");
                // Same filter as in Init, but with the parent's current id value filled in.
                DataRow[] rows = props.Select(String.Format("ObjectType='{0}' AND ObjectId={1}", ((string[])m_Parameter)[0], GetProvidedParFromParent(((string[])m_Parameter)[1])));
                if (rows.Length == 0)
                {
                    // When no props row exists, one is inserted, and done is handed to a nested
                    // Begin so it runs within the accessor block that performs the Insert.
                    acc.Begin(delegate()
                    {
                        if (done != null)
                        {
                            done();
                        }
                    });
                    acc.Insert("ELLELIX_AXIS_PROPS", (string)null,
                        new DbColFill("ObjectType", ((string[])m_Parameter)[0]),
                        new DbColFill("ObjectId", GetProvidedParFromParent(((string[])m_Parameter)[1])));
                    acc.End();
                }
                else
                {
                    if (done != null)
                    {
                        done();
                    }
                }
            });
            acc.ReadRows("ELLELIX_AXIS_PROPS", null);
            acc.End();
        }

        private void cbAddSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CheckProps(delegate()
            {
                // The dialog gets the object type, the object id, the parent's SiteId and the
                // current PropId.
                AddPropSourceWindow wnd = new AddPropSourceWindow(((string[])m_Parameter)[0], GetProvidedParFromParent(((string[])m_Parameter)[1]).ToString(), GetProvidedParFromParent("SiteId").ToString(), _src.PropId);
                WindowInteropHelper owner = new WindowInteropHelper(wnd);
                // The main WinForms window owns the dialog.
                owner.Owner = WrapperMain.MainForm.Handle;

                var x = WrapperMain.MainForm.Location.X;
                var w = WrapperMain.MainForm.Size.Width;
                var y = WrapperMain.MainForm.Location.Y;
                var h = WrapperMain.MainForm.Size.Height;
                wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                // Centres the dialog over the main form; for example, x=100, w=1200 and a width of
                // 400 gives Left = 100 + 400 = 500.
                wnd.Left = x + (w - wnd.Width) / 2;
                wnd.Top = y + (h - wnd.Height) / 2;

                bool? res = wnd.ShowDialog();
                if (res == true)
                {
                    DbAccessor acc = new DbAccessor();
                    acc.Begin(delegate()
                    {
                        DataTable pSources = (DataTable)acc.GetTable("ELLELIX_AXIS_PROP_SOURCES");
                        // Descending order puts the highest existing priority at index 0.
                        DataRow[] sources = pSources.Select(String.Format("PropId={0}", _src.PropId), "Priority DESC");
                        // The first source gets 1000, or 10000 for "DEST"; later ones get the
                        // highest priority plus 100, so 1200 leads to 1300. New sources start at
                        // volume 0.
                        decimal P = 1000;
                        if (((string[])m_Parameter)[0] == "SITE")
                        {
                            P = 1000;
                        }
                        else if (((string[])m_Parameter)[0] == "DEST")
                        {
                            P = 10000;
                        }
                        _src.AddSource(_src.PropId, wnd.SourceId, wnd.SourceName, 0, (sources.Length > 0) ? (decimal)sources[0]["Priority"] + 100 : P );
                    });
                    acc.ReadColumns("ELLELIX_AXIS_PROP_SOURCES", "Priority,PropId");
                    acc.End();
                }
            });
        }

        /// <summary>
        /// The menu header text is looked up from the item's Tag through the localisation helper.
        /// </summary>
        private void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as MenuItem).Header = CommonUtils.National.GetText((sender as MenuItem).Tag as string);
        }

        private void cbAddSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cbRemoveSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _src.RemoveSource(_src.SelectedSource);
        }

        private void cbRemoveSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Stays disabled until Init has created _src and something is selected.
            e.CanExecute = _src != null && _src.SelectedSource != null;
        }

        private void cbMoveUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _src.IncreasePriority(_src.SelectedSource);
        }

        private void cbMoveUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _src != null && _src.SelectedSource != null;
        }

        private void cbMoveDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _src.DecreasePriority(_src.SelectedSource);
        }

        private void cbMoveDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _src != null && _src.SelectedSource != null;
        }

        private void OnSelectedSourceChanged(SourcesListData.SourceItemData x)
        {
            ProvidedUpdateBegin();
            // Publishes -1 when the selection is cleared.
            SetProvidedPar("PropSourceId", x != null ? x.Id : -1);
            ProvidedUpdateEnd();
        }

        private void listView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Gives the list focus before the mouse click is handled.
            listView.Focus();
        }
    }
}
