/*
 * Builds, in code, the grid of one scheduler event's actions, grouped by a numeric key that is
 * either a session id (below 1000000) or a site number offset by 1000000. Initialize clears the
 * grid and, for each group, adds a header, one editable row and one separator per action, and a
 * final row for composing a new action. Action rows bind their controls to SchedulerActionWrapper
 * objects, which are kept in actionWrappers so that m_actions_OnChange can push new data into an
 * existing row instead of rebuilding everything. The new-action row binds to a NewActionTag, whose
 * SourceId setter hides action types that do not fit the chosen source. The create button and the
 * delete images pass their work on to Scheduler.CreateSchedulerAction and the
 * Actions.DeleteSchedulerAction delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using ZaldeDex.Sessions;
using ZaldeDex.Common;

using CommonUtils;

namespace ZaldeDex.Scheduler
{
    public partial class SchedulerActionsTabView : UserControl
    {
        /// <summary>
        /// Data source for every row; Initialize reads it directly, so the Actions property must be
        /// assigned before Initialize runs.
        /// </summary>
        Actions m_actions;
        SessionList m_sessionList;

        /// <summary>
        /// Maps each displayed action's actionId to the wrapper its row is bound to. It is emptied
        /// and refilled by every Initialize, and because Dictionary.Add throws on a duplicate key,
        /// action ids must be unique across all groups.
        /// </summary>
        Dictionary<decimal, SchedulerActionWrapper> actionWrappers;

        public delegate void SetDataDelegate();

        /// <summary>
        /// Optional callback run from UserControl_Initialized; within this class it is invoked only
        /// there.
        /// </summary>
        public SetDataDelegate SetData;

        /// <summary>
        /// Write-only; besides storing the instance, it subscribes to OnChange so that changes to
        /// the action data refresh this view.
        /// </summary>
        public Actions Actions
        {
            set
            {
                m_actions = value;
                m_actions.OnChange += m_actions_OnChange;
            }
        }

        /// <summary>
        /// Write-only; stores the list and subscribes to its SelectionChanged event.
        /// </summary>
        public SessionList SessionList
        {
            set
            {
                m_sessionList = value;
                m_sessionList.SelectionChanged += m_sessionList_SelectionChanged;
            }
        }

        void m_sessionList_SelectionChanged()
        {

        }

        /// <summary>
        /// A null id or an id with no wrapper (for example a SET_POS action, which never gets a
        /// row) rebuilds the whole grid through Initialize; a known id only swaps the DataRow on
        /// the existing wrapper, so its bound controls update in place.
        /// </summary>
        void m_actions_OnChange(decimal? actionId, System.Data.DataRow dataRow)
        {
            if (actionId == null)
            {
                Initialize();
                return;
            }

            SchedulerActionWrapper schedulerActionWrapper;

            if (actionWrappers.TryGetValue(actionId.Value, out schedulerActionWrapper))
            {
                schedulerActionWrapper.Data = dataRow;
            }
            else
            {
                Initialize();
            }
        }

        /// <summary>
        /// The wrapper dictionary is created here rather than in Initialize, so m_actions_OnChange
        /// can safely look up ids even before the first build.
        /// </summary>
        public SchedulerActionsTabView()
        {
            InitializeComponent();

            actionWrappers = new Dictionary<decimal, SchedulerActionWrapper>();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Each group uses one header row, two rows per displayed
        /// action (controls plus a separator) and one new-action row, so a group with two actions
        /// fills rows 0 to 5 and the next header lands on row 6.
        /// </summary>
        public void Initialize()
        {
            Grid grid = TabViewGrid;
            int gridRow = 0;

            // Children, row definitions and wrappers are cleared together so that stale rows and
            // ids from a previous build cannot survive.
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            actionWrappers.Clear();

            var actionsDictionary = m_actions.SchedActions;

            // A null dictionary produces only a single "No event selected" label and no rows.
            if (actionsDictionary == null) 
            {
                Label l = new Label();
                l.Content = "No event selected";
                l.Margin = new Thickness(5);
                grid.Children.Add(l);

                return;
            }

            // One factory per build, given the "sHasMargin" style, creates most of the controls
            // below.
            SchedulerActionsTabViewFactory factory = new SchedulerActionsTabViewFactory((Style)Resources["sHasMargin"]);
            
            foreach (int sourceId in actionsDictionary.Keys)
            {
                var action = actionsDictionary[sourceId];
                IComparer<DbAssignSchedulerContainer.SchedAction> comparer = new ActionComparer();
                // Sorts the group's actions with ActionComparer so that rows appear in that order.
                action.Sort(comparer);

                RowDefinition rowDefinition;

                rowDefinition = new RowDefinition();
                rowDefinition.Height = GridLength.Auto;
                grid.RowDefinitions.Add(rowDefinition);

                Label actionSourceLabel = new Label();

                string sourceText;

                // Falls back to a generated title when no name is known: key 42 gives "Session 42"
                // and key 1000042 gives "Site 42".
                if (!m_actions.SessionNames.TryGetValue(sourceId, out sourceText))
                {
                    if (sourceId < 1000000)
                    {
                        sourceText = "Session " + sourceId;
                    }
                    else 
                    {
                        sourceText = "Site " + (sourceId - 1000000);
                    }
                }

                actionSourceLabel.Content = "   " + sourceText;

                actionSourceLabel.Margin = new Thickness(0, 0, 0, 5);
                actionSourceLabel.FontSize = 15;
                actionSourceLabel.Foreground = new SolidColorBrush(Color.FromRgb(220, 221, 223));
                actionSourceLabel.Background = new SolidColorBrush(Color.FromRgb(77, 77, 77));
                actionSourceLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
                actionSourceLabel.VerticalAlignment = VerticalAlignment.Stretch;
                actionSourceLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
                actionSourceLabel.VerticalContentAlignment = VerticalAlignment.Center;

                Grid.SetRow(actionSourceLabel, gridRow);
                // The header spans six columns, the widest a row can be: delete, delta, source
                // name, action type and up to two parameter panels.
                Grid.SetColumnSpan(actionSourceLabel, 6);

                grid.Children.Add(actionSourceLabel);

                ++gridRow;

                foreach (var item in action)
                {
                    // SET_POS actions get no row and no wrapper.
                    if (item.Cmd == SessionCmd.SET_POS)
                    {
                        continue;
                    }

                    SchedulerActionWrapper p = new SchedulerActionWrapper(item);
                    // Registering the wrapper here is what lets m_actions_OnChange update this row
                    // later without a rebuild.
                    actionWrappers.Add(item.actionId, p);

                    rowDefinition = new RowDefinition();
                    rowDefinition.Height = GridLength.Auto;
                    grid.RowDefinitions.Add(rowDefinition);

                    int gridColumn = 0;

                    //*** DELETE BUTTON ***/

                    Image deleteButton = factory.CreateImage(this, "rImageDelete", 12, "Delete this action", true);
                    // The delete handler reads the action id back from Tag with a decimal unboxing
                    // cast, so ActionId must be a decimal value.
                    deleteButton.Tag = item.ActionId;
                    deleteButton.MouseLeftButtonDown += deleteButton_MouseLeftButtonDown;

                    Grid.SetRow(deleteButton, gridRow);
                    Grid.SetColumn(deleteButton, gridColumn++);

                    grid.Children.Add(deleteButton);

                    /*** DELTA (TIME OFFSET) ***/

                    TimeSpan t = item.TimeDelta;
                    double totalSeconds = t.TotalSeconds;
                    // The offset is rounded to whole seconds before display, e.g. 12.6 s becomes
                    // 13 s and is shown as "00:00:13".
                    totalSeconds = Math.Round(totalSeconds);

                    TextBox textBox = factory.CreateTextBox();

                    textBox.Text = TimeSpan.FromSeconds(totalSeconds).ToString();

                    Binding deltaBinding = new Binding("Delta");
                    deltaBinding.Converter = new TimeSpanConverter();
                    // With LostFocus, the wrapper's Delta is written only when the user leaves the
                    // box, not on each keystroke.
                    deltaBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
                    textBox.DataContext = p;
                    textBox.SetBinding(TextBox.TextProperty, deltaBinding);

                    Grid.SetRow(textBox, gridRow);
                    Grid.SetColumn(textBox, gridColumn++);

                    grid.Children.Add(textBox);

                    /*** SOURCE NAME ***/

                    if (sourceId < 1000000) // if this is a session (not a site) we can display the source name
                    {
                        string sourceName;
                        // The name is looked up by the item's own SourceId; a missing name still
                        // yields an empty label so that later columns keep their positions.
                        if (!m_actions.SourceNames.TryGetValue(item.SourceId, out sourceName))
                        {
                            sourceName = "";
                        }

                        Label actionTypeLabel = factory.CreateLabel(sourceName, true);
                        actionTypeLabel.Style = (Style)Resources["sCommonWidth"];

                        Grid.SetRow(actionTypeLabel, gridRow);
                        Grid.SetColumn(actionTypeLabel, gridColumn++);

                        grid.Children.Add(actionTypeLabel);
                    }

                    /*** ACTION TYPE ***/

                    {
                        // Label text comes from the item's localized command name.
                        Label actionTypeLabel = factory.CreateLabel(item.GetLocalizedCmd(), true);
                        actionTypeLabel.Style = (Style)Resources["sCommonWidth"];

                        Grid.SetRow(actionTypeLabel, gridRow);
                        Grid.SetColumn(actionTypeLabel, gridColumn++);

                        grid.Children.Add(actionTypeLabel);
                    }

                    switch (item.Cmd)
                    {
                        case SessionCmd.PLAY:
                            // A PLAY row gets its file selector only when a playlist is known for
                            // the item's source; otherwise the row ends after the action-type
                            // column.
                            if (m_actions.SourcePlaylist.ContainsKey(item.SourceId))
                            {
                                Actions.Playlist p2 = m_actions.SourcePlaylist[item.SourceId];

                                StackPanel stringPanel = factory.CreateStackPanel(p);

                                ComboBox combo = factory.CreateComboBox();


                                // Two-way index/id maps let the converter turn the bound file id
                                // into a combo index and back; index 0 is reserved for "play from
                                // beginning" with id -1.
                                Dictionary<int, decimal> idx2id = new Dictionary<int,decimal>();
                                Dictionary<decimal, int> id2idx = new Dictionary<decimal, int>();

                                ComboBoxItem cbf = new ComboBoxItem();
                                cbf.Content = "*** Play from beginning ***";
                                combo.Items.Add(cbf);

                                idx2id[0] = -1;
                                id2idx[-1] = 0;

                                int cIdx = 1;

                                foreach(var i in p2.Items)
                                {
                                    // Only the file name part of the stored path is shown, with an
                                    // empty string as the default value.
                                    string pathStr = Path.GetFileName(i.fileName.GetValueFromDBObject(""));
                                    ComboBoxItem it = new ComboBoxItem();
                                    it.Content = pathStr;
                                    combo.Items.Add(it);

                                    idx2id[cIdx] = i.fileId;
                                    // Written with the indexer, so if a file id occurs twice its
                                    // reverse entry points to the last matching index.
                                    id2idx[i.fileId] = cIdx;

                                    cIdx++;
                                }
                                Binding b = new Binding("CmdPar3");
                                b.Converter = new PlayFromFileConverter();
                                // The converter gets both maps as a Pair; e.g. files with ids 17
                                // and 23 give idx2id {0:-1, 1:17, 2:23} and id2idx {-1:0, 17:1,
                                // 23:2}.
                                b.ConverterParameter = new Pair(idx2id, id2idx);

                                combo.SetBinding(ComboBox.SelectedIndexProperty, b);

                                combo.Style = (Style)Resources["sCommonWidth"];
                                // Width is set after the style, so this 192 overrides any width
                                // from "sCommonWidth".
                                combo.Width = 192;


                                Label stringLabel = factory.CreateLabel("Play from file: ", true);

                                stringPanel.Children.Add(stringLabel);
                                stringPanel.Children.Add(combo);

                                Grid.SetColumn(stringPanel, gridColumn++);
                                Grid.SetRow(stringPanel, gridRow);

                                grid.Children.Add(stringPanel);
                            }
                            break;
                        case SessionCmd.SET_VOL:
                            {
                                StackPanel panel1 = factory.CreateStackPanel(p);
                                StackPanel panel2 = factory.CreateStackPanel(p);

                                // The slider ranges from 0 to 100 and is bound to CmdPar3 through
                                // VolumeConverter.
                                Slider slider = factory.CreateSlider(0, 100, new VolumeConverter(), "CmdPar3", 1);

                                Label percentageLabel = new Label();

                                // The percentage label follows the slider's Value directly instead
                                // of the wrapper, so it updates while the slider is dragged.
                                Binding percentageBinding = new Binding("Value");
                                percentageBinding.Source = slider;
                                percentageBinding.Converter = new PercentageConverter();

                                percentageLabel.SetBinding(ContentControl.ContentProperty, percentageBinding);
                                percentageLabel.Style = (Style)Resources["sHasMargin"];

                                Label stringLabel = factory.CreateLabel("Volume: ", true);
                                Label stringLabel2 = factory.CreateLabel("Duration of change: ", true);
                                Label stringLabel3 = factory.CreateLabel("seconds", true);

                                // The fade duration is bound to CmdPar4 through
                                // MilisecondsToSecondsConverter; the duration label and the
                                // "seconds" label sit around it in a second panel and a second
                                // column.
                                WpfNumericUpDown upDown = factory.CreateNumericUpDown(new MilisecondsToSecondsConverter(), "CmdPar4");

                                panel1.Children.Add(stringLabel);
                                panel1.Children.Add(slider);
                                panel1.Children.Add(percentageLabel);

                                panel2.Children.Add(stringLabel2);
                                panel2.Children.Add(upDown.Panel);
                                panel2.Children.Add(stringLabel3);

                                Grid.SetColumn(panel1, gridColumn++);
                                Grid.SetRow(panel1, gridRow);

                                grid.Children.Add(panel1);

                                Grid.SetColumn(panel2, gridColumn++);
                                Grid.SetRow(panel2, gridRow);

                                grid.Children.Add(panel2);

                                break;
                            }
                        case SessionCmd.SET_POS:
                            {
                                StackPanel panel1 = factory.CreateStackPanel(p);

                                Slider slider = factory.CreateSlider(0, 600000, null, "CmdPar3", 1000);

                                Label timeLabel = new Label();

                                Binding timeBinding = new Binding("Value");
                                timeBinding.Source = slider;
                                timeBinding.Converter = new MillisecondsToStringConverter();

                                timeLabel.SetBinding(ContentControl.ContentProperty, timeBinding);
                                timeLabel.Style = (Style)Resources["sHasMargin"];

                                Label stringLabel = factory.CreateLabel("Position: ", true);

                                panel1.Children.Add(stringLabel);
                                panel1.Children.Add(slider);
                                panel1.Children.Add(timeLabel);

                                Grid.SetColumn(panel1, gridColumn++);
                                Grid.SetRow(panel1, gridRow);

                                grid.Children.Add(panel1);

                                break;
                            }
                        case SessionCmd.SET_BAL:
                            {
                                StackPanel panel1 = factory.CreateStackPanel(p);
                                StackPanel panel2 = factory.CreateStackPanel(p);

                                // Balance uses a symmetric range from -100 to 100 with no
                                // converter on CmdPar3.
                                Slider slider = factory.CreateSlider(-100, 100, null, "CmdPar3", 1);

                                Label percentageLabel = new Label();

                                // Unlike volume, the label shows the slider's raw Value without a
                                // converter.
                                Binding percentageBinding = new Binding("Value");
                                percentageBinding.Source = slider;

                                percentageLabel.SetBinding(ContentControl.ContentProperty, percentageBinding);
                                percentageLabel.Style = (Style)Resources["sHasMargin"];

                                Label stringLabel = factory.CreateLabel("Balance: ", true);
                                Label stringLabel2 = factory.CreateLabel("Duration of change: ", true);
                                Label stringLabel3 = factory.CreateLabel("seconds", true);

                                WpfNumericUpDown upDown = factory.CreateNumericUpDown(new MilisecondsToSecondsConverter(), "CmdPar4");

                                panel1.Children.Add(stringLabel);
                                panel1.Children.Add(slider);
                                panel1.Children.Add(percentageLabel);

                                panel2.Children.Add(stringLabel2);
                                panel2.Children.Add(upDown.Panel);
                                panel2.Children.Add(stringLabel3);

                                Grid.SetColumn(panel1, gridColumn++);
                                Grid.SetRow(panel1, gridRow);

                                grid.Children.Add(panel1);

                                Grid.SetColumn(panel2, gridColumn++);
                                Grid.SetRow(panel2, gridRow);

                                grid.Children.Add(panel2);

                                break;
                            }
                        case SessionCmd.ACTIVATE_SESSION:
                        case SessionCmd.DEACTIVATE_SESSION:
                            {
                                StackPanel panel1 = factory.CreateStackPanel(p);

                                ComboBox c = factory.CreateComboBox();

                                // Items are added in the enum's value order, so the combo index
                                // matches the position of the value in Enum.GetValues;
                                // ActivateSourcesConverter maps that index to CmdPar2 and back.
                                foreach (ActivateSourcesEnum aEnum in Enum.GetValues(typeof(ActivateSourcesEnum)))
                                {

                                    // Localization keys are "SESS_CMD2_" followed by the enum
                                    // member name.
                                    string aEnumLocalization = CommonUtils.National.GetText("SESS_CMD2_" + aEnum);

                                    ComboBoxItem comboItem = new ComboBoxItem();
                                    comboItem.Content = aEnumLocalization;

                                    c.Items.Add(comboItem);
                                }

                                Binding b = new Binding("CmdPar2");
                                b.Converter = new ActivateSourcesConverter();

                                c.SetBinding(Selector.SelectedIndexProperty, b);
                                c.Style = (Style)Resources["sCommonWidth"];

                                panel1.Children.Add(c);

                                Grid.SetColumn(panel1, gridColumn++);
                                Grid.SetRow(panel1, gridRow);

                                grid.Children.Add(panel1);

                                break;
                            }
                        case SessionCmd.ENABLE_SOURCE:
                        case SessionCmd.DISABLE_SOURCE:
                            {
                                // Site actions carry the offset key in sessionId, so 1000000 is
                                // subtracted to find the site's device-source list; without a list
                                // the row has no selector.
                                if (m_actions.SiteDeviceSourcelist.ContainsKey(item.sessionId - 1000000))
                                {

                                    StackPanel panel1 = factory.CreateStackPanel(p);

                                    ComboBox listComboBox = factory.CreateComboBox();

                                    Actions.DeviceSources deviceSourcesList = m_actions.SiteDeviceSourcelist[item.sessionId - 1000000];

                                    Dictionary<int, decimal> idx2id = new Dictionary<int, decimal>();
                                    Dictionary<decimal, int> id2idx = new Dictionary<decimal, int>();

                                    ComboBoxItem noneItem = new ComboBoxItem();
                                    noneItem.Content = "None";
                                    listComboBox.Items.Add(noneItem);

                                    // Index 0 is "None" mapped to id -1, and device sources follow
                                    // from index 1, the same layout as the playlist selector.
                                    idx2id[0] = -1;
                                    id2idx[-1] = 0;

                                    int cIdx = 1;


                                    foreach ( var i in deviceSourcesList.Items )
                                    {
                                        string nameStr = i.name.GetValueFromDBObject("");

                                        ComboBoxItem it = new ComboBoxItem();
                                        it.Content = nameStr;

                                        listComboBox.Items.Add(it);

                                        idx2id[cIdx] = i.id;
                                        id2idx[i.id] = cIdx;

                                        cIdx++;
                                    }

                                    Binding b = new Binding("CmdPar2");
                                    // PlayFromFileConverter is reused here because it only
                                    // translates through the index/id Pair; the result is bound to
                                    // CmdPar2.
                                    b.Converter = new PlayFromFileConverter();
                                    b.ConverterParameter = new Pair(idx2id, id2idx);

                                    listComboBox.SetBinding(Selector.SelectedIndexProperty, b);
                                    listComboBox.Style = (Style)Resources["sCommonWidth"];

                                    panel1.Children.Add(listComboBox);

                                    Grid.SetColumn(panel1, gridColumn++);
                                    Grid.SetRow(panel1, gridRow);

                                    grid.Children.Add(panel1);

                                }


                            }
                            break;
                    }

                    //end of foreach (action in list)
                    ++gridRow;

                    rowDefinition = new RowDefinition();
                    rowDefinition.Height = GridLength.Auto;
                    grid.RowDefinitions.Add(rowDefinition);

                    Label emptyLine = new Label();
                    emptyLine.Height = 1;
                    emptyLine.Background = new SolidColorBrush(Colors.LightGray);

                    Grid.SetRow(emptyLine, gridRow);
                    Grid.SetColumnSpan(emptyLine, 6);

                    grid.Children.Add(emptyLine);

                    ++gridRow;
                }

                // After the actions, one more row holds either a "No sources" label or the
                // controls for composing a new action.
                rowDefinition = new RowDefinition();
                rowDefinition.Height = GridLength.Auto;
                grid.RowDefinitions.Add(rowDefinition);

                LinkedList<decimal> playlistList;
                // TryGetValue leaves playlistList null for unknown keys, which the next line
                // treats the same as an empty list.
                m_actions.SessionSourceIds.TryGetValue(sourceId, out playlistList);

                bool isEmptySessionList = playlistList == null || playlistList.Count == 0;

                // Only sessions without sources are blocked; a site with no source list still gets
                // the new-action row, just without a source selector.
                if (isEmptySessionList && sourceId < 1000000)
                {
                    Label noSourcesLabel = factory.CreateLabel("No sources", true);

                    Grid.SetRow(noSourcesLabel, gridRow);
                    Grid.SetColumn(noSourcesLabel, 1);
                    Grid.SetColumnSpan(noSourcesLabel, 6);

                    grid.Children.Add(noSourcesLabel);
                }
                else
                {
                    TextBox newActionDeltaTimeBox = factory.CreateTextBox();

                    ComboBox newActionSourceBox = factory.CreateComboBox();
                    // Despite the names, newActionSourceBox lists action types and newActioTypeBox
                    // lists sources; the NewActionTag constructor receives them in that order as
                    // actionType and source.
                    ComboBox newActioTypeBox = null;

                    NewActionTag newActionTag;
                    if (!isEmptySessionList)
                    {
                        newActioTypeBox = factory.CreateComboBox();

                        newActionTag = new NewActionTag(this, sourceId, null, newActionSourceBox, newActioTypeBox);
                    }
                    else
                    {
                        newActionTag = new NewActionTag(this, sourceId, null, newActionSourceBox, null);
                    }

                    // The new action starts with a zero offset and NONE, which the create button
                    // rejects until a type is chosen.
                    newActionTag.Delta = new TimeSpan();
                    newActionTag.ActionType = SessionCmd.NONE;

                    if (!isEmptySessionList)
                    {
                        // Setting SourceId runs its setter, which calls UpdateActionTypeComboBox
                        // while the action combo box is still empty, so no visibility changes
                        // happen yet.
                        newActionTag.SourceId = playlistList.First.Value;
                    }

                    Grid.SetRow(newActionDeltaTimeBox, gridRow);
                    Grid.SetColumn(newActionDeltaTimeBox, 1);

                    grid.Children.Add(newActionDeltaTimeBox);

                    // The binding's source is set explicitly to the tag, so this box does not
                    // depend on a DataContext; the value is written back on LostFocus.
                    Binding deltaTimeBinding = new Binding("Delta");
                    deltaTimeBinding.Source = newActionTag;
                    deltaTimeBinding.Converter = new TimeSpanConverter();
                    deltaTimeBinding.Mode = BindingMode.TwoWay;
                    deltaTimeBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

                    newActionDeltaTimeBox.SetBinding(TextBox.TextProperty, deltaTimeBinding);

                    if (!isEmptySessionList)
                    {
                        Dictionary<int, decimal> idx2id = new Dictionary<int, decimal>();
                        Dictionary<decimal, int> id2idx = new Dictionary<decimal, int>();

                        // Source indices start with "<session>" at 0 mapped to -1, followed by the
                        // sources in list order; e.g. sources {5, 9} give idx2id {0:-1, 1:5, 2:9}.
                        // Add throws if the list repeats a source id.
                        int cIdx = 0;

                        ComboBoxItem cbf = new ComboBoxItem();
                        decimal actId = -1;
                        cbf.Content = "<session>";
                        cbf.Tag = actId;
                        newActioTypeBox.Items.Add(cbf);

                        idx2id.Add(cIdx, actId);
                        id2idx.Add(actId, cIdx);
                        cIdx++;

                        foreach (decimal os in playlistList)
                        {
                            string sourceName;

                            if (!m_actions.SourceNames.TryGetValue(os, out sourceName))
                            {
                                // Unnamed sources are shown as "Source " plus their id.
                                sourceName = "Source " + os;
                            }

                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = sourceName;
                            item.Tag = os;

                            newActioTypeBox.Items.Add(item);

                            idx2id.Add(cIdx, os);
                            id2idx.Add(os, cIdx);

                            cIdx++;

                        }
                        newActioTypeBox.Text = "Choose playlist...";
                        newActioTypeBox.Style = (Style)Resources["sCommonWidth"];

                        newActioTypeBox.SelectedIndex = 0;

                        // Choosing a source writes SourceId on LostFocus, and its setter then
                        // refreshes which action types are visible.
                        Binding sourceIdBinding = new Binding("SourceId");
                        sourceIdBinding.Source = newActionTag;
                        sourceIdBinding.Converter = new SourceIdConverter();
                        sourceIdBinding.ConverterParameter = new Pair(idx2id, id2idx);
                        sourceIdBinding.Mode = BindingMode.TwoWay;
                        sourceIdBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

                        newActioTypeBox.SetBinding(Selector.SelectedIndexProperty, sourceIdBinding);
                    }

                    // Same index/command mapping idea as the source maps, but keyed by the
                    // position in the filtered list below, not by enum value.
                    Dictionary<int, SessionCmd> idx2action = new Dictionary<int, SessionCmd>();
                    Dictionary<SessionCmd, int> action2idx = new Dictionary<SessionCmd, int>();

                    int idx = 0;
                    

                    // SET_POS is never offered; sessions exclude ENABLE_SOURCE and DISABLE_SOURCE,
                    // and sites are offered only NONE, ENABLE_SOURCE and DISABLE_SOURCE, so a
                    // site's combo has three entries at indices 0 to 2 in enum order.
                    foreach (SessionCmd aEnum in Enum.GetValues(typeof(SessionCmd)))
                    {
                        if (aEnum == SessionCmd.SET_POS)
                        {
                            continue;
                        }

                        if ( sourceId < 1000000 )
                        { //session
                            if ((aEnum == SessionCmd.DISABLE_SOURCE) || (aEnum == SessionCmd.ENABLE_SOURCE))
                            {
                                continue;
                            }
                        }
                        else
                        { // site
                            if ((aEnum != SessionCmd.DISABLE_SOURCE) && (aEnum != SessionCmd.ENABLE_SOURCE) && (aEnum != SessionCmd.NONE))
                            {
                                continue;
                            }
                        }
                        
                        // Localization keys are "SESS_CMD_" followed by the enum member name, the
                        // same as the command names elsewhere.
                        string aEnumLocalization = CommonUtils.National.GetText("SESS_CMD_" + aEnum);

                        ComboBoxItem comboItem = new ComboBoxItem();
                        comboItem.Content = aEnumLocalization;
                        // The Tag holds the SessionCmd, which UpdateActionTypeComboBox casts back
                        // to decide visibility.
                        comboItem.Tag = aEnum;

                        newActionSourceBox.Items.Add(comboItem);

                        idx2action.Add(idx, aEnum);
                        action2idx.Add(aEnum, idx);
                        idx++;

                    }
                    newActionSourceBox.Text = "Choose action...";
                    newActionSourceBox.Style = (Style)Resources["sCommonWidth"];

                    {
                        // ActionType is two-way, so a reset to NONE in the SourceId setter is
                        // pushed back to this combo box through ActionTypeConverter.
                        Binding actionTypeBinding = new Binding("ActionType");
                        actionTypeBinding.Source = newActionTag;
                        actionTypeBinding.Converter = new ActionTypeConverter();
                        actionTypeBinding.ConverterParameter = new Pair(idx2action, action2idx);
                        actionTypeBinding.Mode = BindingMode.TwoWay;
                        actionTypeBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

                        newActionSourceBox.SetBinding(Selector.SelectedIndexProperty, actionTypeBinding);
                    }

                    {
                        {
                            StackPanel newActionButtonPanel = factory.CreateStackPanel(null);
                            newActionButtonPanel.Children.Add(factory.CreateImage(this, "rImageAdd", 12, null, false));
                            newActionButtonPanel.Children.Add(factory.CreateLabel("Create new action", false));

                            // The button's content is a panel holding the add image and the
                            // caption.
                            Button newActionButton = factory.CreateButton(newActionButtonPanel);

                            // The click handler reads the tag back from the button, which is how
                            // each group's button knows its own pending values.
                            newActionButton.Tag = newActionTag;
                            newActionButton.Click += createNewActionButton_Click;
                            newActionButton.HorizontalAlignment = HorizontalAlignment.Left;
                            newActionButton.Padding = new Thickness(5, 0, 5, 0);

                            // The source combo exists only when the group has sources; in that
                            // case it takes column 2, while the action combo and the button always
                            // take columns 3 and 4 to 5.
                            if (newActioTypeBox != null)
                            {
                                Grid.SetRow(newActioTypeBox, gridRow);
                                Grid.SetColumn(newActioTypeBox, 2);
                            }

                            Grid.SetRow(newActionSourceBox, gridRow);
                            Grid.SetColumn(newActionSourceBox, 3);

                            Grid.SetRow(newActionButton, gridRow);
                            Grid.SetColumn(newActionButton, 4);
                            Grid.SetColumnSpan(newActionButton, 2);

                            if (newActioTypeBox != null)
                            {
                                grid.Children.Add(newActioTypeBox);
                            }
                            grid.Children.Add(newActionSourceBox);
                            grid.Children.Add(newActionButton);
                        }
                    }
                }

                ++gridRow;
            }
        }

        /// <summary>
        /// Shows or hides each action entry based on the selected source id. Activate/deactivate
        /// show only for the "&lt;session&gt;" entry (id -1); PLAY, STOP, SET_VOL and SET_BAL show
        /// only for a real source id (0 or more); any other command shows only if SourceTypes marks
        /// that source as "PLAY_LIST".
        /// </summary>
        private void UpdateActionTypeComboBox(decimal sourceId, ComboBox actionTypeComboBox)
        {
            foreach (ComboBoxItem comboItem in actionTypeComboBox.Items)
            {
                // Every item must carry a SessionCmd in Tag, which Initialize ensures when it
                // fills the action combo box.
                SessionCmd sourceAction = (SessionCmd)comboItem.Tag;

                bool visible = false;

                if (sourceAction == SessionCmd.ACTIVATE_SESSION || sourceAction == SessionCmd.DEACTIVATE_SESSION)
                {
                    visible = sourceId < 0;
                }
                else if (sourceAction == SessionCmd.PLAY || sourceAction == SessionCmd.STOP || sourceAction == SessionCmd.SET_VOL || sourceAction == SessionCmd.SET_BAL)
                {
                    visible = sourceId >= 0;
                }
                else
                {
                    // Unknown source ids fail the ContainsKey test, so these commands stay hidden
                    // for them.
                    visible = m_actions.SourceTypes.ContainsKey(sourceId) && m_actions.SourceTypes[sourceId] == "PLAY_LIST";
                }

                comboItem.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Turns the pending values of one group's NewActionTag into a scheduler action; nothing is
        /// created while the type is NONE.
        /// </summary>
        private void createNewActionButton_Click(object sender, RoutedEventArgs e)
        {
            NewActionTag set = (NewActionTag)((Control)sender).Tag;

            if (set.ActionType == SessionCmd.NONE)
            {
                MessageBox.Show("Please, specify a type of the new action.", "Action not created", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            decimal sourceId = set.SourceId;

            // For activate/deactivate, the id sent is ActivateSources instead of the selected
            // source, which defaults to 1 from the NewActionTag constructor.
            if (set.ActionType == SessionCmd.ACTIVATE_SESSION || set.ActionType == SessionCmd.DEACTIVATE_SESSION)
            {
                sourceId = set.ActivateSources;
            }

            // The offset is sent in milliseconds, e.g. 1 min 30 s becomes 90000, together with the
            // group key that was stored as m_sessionId.
            Scheduler.CreateSchedulerAction(m_actions.SchedulerId, (decimal)set.Delta.TotalMilliseconds, set.ActionType,
                set.m_sessionId, sourceId, decimal.MinusOne, 0, m_actions.AutoCreateSchedActivation);
        }

        private void deleteButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The id comes from the Tag that Initialize set on this image.
            decimal actionId = (decimal)((Image)sender).Tag;

            // Deletion happens only if the Actions object supplies a delete delegate; otherwise
            // the click does nothing.
            if (m_actions.DeleteSchedulerAction != null)
            {
                m_actions.DeleteSchedulerAction(actionId, true);
            }
        }

        /// <summary>
        /// Binding source for a group's new-action row. It holds the pending offset, type, source
        /// and activation value, and raises PropertyChanged on each change so that the two-way
        /// bindings refresh their controls.
        /// </summary>
        public class NewActionTag : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            SchedulerActionsTabView m_parent;

            public decimal m_sessionId;
            public TextBox m_deltaTime;
            public ComboBox m_actionType;
            public ComboBox m_source;

            TimeSpan delta;
            SessionCmd actionType;
            decimal sourceId;
            decimal activateSources;

            private void OnPropertyChanged(String info)
            {
                // The handler is copied to a local variable so that the null check and the call
                // use the same delegate, even if subscribers change in between.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(info));
            }

            /// <summary>
            /// actionType must be the combo box of commands, since the SourceId setter reads its
            /// items and selection; Initialize passes null for deltaTime.
            /// </summary>
            public NewActionTag(SchedulerActionsTabView parent, decimal sessionId, TextBox deltaTime, ComboBox actionType, ComboBox source)
            {
                m_parent = parent;
                m_sessionId = sessionId;
                m_deltaTime = deltaTime;
                m_actionType = actionType;
                m_source = source;

                activateSources = 1;
            }

            public TimeSpan Delta
            {
                set
                {
                    delta = value;
                    OnPropertyChanged("Delta");
                }
                get
                {
                    return delta;
                }
            }

            public SessionCmd ActionType
            {
                set
                {
                    actionType = value;
                    OnPropertyChanged("ActionType");
                } 
                get
                {
                    return actionType;
                }
            }

            /// <summary>
            /// Order matters: store, notify, refresh which action types are visible, then clear the
            /// chosen type if it was just hidden.
            /// </summary>
            public decimal SourceId
            {
                set
                {
                    sourceId = value;
                    OnPropertyChanged("SourceId");
                    m_parent.UpdateActionTypeComboBox(sourceId, m_actionType);

                    ComboBoxItem actionItem = (ComboBoxItem)m_actionType.SelectedItem;

                    // Resetting to NONE goes through the ActionType setter, so the bound action
                    // combo box is told to change too, and the create button then asks for a type
                    // again.
                    if (actionItem != null && actionItem.Visibility == Visibility.Collapsed)
                    {
                        ActionType = SessionCmd.NONE;
                    }
                }
                get
                {
                    return sourceId;
                }
            }

            public decimal ActivateSources
            {
                set
                {
                    activateSources = value;
                    OnPropertyChanged("ActivateSources");
                }
                get
                {
                    return activateSources;
                }
            }
        }

        /// <summary>
        /// Runs the SetData callback, if one was assigned, when the control reports that it is
        /// initialized.
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            if (SetData != null)
            {
                SetData();
            }
        }
    }
}
