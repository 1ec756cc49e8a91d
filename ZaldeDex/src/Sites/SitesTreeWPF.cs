/*
 * Shows sites and their devices in a tree and publishes the current selection as provided
 * parameters. It also opens dialogs, centered over the main form, to add sites and devices, remove
 * a site or a follower device, and change a device login. Init must run first: it registers five
 * needed parameters, builds the SitesTreeSource and binds the tree to its data. A tree selection
 * goes through SelectedNode into UpdateProvidedParameters and then to LinksNeedUpdate. The command
 * CanExecute handlers gate each action on the kind of node selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Data;
using System.IO.Compression;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// SitesTreeWPF.xaml の相互作用ロジック
    /// </summary>
    public partial class SitesTreeWPF : DbWpfView
    {
        // WPF Commands
        public static RoutedCommand AddSiteCommand = new RoutedCommand();
        public static RoutedCommand RemoveSiteCommand = new RoutedCommand();
        public static RoutedCommand AddDeviceCommand = new RoutedCommand();
        public static RoutedCommand ChangeLoginCommand = new RoutedCommand();

        public const string SITES_DRAG_DISCOVERED_ITEM = "SITES_DRAG_DISCOVERED_ITEM";

        /// <summary>
        /// Created in Init, and every action method goes through it, so none of them may run before
        /// Init.
        /// </summary>
        private SitesTreeSource _source;
        /// <summary>
        /// Null when nothing is selected. It is changed only through SelectedNode, which keeps the
        /// provided parameters and LinksNeedUpdate in step with it.
        /// </summary>
        private NodeData _selectedNode = null;

        public SitesTreeWPF()
        {
            this.InitializeComponent();
        }

        public event Action<object> LinksNeedUpdate;

        public override void Init()
        {
            // The five handles are passed to _source.Init in the order sitesPar, disSitesPar,
            // disDevsPar, devsPar, destsPar, which is not the order they are registered in. Keep
            // that argument order when editing.
            int sitesPar = AddNeededPar("ELLELIX_AXIS_SITES", "", "");
            int devsPar = AddNeededPar("ELLELIX_AXIS_DEVS", "", "");
            int disSitesPar = AddNeededPar("ELLELIX_AXIS_DIS_DEV_SITES", "", "");
            int disDevsPar = AddNeededPar("ELLELIX_AXIS_DIS_DEVS", "", "");
            int destsPar = AddNeededPar("ELLELIX_AXIS_DEV_DESTS", "", "");
            _source = new SitesTreeSource(this);
            _source.Init(sitesPar, disSitesPar, disDevsPar, devsPar, destsPar);
            _source.DeviceUpdated += _source_DeviceUpdated;
            AddSource(_source);
            this.treeView.DataContext = _source.Data;
            // Makes WPF re-query the CanExecute handlers now that _source exists.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Refreshes the parameters only when the updated device is the very object currently
        /// selected (a reference comparison), so edits to other devices leave the property view
        /// alone.
        /// </summary>
        void _source_DeviceUpdated(DeviceData obj)
        {
            if (obj == _selectedNode)
            {
                UpdateProvidedParameters(obj);
            }
        }

        /// <summary>
        /// Collects every existing site name, picks a free "Zone concept" number and opens the
        /// add-site dialog with that name.
        /// </summary>
        private void LoadSiteNames()
        {
            DbAccessor acc = new DbAccessor();
            acc.Begin(delegate()
            {
                DataRow[] rows = acc.GetTable("ELLELIX_AXIS_SITES").Select();
                List<string> names = new List<string>();
                foreach (DataRow row in rows)
                {
                    names.Add(row["Name"].ToString());
                }
                int index = GetNewNameIndex(names, "Zone concept");
                // GetNewNameIndex returns 0 only when no name starts with the prefix, so the first
                // site gets "Zone concept 1". Otherwise the number is appended, e.g. existing 1
                // and 3 give "Zone concept 2".
                string name = (index == 0) ? "Zone concept 1" : "Zone concept " + index.ToString();
                AddSite(name);
            });
            acc.End();
        }

        /// <summary>
        /// Returns the smallest positive number not yet used after the prefix, compared
        /// case-insensitively. Example: for "Zone concept 1" and "Zone concept 3" the suffixes are
        /// " 1" and " 3". int.TryParse accepts the leading space, so existents is [1, 3], and the
        /// gap check sees 3 &gt; 1 + 1 and returns 2.
        /// </summary>
        private int GetNewNameIndex(List<string> names, string prefix)
        {
            int index = 0;
            prefix = prefix.ToLower();
            // TryParse in the Where sets the captured index, and the next Select reads it back.
            // This works because LINQ streams each element through Where and then Select before
            // taking the next one, and OrderBy only buffers the values already selected. Negative
            // numbers and suffixes that don't parse are dropped.
            List<int> existents = names.Where((n) => n.ToLower().StartsWith(prefix)). // select name which starts with prefix
                    Select((n) => n.Substring(prefix.Length)). // get after prefix string
                    Where((i) => int.TryParse(i, out index) && index >= 0). // can convert to int
                    Select((i) => index). // select index
                    OrderBy((i) => i). // to order
                    ToList()
                ;
            if (existents.Count == 0) // 該当名検索にmatch名ないの場合
            {
                // With no numbered names, a bare name equal to the prefix counts as taken and 1 is
                // returned. With no matching name at all, 0 is returned and the caller turns that
                // into 1.
                if (names.Any((n) => n.ToLower() == prefix))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (existents[0] > 1) // 最初のインデックスが0か1出ないの場合
            {
                // The lowest used number is above 1, so 1 is still free, e.g. [2, 3] gives 1.
                return 1;
            }
            else
            {
                // 数珠繋がり中間一致がし

                for (int i = 1; i < existents.Count; i++)
                {
                    if (existents[i] > existents[i - 1] + 1)
                    {
                        return existents[i - 1] + 1;
                    }
                }

                // 数珠繋がり中間一致がしない
                return existents[existents.Count - 1] + 1;
            }
        }

        /// <summary>
        /// Shows the add-site dialog modally, owned by the main form and prefilled with the
        /// proposed name, which the user may edit.
        /// </summary>
        private void AddSite(string name)
        {
            AddSiteWindow wnd = new AddSiteWindow();
            WindowInteropHelper wndhelp = new WindowInteropHelper(wnd);
            wndhelp.Owner = WrapperMain.MainForm.Handle;
            wnd.SiteName = name;
            int wleft = WrapperMain.MainForm.Location.X;
            int wwidth = WrapperMain.MainForm.Size.Width;
            int wtop = WrapperMain.MainForm.Location.Y;
            int wheight = WrapperMain.MainForm.Size.Height;
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            // Centers over the main form, e.g. form X 100, width 800 and a 400-wide dialog give
            // Left 100 + (800 - 400) / 2 = 300. Top is computed the same way.
            wnd.Left = wleft + ((wwidth - wnd.Width) / 2);
            wnd.Top = wtop + ((wheight - wnd.Height) / 2);
            if (wnd.ShowDialog() == true)
            {
                // Runs only when the dialog returns OK. The callback selects the new site's tree
                // item if its container already exists, and calls DbMain.CheckSaved either way.
                _source.AddSite(wnd.SiteName, wnd.LeaderIpAddress, wnd.LoginUser, wnd.LoginPwd, wnd.IsInFactoryReset, 
                    delegate(SiteData site) {
                        TreeViewItem siteItem = treeView.ItemContainerGenerator.ContainerFromItem(site) as TreeViewItem;
                        if (siteItem != null)
                        {
                            siteItem.IsSelected = true;
                        }
                        DbMain.CheckSaved(false, false, null);
                    });
            }
        }

        public void AddSite()
        {
            LoadSiteNames();
        }

        /// <summary>
        /// Presets the dialog to the site of the selected node, which is the site itself or a
        /// device's SiteId. The chosen devices are added when the dialog raises Added.
        /// </summary>
        public void AddDevice()
        {
            AddDeviceWindow wnd = new AddDeviceWindow();
            WindowInteropHelper wndhelp = new WindowInteropHelper(wnd);
            wndhelp.Owner = WrapperMain.MainForm.Handle;
            int wleft = WrapperMain.MainForm.Location.X;
            int wwidth = WrapperMain.MainForm.Size.Width;
            int wtop = WrapperMain.MainForm.Location.Y;
            int wheight = WrapperMain.MainForm.Size.Height;
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            wnd.Left = wleft + ((wwidth - wnd.Width) / 2);
            wnd.Top = wtop + ((wheight - wnd.Height) / 2);
            if (_selectedNode is SiteData)
            {
                wnd.SiteId = (_selectedNode as SiteData).Id;
            }
            else if (_selectedNode is DeviceData)
            {
                wnd.SiteId = (_selectedNode as DeviceData).SiteId;
            }
            wnd.Added += () =>
            {
                // Read when Added fires and relies on at least one device being selected. The
                // first device's factory-reset state decides for the whole batch whether the login
                // is set afterwards.
                bool isFactory = wnd.SelectedDevices[0].IsFactoryReset;
                _source.AddDevices(wnd.SelectedDevices, wnd.LoginUser, wnd.LoginPwd,
                    delegate(SiteData site, DeviceData dev, DbXmlArray ids) {
                        TreeViewItem siteItem = treeView.ItemContainerGenerator.ContainerFromItem(site) as TreeViewItem;
                        if (siteItem != null)
                        {
                            TreeViewItem devItem = siteItem.ItemContainerGenerator.ContainerFromItem(dev) as TreeViewItem;
                            if (devItem != null)
                            {
                                devItem.IsSelected = true;
                            }
                        }
                        // The login is sent to the new device ids only inside CheckSaved's
                        // callback, so it comes after that step, and only when isFactory is true.
                        DbMain.CheckSaved(false,false,delegate(bool b) {
                            if (isFactory)
                            {
                                _source.SetDevicesLogin(ids, wnd.LoginPwd);
                            }
                        });
                    }
                );
            };
            wnd.ShowDialog();
        }

        /// <summary>
        /// A site is removed only after Yes on a warning box, while a device is removed without
        /// asking. In both cases the provided parameters are reset to "nothing selected"; for a
        /// device this happens once RemoveDevices calls back.
        /// </summary>
        public void Remove()
        {
            if (_selectedNode != null)
            {
                if (_selectedNode is SiteData)
                {
                    if (System.Windows.Forms.MessageBox.Show(WrapperMain.MainForm.m_Form,
                            National.GetText("SITES_DEL_QUESTION_SITE"), National.GetText("COMMON_APP_NAME"),
                            System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                    {
                        _source.RemoveSite(_selectedNode as SiteData);
                        UpdateProvidedParameters(null);
                    }
                }
                else if (_selectedNode is DeviceData)
                {
                    DbXmlArray ids = new DbXmlArray();
                    ids.Add(_selectedNode.Id);
                    _source.RemoveDevices(ids,
                        delegate(bool x) {
                            UpdateProvidedParameters(null);
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Casts the selection to DeviceData, so it depends on cbChangeLogin_CanExecute allowing
        /// the command only while a device is selected.
        /// </summary>
        public void ChangeLogin()
        {
            ChangeLoginWindow wnd = new ChangeLoginWindow();
            WindowInteropHelper wndhelp = new WindowInteropHelper(wnd);
            wndhelp.Owner = WrapperMain.MainForm.Handle;
            int wleft = WrapperMain.MainForm.Location.X;
            int wwidth = WrapperMain.MainForm.Size.Width;
            int wtop = WrapperMain.MainForm.Location.Y;
            int wheight = WrapperMain.MainForm.Size.Height;
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            wnd.Left = wleft + ((wwidth - wnd.Width) / 2);
            wnd.Top = wtop + ((wheight - wnd.Height) / 2);
            if (wnd.ShowDialog() == true)
            {
                DeviceData device = _selectedNode as DeviceData;
                _source.ChangeLogin(device.Id, wnd.LoginPwd);
            }
        }

        public bool IsSiteSelected
        {
            get { return (_selectedNode != null && _selectedNode is SiteData); }
        }

        public bool IsFollowerSelected
        {
            get { return (_selectedNode != null && (_selectedNode is DeviceData) && !(_selectedNode as DeviceData).IsLeader); }
        }

        public bool IsDeviceSelected
        {
            get { return (_selectedNode != null && _selectedNode is DeviceData); }
        }

        public NodeData SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                // Only a real change republishes the parameters and raises LinksNeedUpdate, so
                // selecting the same node again does nothing.
                if (_selectedNode != value)
                {
                    _selectedNode = value;
                    UpdateProvidedParameters(_selectedNode);
                    if (LinksNeedUpdate != null)
                    {
                        LinksNeedUpdate(_selectedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the four parameters between ProvidedUpdateBegin and ProvidedUpdateEnd as one batch.
        /// The values SITE and DEVICE match the views registered in SitesVariablePropWPF, -1 marks
        /// an id that doesn't apply, and a null or other node clears the type.
        /// </summary>
        private void UpdateProvidedParameters(NodeData node)
        {
            ProvidedUpdateBegin();
            if (node is SiteData)
            {
                SetProvidedPar("SelectedNodeType", "SITE");
                SetProvidedPar("SiteId", node.Id);
                SetProvidedPar("DeviceId", -1m);
                SetProvidedPar("DestId", -1m);
            }
            else if (node is DeviceData)
            {
                SetProvidedPar("SelectedNodeType", "DEVICE");
                SetProvidedPar("SiteId", (node as DeviceData).SiteId);
                SetProvidedPar("DeviceId", (node as DeviceData).Id);
                SetProvidedPar("DestId", (node as DeviceData).DestId);
            }
            else
            {
                SetProvidedPar("SelectedNodeType", null);
                SetProvidedPar("SiteId", -1m);
                SetProvidedPar("DeviceId", -1m);
                SetProvidedPar("DestId", -1m);
            }
            ProvidedUpdateEnd();
        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedNode = e.NewValue as NodeData;
        }

        /// <summary>
        /// The Tag holds a text key, and the header is set to its translation when the item loads.
        /// </summary>
        private void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as MenuItem).Header = National.GetText((sender as MenuItem).Tag as string);
        }

        private void cbAddSite_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cbAddSite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AddSite();
        }

        private void cbAddDevice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (_selectedNode != null);
        }

        private void cbAddDevice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AddDevice();
        }

        private void cbRemoveSite_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Allows only sites and follower devices, so a leader device can't be removed through
            // this command.
            e.CanExecute = (IsSiteSelected || IsFollowerSelected);
        }

        private void cbRemoveSite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Remove();
        }

        private void cbChangeLogin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsDeviceSelected;
        }

        private void cbChangeLogin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ChangeLogin();
        }

        // フォーカス移動できないバグ
        private void treeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDownがここまで到達すればTreeViewがフォーカスを持つ。
            this.treeView.Focus();
        }
    }
}
