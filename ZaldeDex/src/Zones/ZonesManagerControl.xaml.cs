/*
 * Backs a Telerik tree view of zones, where a zone can be moved under another zone and
 * destinations can be dropped onto a zone. The constructor wires drag handlers and the shared
 * ZonesManagerDataContext, then Init registers the needed tables and hands their indices to the
 * ZonesManagerSource, which works on the same data context. Drops and tree drag-ends turn into
 * named DbXmlExecutor commands ("MoveZone", "AddDestinationToZone"), while the create, remove and
 * rename commands go through the source or the tree's edit mode. Selection changes publish the
 * selected zone's Id as a provided parameter and raise UpdateLinks when command availability
 * changes. Rename edits are checked for empty and duplicate names before they are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using Telerik.Windows.DragDrop.Behaviors;

using CommonUtils;

using TracePrintGenerated;

using Wrapper;

using ZaldeDex.Constants;

using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Interaction logic for ZonesManagerControl.xaml
    /// </summary>
    public partial class ZonesManagerControl : DbWpfView
    {
        /// <summary>
        /// Static, so every instance shares them; the cb*_CanExecute and cb*_Executed handlers
        /// below supply this control's logic for each command.
        /// </summary>
        public static RoutedCommand CreateZoneCommand = new RoutedCommand();
        public static RoutedCommand RemoveZoneCommand = new RoutedCommand();
        public static RoutedCommand RenameZoneCommand = new RoutedCommand();
        /// <summary>
        /// Raised through OnUpdateLinks only when a selection change flips at least one of
        /// CanRenameZone, CanCreateZoon or CanRemoveZone.
        /// </summary>
        public event EventHandler UpdateLinks;

        /// <summary>
        /// Key under which rtvZones_SelectionChanged publishes the selected zone's Id through
        /// SetProvidedPar.
        /// </summary>
        public const string SelectedZoneIdParameter = "SelectedZoneId";

        /// <summary>
        /// Shared state: the same instance becomes the WPF DataContext here and is assigned to
        /// m_source.DataContext in Init, so the tree bindings and the source read and write one
        /// Zones collection and one SelectedZone.
        /// </summary>
        ZonesManagerDataContext m_zonesManagerDataContext = new ZonesManagerDataContext();
        ZonesManagerSource m_source;
        /// <summary>
        /// Name captured in rtvZones_EditStarted, so rtvZones_PreviewEdited can accept an unchanged
        /// name even though a zone with that name (the edited one) already exists.
        /// </summary>
        string m_oldZoneName = string.Empty;

        public ZonesManagerControl()
        {
            // Must run before InitializeDragOperation, because the drag handlers attach to
            // rtvZones, which this call creates.
            InitializeComponent();
            InitializeDragOperation();
            DataContext = m_zonesManagerDataContext;
            // The source gets its data context and table indices only later, in Init.
            m_source = new ZonesManagerSource(this);
        }

        public override void Init()
        {
            base.Init();
            // Each AddNeededPar call returns an index that is passed to m_source.Init in this
            // exact order; the groups table is filtered with a pattern of the form
            // TypeColumn='megagroup value', built by string.Format.
            int srvTableIndex = AddNeededPar(ELLELIX_SRVT_GLOBAL.TableName);
            int groupsTableIndex = AddNeededPar(ELLELIX_SRVT_GROUPS.TableName, filterPattern: string.Format("{0}='{1}'", ELLELIX_SRVT_GROUPS.Type.ColumnName, ELLELIX_SRV_E_GROUP_TYPE.ELLELIX_SRV_E_GROUP_TYPE_MEGAGROUP));
            int groupsRecsTableIndex = AddNeededPar(ELLELIX_SRVT_GROUPS_RECS.TableName);
            int speakersTableIndex = AddNeededPar(ELLELIX_SRVT_SPEAKERS.TableName);
            int speakersInfoTableIndex = AddNeededPar(ELLELIX_SRVT_SPEAKERS_INFO.TableName);
            int commonDstsTableIndex = AddNeededPar(ELLELIX_SRVT_COMMON_DSTS.TableName);
            int commonDstsInfoTableIndex = AddNeededPar(ELLELIX_SRVT_COMMON_DSTS_INFO.TableName);
            // The data context is assigned before m_source.Init, so it is in place when the source
            // initializes.
            m_source.DataContext = m_zonesManagerDataContext;
            m_source.Init(srvTableIndex, groupsTableIndex, groupsRecsTableIndex, speakersTableIndex, speakersInfoTableIndex, commonDstsTableIndex, commonDstsInfoTableIndex);
            // The source is registered with the base view only after it has been initialized.
            AddSource(m_source);
        }

        /// <summary>
        /// The header text is looked up with the item's Tag string as the key, so each menu item
        /// using this handler must carry a text key in Tag.
        /// </summary>
        void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.MenuItem).Header = National.GetText((sender as System.Windows.Controls.MenuItem).Tag as string);
        }

        #region Drag and Drop operations

        void InitializeDragOperation()
        {
            // The trailing true registers each handler for handled events too, so it still fires
            // when an inner element of the tree has already marked the event handled.
            DragDropManager.AddDragInitializeHandler(rtvZones, OnDragInitialize, true);
            DragDropManager.AddDragEnterHandler(rtvZones, OnDragEnter, true);
            DragDropManager.AddDragLeaveHandler(rtvZones, OnDragLeave, true);
            DragDropManager.AddDragOverHandler(rtvZones, OnDragOver, true);
            DragDropManager.AddDropHandler(rtvZones, OnDrop, true);
        }

        void OnDragInitialize(object sender, DragInitializeEventArgs e)
        {
            // The drag starts from a RadTreeViewItem whose bound item is a ZoneItem.
            ZoneItem item = (e.OriginalSource as RadTreeViewItem).Item as ZoneItem;
            // The default zone can never be dragged; cancelling here stops the drag before any
            // payload is built.
            if (item.IsDefaultZone)
            {
                e.Cancel = true;
                return;
            }

            // The keys "zone" and "effect" are read back by OnDragOverForZones and OnDropForZones,
            // so they must stay in step with those handlers.
            IDragPayload payload = DragDropPayloadManager.GeneratePayload(null);
            e.AllowedEffects = DragDropEffects.Move;

            DragDropVisualEffect<ZoneItem> effect = new DragDropVisualEffect<ZoneItem> { Data = item };
            payload.SetData("zone", item);
            payload.SetData("effect", effect);

            e.Data = payload;
            // The drag visual shows the effect object through the DragZoneTemplate resource;
            // OnDragOverForZones updates that object's IsDropEnabled as the pointer moves.
            e.DragVisual = new System.Windows.Controls.ContentControl { ContentTemplate = rtvZones.Resources["DragZoneTemplate"] as DataTemplate, Content = effect };
            // Keeps the visual offset by the point where the drag started.
            e.DragVisualOffset = e.RelativeStartPoint;
        }

        void OnDragEnter(object sender, DragEventArgs args)
        {
            // Puts the tree item under the pointer into the "MouseOver" visual state during a
            // drag; OnDragLeave returns it to "Normal".
            RadTreeViewItem container = VisualUpwardSearch(args.OriginalSource as DependencyObject);
            if (container != null)
            {
                VisualStateManager.GoToState(container, "MouseOver", true);
            }
        }

        void OnDragLeave(object sender, DragEventArgs args)
        {
            RadTreeViewItem container = VisualUpwardSearch(args.OriginalSource as DependencyObject);
            if (container != null)
            {
                VisualStateManager.GoToState(container, "Normal", true);
            }
        }

        /// <summary>
        /// Both checks run on every drag-over, but each acts only when its payload key is present.
        /// A zone drag carries "zone" and a destination drag carries "destinations", so in practice
        /// one of them applies.
        /// </summary>
        void OnDragOver(object sender, DragEventArgs args)
        {
            OnDragOverForZones(args);
            OnDragOverForDestinations(args);
            args.Handled = true;
        }

        void OnDragOverForZones(DragEventArgs args)
        {
            // Null when the payload has no "zone" entry, for example during a destination drag,
            // and the method then does nothing.
            ZoneItem item = DragDropPayloadManager.GetDataFromObject(args.Data, "zone") as ZoneItem;
            if (item != null)
            {
                DragDropVisualEffect<ZoneItem> effect = DragDropPayloadManager.GetDataFromObject(args.Data, "effect") as DragDropVisualEffect<ZoneItem>;
                RadTreeViewItem container = VisualUpwardSearch(args.OriginalSource as DependencyObject);
                // Move is allowed only over a tree item whose zone passes CanZoneBeNewChildOfZone.
                // Otherwise Effects is None, and effect.IsDropEnabled mirrors the decision.
                if (container != null && CanZoneBeNewChildOfZone(item, container.Item as ZoneItem))
                {
                    effect.IsDropEnabled = true;
                    args.Effects = DragDropEffects.Move;
                }
                else
                {
                    effect.IsDropEnabled = false;
                    args.Effects = DragDropEffects.None;
                }
            }
        }

        void OnDragOverForDestinations(DragEventArgs args)
        {
            // Destination drags come from a source whose payload stores a List<Destination> under
            // "destinations" and a DestinationsDragDropVisualEffectData under "effect".
            List<Destination> dsts = DragDropPayloadManager.GetDataFromObject(args.Data, "destinations") as List<Destination>;
            if (dsts != null)
            {
                DestinationsDragDropVisualEffectData effect = DragDropPayloadManager.GetDataFromObject(args.Data, "effect") as DestinationsDragDropVisualEffectData;
                RadTreeViewItem container = VisualUpwardSearch(args.OriginalSource as DependencyObject);
                if (container != null)
                {
                    ZoneItem zone = container.Item as ZoneItem;
                    // Any zone except RootZone accepts destinations, including the default zone,
                    // which cannot take child zones.
                    args.Effects = (zone != m_zonesManagerDataContext.RootZone) ? DragDropEffects.Move : DragDropEffects.None;
                }
                else
                {
                    args.Effects = DragDropEffects.None;
                }
                // Effects != 0 means any effect other than None.
                effect.IsDropEnabled = args.Effects != 0;
            }
        }

        void OnDrop(object sender, DragEventArgs args)
        {
            // Effects is None when the last drag-over rejected the target, so rejected drops never
            // reach the database commands.
            if (args.Effects == 0)
            {
                return;
            }
            OnDropForZones(args);
            OnDropForDestinations(args);
        }

        void OnDropForZones(DragEventArgs args)
        {
            // The target is the zone of the nearest RadTreeViewItem ancestor of the element under
            // the drop point.
            ZoneItem targetZone = (args.OriginalSource as FrameworkElement).ParentOfType<RadTreeViewItem>().Item as ZoneItem;
            ZoneItem draggedZone = DragDropPayloadManager.GetDataFromObject(args.Data, "zone") as ZoneItem;
            if (draggedZone != null)
            {
                // The rule is checked again at drop time. "MoveZone" receives the dragged zone's
                // Id first, then the new parent's Id.
                if (CanZoneBeNewChildOfZone(draggedZone, targetZone))
                {
                    DbXmlExecutor.Execute("MoveZone", null, draggedZone.Id, targetZone.Id);
                }
                return;
            }
        }

        void OnDropForDestinations(DragEventArgs args)
        {
            ZoneItem targetZone = (args.OriginalSource as FrameworkElement).ParentOfType<RadTreeViewItem>().Item as ZoneItem;
            List<Destination> dsts = DragDropPayloadManager.GetDataFromObject(args.Data, "destinations") as List<Destination>;
            if (dsts != null)
            {
                // Each destination is added with its own "AddDestinationToZone" call, which
                // receives the destination Id, its type text and the target zone Id.
                foreach (Destination dst in dsts)
                {
                    ELLELIX_SRVT_GROUPS_RECS.Type.ValueType dstType;
                    // Maps each DestinationType to the groups-records type value. For example, a
                    // Speaker becomes SPEAKER and is passed as the text "SPEAKER". Unmapped types
                    // hit continue, which skips to the next destination without any call.
                    switch (dst.Type)
                    {
                        case DestinationType.Common:
                            dstType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST;
                            break;
                        case DestinationType.Speaker:
                            dstType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER;
                            break;
                        case DestinationType.NetMike:
                            dstType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.MIKE;
                            break;
                        case DestinationType.Http:
                            dstType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.HTTP;
                            break;
                        default:
                            continue;
                    }
                    DbXmlExecutor.Execute("AddDestinationToZone", null, dst.Id, dstType.ToString(), targetZone.Id);
                }
                return;
            }
        }
        #endregion

        /// <summary>
        /// Rejects the move when the target is the default zone, when both are the same zone, or
        /// when the target is already the direct parent, since the move would change nothing. It
        /// also rejects it when childZone.FindZone finds the target's Id. For example, if zone A
        /// contains B, dragging A onto B makes A.FindZone(B.Id) non-null, so the move is refused.
        /// </summary>
        bool CanZoneBeNewChildOfZone(ZoneItem childZone, ZoneItem parentZone)
        {
            if (parentZone.IsDefaultZone)
            {
                return false;
            }
            if (childZone == parentZone)
            {
                return false;
            }
            // The null check covers zones that have no parent zone.
            if (childZone.ParentZone != null && childZone.ParentZone == parentZone)
            {
                return false;
            }
            if (childZone.FindZone(parentZone.Id) != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// On a right-click, the tree is focused and the item under the pointer is selected, so the
        /// context menu commands act on the zone that was clicked.
        /// </summary>
        private void rtvZones_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckFocusForContextMenu();
            CheckItemForContextMenu(e);
        }

        private void CheckFocusForContextMenu()
        {
            if (!this.rtvZones.IsFocused)
            {
                this.rtvZones.Focus();
            };
        }

        private void CheckItemForContextMenu(MouseButtonEventArgs e)
        {
            // The event is marked handled only when the click lands on a tree item; clicks on
            // empty tree area pass through untouched.
            RadTreeViewItem item = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                item.IsSelected = true;
                e.Handled = true;
            }           
        }

        /// <summary>
        /// Walks up the visual parents until it reaches a RadTreeViewItem. It returns null when the
        /// starting element is null or has no such ancestor.
        /// </summary>
        private static RadTreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is RadTreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as RadTreeViewItem;
        }

        #region CreateZone command

        /// <summary>
        /// Does nothing without a selection; otherwise it passes the selected zone's Id to the
        /// source.
        /// </summary>
        public void CreateZone()
        {
            if (m_zonesManagerDataContext.SelectedZone != null)
            {
                m_source.CreateZone(m_zonesManagerDataContext.SelectedZone.Id);
            }            
        }

        /// <summary>
        /// True only when a zone is selected and it is not the default zone.
        /// </summary>
        public bool CanCreateZoon
        {
            get
            {
                return m_zonesManagerDataContext.SelectedZone != null && !m_zonesManagerDataContext.SelectedZone.IsDefaultZone;
            }
        }

        private void cbCreateZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateZoon;
            e.Handled = true;
        }

        private void cbCreateZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateZone();
        }

        #endregion

        #region RemoveZone command

        private void cbRemoveZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanRemoveZone;
            e.Handled = true;
        }

        private void cbRemoveZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RemoveZone();
        }

        /// <summary>
        /// A zone with no child zones is deleted at once. If it has children, the user must confirm
        /// a localized message made of PART1, the quoted zone name, PART2, a blank line and PART3;
        /// only Yes deletes it.
        /// </summary>
        public void RemoveZone()
        {
            ZoneItem item = m_zonesManagerDataContext.SelectedZone;
            if (item.ChildZones.Count == 0)
            {
                m_source.DeleteZone(item.Id);
                return;
            }

            string messageText = string.Format("{0}'{1}'{2}\n\n{3}",
                National.GetText("ZONES_MENU_DELETE_TEXT_PART1"),
                item.Name,
                National.GetText("ZONES_MENU_DELETE_TEXT_PART2"),
                National.GetText("ZONES_MENU_DELETE_TEXT_PART3"));

            string messageCaption = National.GetText("ZONES_MENU_DELETE_TEXT_CAPTION");
            if (MessageBox.Show(messageText, messageCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                m_source.DeleteZone(item.Id);
            }
        }

        /// <summary>
        /// Same condition as CanCreateZoon.
        /// </summary>
        public bool CanRemoveZone
        {
            get
            {
                return m_zonesManagerDataContext.SelectedZone != null && !m_zonesManagerDataContext.SelectedZone.IsDefaultZone;
            }
        }
        #endregion

        #region RenameZone command

        private void cbRenameZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanRenameZone;
            e.Handled = true;
        }

        private void cbRenameZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RenameZone();
        }

        /// <summary>
        /// Finds the selected zone's container anywhere in the tree and switches it to edit mode.
        /// The edit then runs through rtvZones_EditStarted, rtvZones_PreviewEdited and
        /// rtvZones_Edited.
        /// </summary>
        public void RenameZone()
        {
            (rtvZones.ContainerFromItemRecursive(m_zonesManagerDataContext.SelectedZone) as EditableHeaderedItemsControl).IsInEditMode = true;
        }

        /// <summary>
        /// Depends on the zone's IsEditable flag rather than on the default-zone check.
        /// </summary>
        public bool CanRenameZone
        {
            get
            {
                return m_zonesManagerDataContext.SelectedZone != null && m_zonesManagerDataContext.SelectedZone.IsEditable;
            }
        }

        #endregion

        /// <summary>
        /// Every item the tree prepares sorts its own child items by Name, ascending, so zones
        /// appear alphabetical at each level.
        /// </summary>
        private void rtvZones_ItemPrepared(object sender, RadTreeViewItemPreparedEventArgs e)
        {
            SortDescription sortDescription = new SortDescription("Name", ListSortDirection.Ascending);
            e.PreparedItem.Items.SortDescriptions.Add(sortDescription);
        }

        /// <summary>
        /// The event is marked handled, and the move is expressed only as a "MoveZone" command.
        /// Only the first dragged item is considered, and the target's DataContext must be a
        /// ZoneItem.
        /// </summary>
        private void rtvZones_PreviewDragEnded(object sender, RadTreeViewDragEndedEventArgs e)
        {
            e.Handled = true;
            RadTreeViewItem targetItem = e.TargetDropItem as RadTreeViewItem;
            ZoneItem target = targetItem == null ? null : targetItem.DataContext as ZoneItem;
            ZoneItem source = e.DraggedItems.First() as ZoneItem;
            if (target != null && source != null && CanZoneBeNewChildOfZone(source, target))
            {
                DbXmlExecutor.Execute("MoveZone", null, source.Id, target.Id);
            }
        }

        private void rtvZones_Edited(object sender, RadTreeViewItemEditedEventArgs e)
        {
            ZoneItem item = (e.OriginalSource as RadTreeViewItem).DataContext as ZoneItem;
            // After a committed edit, the new Name is copied to the zone's Group.
            item.Group.Name = item.Name;
        }

        /// <summary>
        /// Setting Handled to true rejects the edit. An empty name is refused with a message, and
        /// so is a name that differs from the one captured at edit start but already exists. For
        /// example, renaming "Hall" and keeping "Hall" passes, while changing it to an existing
        /// "Lobby" is refused, with the name formatted into the message.
        /// </summary>
        private void rtvZones_PreviewEdited(object sender, RadTreeViewItemEditedEventArgs e)
        {
            string name = (e.NewValue as ZoneItem).Name;
            bool zoneExists = m_source.ExistsZoneWithName(name);
            if (String.IsNullOrEmpty(name))
            {
                MessageBox.Show(National.GetText("ZONES_NAME_EMPTY"));
                e.Handled = true;
            }
            else if ((name != m_oldZoneName) && zoneExists)
            {
                MessageBox.Show(String.Format(National.GetText("ZONES_NAME_EXISTS"), name));
                e.Handled = true;
            }
        }

        private void rtvZones_EditCanceled(object sender, RadTreeViewItemEditedEventArgs e)
        {                    
        }

        private void rtvZones_EditStarted(object sender, RadTreeViewItemEditedEventArgs e)
        {
            // Captures the name before editing for the duplicate check in rtvZones_PreviewEdited.
            m_oldZoneName = (e.OldValue as ZoneItem).Name;
        }

        /// <summary>
        /// Availability flags from the previous selection change; all start false.
        /// </summary>
        bool m_oldCanRemoveZone;
        bool m_oldCanRenameZone;
        bool m_oldCanCreateZone;

        private void rtvZones_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_zonesManagerDataContext.SelectedZone != null)
            {
                // The Id is published only for a non-null selection, so clearing the selection
                // leaves the last published Id in place.
                SetProvidedPar(SelectedZoneIdParameter, m_zonesManagerDataContext.SelectedZone.Id);
            }
            // Moving from one non-default, editable zone to another keeps all three flags
            // unchanged, so UpdateLinks is not raised.
            if (m_oldCanRenameZone == CanRenameZone && m_oldCanCreateZone==CanCreateZoon && m_oldCanRemoveZone==CanRemoveZone)
            {
                return;
            }
            m_oldCanRemoveZone = CanRemoveZone;
            m_oldCanRenameZone = CanRenameZone;
            m_oldCanCreateZone = CanCreateZoon;
            OnUpdateLinks();
            }

        protected virtual void OnUpdateLinks()
        {
            // Copying the event to a local before the null check means the handler list cannot
            // change between the check and the call.
            var handler = UpdateLinks;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Pairs with SaveSettings: a stored zone Id is handed to the source, and SaveSettings
        /// returns -1 when nothing is selected.
        /// </summary>
        public void LoadSettings(decimal selectedZoneId)
        {
            m_source.SelectedZoneId = selectedZoneId;
        }

        public decimal SaveSettings()
        {
            if (m_zonesManagerDataContext.SelectedZone == null)
            {
                return -1;
            }
            return m_zonesManagerDataContext.SelectedZone.Id;
        }

        private void cbCreateCommonDestination_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a positive Id, so zones whose Id is 0 or negative cannot get a new common
            // destination; the HTTP command below uses the same rule.
            e.CanExecute = m_zonesManagerDataContext.SelectedZone != null && m_zonesManagerDataContext.SelectedZone.Id > 0;
            e.Handled = true;
        }

        private void cbCreateCommonDestination_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.AddCommonDestination(m_zonesManagerDataContext.SelectedZone.Id);
        }

        private void cbCreateHttpDestination_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_zonesManagerDataContext.SelectedZone != null && m_zonesManagerDataContext.SelectedZone.Id > 0;
            e.Handled = true;
        }

        private void cbCreateHttpDestination_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.AddHttpDestination(m_zonesManagerDataContext.SelectedZone.Id);
        }

        private void rtvZones_ItemDoubleClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            RadTreeViewItem itm = e.OriginalSource as RadTreeViewItem;
            // A double-click enters edit mode only on editable items, matching the CanRenameZone
            // rule.
            if (itm.IsEditable)
            {
                itm.IsInEditMode = true;
            }
        }
    }
}
