/*
 * Drives the zone editor: a tree of zones on the left, the selected zone's contents in a panel,
 * and lists of all speakers and all destinations, edited through drag and drop, context menus and
 * inline renaming. The SelectedZone setter is the hub: it rebinds the label, the panel, the tree
 * selection and the highlight flags, and UpdateSelectedZoneView reassigns it to refresh the view
 * after each change. The ZonesControlSource built in the constructor receives the shared
 * collections and calls back into OnDbChanged. Init must run before the source is used, because it
 * registers the source's parameter ids. Selection changes from any list or the tree go through
 * UpdatePropertiesView to the SelectionChanged callback and to the provided parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Wrapper;
using NetSpkAdminDBWrapper;
using System.Collections.ObjectModel;
using CommonUtils;
using RadTreeView = Telerik.Windows.Controls.RadTreeView;
using RadTreeViewItem = Telerik.Windows.Controls.RadTreeViewItem;
using RadTreeViewItemEditedEventArgs = Telerik.Windows.Controls.RadTreeViewItemEditedEventArgs;
namespace ZaldeDex.Zones
{
	/// <summary>
    /// Interaction logic for ZonesControl.xaml
	/// </summary>
	/// 
	public partial class ZonesControl : DbWpfView
	{		
		// DATA TYPES

		public delegate void DbChangedDelegate(Boolean dbReload);
		/// <summary>
		/// Receives the item's type, id and the item itself; when nothing usable is selected the
		/// handlers pass UNKNOWN, -1 and null.
		/// </summary>
		public delegate void SelectionChangedDelegate(HierarchicalItem.Type itemType, decimal itemId, HierarchicalItem item);
		
		// MEMBERS
		private ZonesControlSource m_dbSource;

		/// <summary>
		/// Invisible root. The tree shows only its Items, and its first child is the "All zones"
		/// entry that AllZones returns.
		/// </summary>
		private Zone m_rootZone;
		/// <summary>
		/// Once a root exists, the SelectedZone setter never leaves this null, because a null
		/// assignment falls back to m_rootZone.
		/// </summary>
		private HierarchicalItem m_selectedZone;
		/// <summary>
		/// Each speaker's IsHighlighted flag is recomputed by UpdateAllSpeakersView whenever the
		/// selected zone changes.
		/// </summary>
		private ObservableCollection<Speaker> m_allSpeakers; // all available speakers (including speakers not in the selected group)
		/// <summary>
		/// Merged with the speakers in the highlighting pass, so destinations in the selected zone
		/// are flagged the same way.
		/// </summary>
		private ObservableCollection<Common> m_allDestinations;
		
		/// <summary>
		/// Callback invoked when an item is selected.
		/// </summary>
		public SelectionChangedDelegate SelectionChanged { get; set; }
		/// <summary>
		/// The single row of the all-speakers list that currently uses the edit template, or null.
		/// AllSpeakersItem_EditMode keeps at most one row in this state.
		/// </summary>
		private ListViewItem m_allSpeakersItem_edit = null;
		/// <summary>
		/// Set to true by the preview mouse-down handlers when more than one item was selected at
		/// the press. Set back to false by the mouse-up handlers once the snapshot is empty.
		/// </summary>
		private bool m_multiselect; //used when user selects multiple ListViewItems
		/// <summary>
		/// Snapshot of a panel's SelectedItems taken at the left-button press. It is null until the
		/// first press, and SelectItemsForMultiselect empties it after reapplying it.
		/// </summary>
		private List<HierarchicalItem> selectedItems; //used when user selects multiple ListViewItems
		// CONSTRUCTORS

		public ZonesControl()
		{
			// Must come first: the lines below touch named elements, and the RootZone and
			// AllSpeakers setters write to the tree and the panels.
			InitializeComponent();

            // Only the tab header is set here; menu headers are translated one by one in their
            // Loaded handlers.
            Localize();

			// Init tooltips
			bLevelUpButton.ToolTip = National.GetText("ZONES_TOOLTIP_UP");

			// Init zones
			Zone rootZone = new Zone("Root");
			// The "All zones" entry gets id -1. The drop handlers test this id to refuse speakers
			// and destinations, and RenameZoneTreeView_Click tests it to refuse renaming.
			Zone allZones = new Zone(National.GetText("ZONES_ALL_ZONES"));
			allZones.Id = -1;
			rootZone.Items.Add(allZones);
			// Going through the property binds the tree and selects allZones, the first subzone.
			// AllSpeakers is still null here, so UpdateAllSpeakersView returns early.
			RootZone = rootZone;

			// Init speakers
			AllSpeakers = new ObservableCollection<Speaker>();
			// Both collections are created before the source so the same instances can be handed
			// to it; their setters also bind them to the panels.
			AllDestinations = new ObservableCollection<Common>();

			// The source gets the "All zones" zone rather than the invisible root, both shared
			// collections, and OnDbChanged as its change callback.
			m_dbSource = new ZonesControlSource(this, AllZones, AllSpeakers, AllDestinations, OnDbChanged);
            // Together these two handlers save the ids of the selected speakers and later select
            // speakers with matching ids again. Matching by Id lets the selection be reapplied to
            // Speaker objects that are not the ones saved.
            m_dbSource.GetSelectedSpeakers = m_dbSource_GetSelectedSpeakers;
            m_dbSource.SetSelectedSpeakers = m_dbSource_SetSelectedSpeakers;

			// A static assignment, so every HierarchicalItem shares this one source, and a second
			// ZonesControl would replace it.
			HierarchicalItem.DbSource = m_dbSource;
			
			// Bind to source
			DataContext = this;

			// Rename validation for tree items always checks names against zones (GROUP), and
			// takes the old name from the tree's current selection. It therefore assumes the
			// selection is a HierarchicalItem while a rename is in progress.
			RadTreeViewRenameConverter.IsValid = ((string newName) =>
			{
				return IsItemTitleValid(newName, ((HierarchicalItem)radTreeView1.SelectedItem).Title, HierarchicalItem.Type.GROUP);
			});
			// Gives the converter the unchanged title of the item being renamed.
			RadTreeViewRenameConverter.GetOriginal = () =>
			{
				return ((HierarchicalItem)radTreeView1.SelectedItem).Title;
			};
		}

        private void Localize()
        {
            tabItem1.Header = National.GetText("SPKS_ZONE_SPEAKERS");
        }

		/// <summary>
		/// Callback from the source. On a reload, the tree is expanded, the selection falls back to
		/// "All zones" if its zone is gone, and the panels are rebuilt. Any other change only
		/// recomputes the group state across the tree.
		/// </summary>
		public void OnDbChanged(Boolean dbReload)
		{
            if (dbReload)
            {
            	// reload zones and speakers
                radTreeView1.ExpandAll();
                // If the previously selected zone is no longer under AllZones after the reload,
                // keeping it would show a detached zone on the right.
                if (AllZones.HasChild(SelectedZone) == false)
                {
                    ResetSelectedZone();
                }

                // Runs whether or not the selection was reset, so the panel is rebound to the
                // reloaded contents.
                UpdateSelectedZoneView();
            }
            else
            {
            	RootZone.UpdateGroupState();
            }
		}

        /// <summary>
        /// Notifies the SelectionChanged subscriber first, then publishes the item's ids as
        /// provided parameters. Only SPEAKER, GROUP and COMMON_DST publish anything; UNKNOWN only
        /// reaches the callback. Example: selecting a speaker with Id 7 sets SpeakerId to 7 and
        /// ChannelId to that speaker's ChannelId.
        /// </summary>
        private void UpdatePropertiesView(HierarchicalItem.Type itemType, decimal itemId, HierarchicalItem item)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(itemType, itemId, item);
            }

            if (itemType == HierarchicalItem.Type.SPEAKER)
            {
                // SpeakerId and ChannelId are written inside the same Begin/End pair.
                ProvidedUpdateBegin();
                SetProvidedPar("SpeakerId", itemId);
                SetProvidedPar("ChannelId", ((Speaker) item).ChannelId);
                ProvidedUpdateEnd();
            }
            if (itemType == HierarchicalItem.Type.GROUP)
            {
                ProvidedUpdateBegin();
                SetProvidedPar("GroupId", itemId);
                ProvidedUpdateEnd();
            }
            if (itemType == HierarchicalItem.Type.COMMON_DST)
            {
                ProvidedUpdateBegin();
                SetProvidedPar("CommonDstId", itemId);
                ProvidedUpdateEnd();
            }
            
        }
		// PROPERTIES

		/// <summary>
		/// Selected zone is the one which is shown in detail in the right side panel.
		/// </summary>
		public HierarchicalItem SelectedZone
		{
			get
			{
				return m_selectedZone;
			}
			// A null value maps to the root. Reassigning the current value is allowed on purpose:
			// it reruns every step below, which is how UpdateSelectedZoneView refreshes the view.
			set
			{
				m_selectedZone = value;
				if (m_selectedZone == null)
				{
					m_selectedZone = m_rootZone;
				}
				// Still needed after the fallback, because m_rootZone itself may be null.
				if (m_selectedZone != null)
				{
					SelectedZoneLabel.Text = m_selectedZone.Title;
					// OrderBy returns a new sequence on each call, so the panel is rebound every
					// time, with items grouped by their ItemType enum value. OrderBy is stable, so
					// items of the same type keep their order.
					SelectedZonePanel.ItemsSource = m_selectedZone.Items.OrderBy(item => item.ItemType);
                    radTreeView1.SelectedItem = m_selectedZone;
                    // When the tree has no container for the item, the expand step is skipped.
                    if (radTreeView1.SelectedContainer != null)
                    {
                        radTreeView1.SelectedContainer.IsExpanded = true;
                    }

					// Recomputes the highlight flags in the all-speakers and all-destinations
					// lists for the new selection.
					UpdateAllSpeakersView(m_selectedZone);
				}
			}
		}
		/// <summary>
		/// Root of the zone tree. Sets SelectedZone to its first subzone.
		/// </summary>
		public Zone RootZone
		{
			get
			{
				return m_rootZone;
			}
			// Binds the tree to the root's children and selects the first subzone. If the root has
			// no subzone, SelectedZone is left as it was.
			set
			{
				m_rootZone = value;
				radTreeView1.ItemsSource = m_rootZone.Items;
				Zone firstSubzone = m_rootZone.GetFirstSubzone();
				if (firstSubzone != null)
				{
					SelectedZone = firstSubzone; // initially, select the first subzone
				}
			}
		}

		/// <summary>
		/// Gets App's "All zones" zone.
		/// </summary>
		public Zone AllZones
		{
			get
			{
				// Recomputed on each access, so this relies on the "All zones" entry staying the
				// root's first child.
				return m_rootZone.GetFirstSubzone();
			}
		}

        /// <summary>
        /// Collection of all speakers.
        /// </summary>
		public ObservableCollection<Speaker> AllSpeakers
		{
			get
			{
				return m_allSpeakers;
			}
			set
			{
				m_allSpeakers = value;
				// Rebinds the all-speakers panel whenever the collection instance is replaced.
				AllSpeakersPanel.ItemsSource = m_allSpeakers;
			}
		}

		public ObservableCollection<Common> AllDestinations
		{
			get
			{
				return m_allDestinations;
			}
			set
			{
				m_allDestinations = value;
				// Rebinds the destinations panel whenever the collection instance is replaced.
				AllDestinationsPanel.ItemsSource = m_allDestinations;
			}
		}

		/// <summary>
		/// Called after nearly every change. The self-assignment below runs the full SelectedZone
		/// setter, and UpdateGroupState then refreshes the state of the whole tree.
		/// </summary>
		private void UpdateSelectedZoneView()
		{
			// update right panel:
			SelectedZone = SelectedZone;

			RootZone.UpdateGroupState();
		}

		private void ResetSelectedZone()
		{
			// Passes through the root first, so the result is the root if "All zones" is missing.
			SelectedZone = RootZone;
			Zone allZonesZone = m_rootZone.GetFirstSubzone();

			if (allZonesZone != null)
			{
				SelectedZone = allZonesZone;
			}
		}

		/// <summary>
		/// Sets proper values in IsHighlighted field in all speakers.
		/// </summary>
		private void UpdateAllSpeakersView(HierarchicalItem selectedZone)
		{
            // Returns early during construction, before the collections exist, and for a zone
            // without an item list.
            if (m_allSpeakers == null || selectedZone == null || selectedZone.Items == null || m_allDestinations == null)
			{
				return;
			}

			// Speakers and destinations are checked in one pass. An item is highlighted only if it
			// is a direct child of the selected zone; items in deeper subzones are not counted.
			// Example: speakers A and B and destination D, zone holding B and D: A is false, B
			// true, D true.
			List<HierarchicalItem> allSpeakers = new List<HierarchicalItem>();
			allSpeakers.AddRange(m_allSpeakers);
			allSpeakers.AddRange(m_allDestinations);
			foreach (HierarchicalItem sp in allSpeakers)
			{
				Boolean fnd = false;
				foreach (HierarchicalItem spOfZone in selectedZone.Items)
				{
					if (spOfZone == sp)
					{
						fnd = true;
						break;
					}
				}
				sp.IsHighlighted = fnd;
			}
		}

		//
		// TREE VIEW
		//

		private void radTreeView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes and focus gains both end here, so focusing the tree publishes its
			// current selection again.
			TreeView_SelectionChanged();
		}
		
		private void radTreeView1_GotFocus(object sender, RoutedEventArgs e)
		{
			TreeView_SelectionChanged();
		}

		/// <summary>
		/// Only a Zone replaces SelectedZone, but any HierarchicalItem in the tree is published to
		/// the properties view; anything else publishes UNKNOWN with id -1.
		/// </summary>
		private void TreeView_SelectionChanged()
		{
			if (radTreeView1.SelectedItem is Zone)
			{
				SelectedZone = (Zone)radTreeView1.SelectedItem;
			}

			HierarchicalItem item = radTreeView1.SelectedItem as HierarchicalItem;
			if (item != null)
			{
				UpdatePropertiesView(item.ItemType, item.Id, item);
			}
			else
			{
				UpdatePropertiesView(HierarchicalItem.Type.UNKNOWN, -1, null);
			}
		}

		/// <summary>
		/// Level-up button: moves the selection to the parent zone. At the root, where Parent is
		/// null, it does nothing.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			if (SelectedZone != null)
			{
				if (SelectedZone.Parent != null)
				{
					SelectedZone = SelectedZone.Parent;
				}
			}
		}

		/// <summary>
		/// Triggers zone change event for right side panel (zone views).
		/// </summary>
		private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double-click opens a zone, so its contents fill the panel, while speakers and
			// destinations switch to inline title editing.
			ListViewItem pItem = (ListViewItem)sender;

            object o =(object) pItem.Content;
            if (o is Zone)
			{
                SelectedZone = (Zone)o;
			}

            if (o is Speaker)
            {
                EditItem((IDisplayableItem)o);
            }
            if (o is Common)
            {
                EditItem((IDisplayableItem)o);
            }
		}

		private void AllSpeakersItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
            ListViewItem listViewItem = (ListViewItem)sender;
            EditAllSpeakersItem(listViewItem);
		}

		private void AllSpeakersItem_Rename(object sender, RoutedEventArgs e)
		{
			// The sender is the menu entry; its parent is the ContextMenu, whose PlacementTarget
			// is the row the menu was opened on.
			ListViewItem listViewItem = (ListViewItem)((ContextMenu)((MenuItem)e.Source).Parent).PlacementTarget;
			EditAllSpeakersItem(listViewItem);
		}

		private void EditAllSpeakersItem(ListViewItem listViewItem)
		{
            AllSpeakersItem_EditMode(true, listViewItem);
		}

		/// <summary>
		/// Switches a row between the "rItemDataTemplate_Edit" and "rItemDataTemplateAllSpk"
		/// templates. Enabling a second row first reverts the current one through the recursive
		/// call with false. Disabling ignores the listViewItem argument and always reverts
		/// m_allSpeakersItem_edit.
		/// </summary>
		private void AllSpeakersItem_EditMode(Boolean enable, ListViewItem listViewItem)
		{
			if (enable)
			{
				if (m_allSpeakersItem_edit == listViewItem)
				{
					return; // already in edit mode
				}
				if (m_allSpeakersItem_edit != null)
				{
					AllSpeakersItem_EditMode(false, null);
				}
				m_allSpeakersItem_edit = listViewItem;				
				// FindResource searches from the row upward through its resources and throws if
				// the key is not found.
				listViewItem.ContentTemplate = (DataTemplate)listViewItem.FindResource("rItemDataTemplate_Edit");
			}
			else
			{
				if (m_allSpeakersItem_edit != null)
				{
					m_allSpeakersItem_edit.ContentTemplate = (DataTemplate)m_allSpeakersItem_edit.FindResource("rItemDataTemplateAllSpk");
					m_allSpeakersItem_edit = null;
				}
			}
		}

		//
		// CREATE ZONE
		//
		private void CreateZone_Click(object sender, RoutedEventArgs e)
		{
			CreateZone();
		}

		/// <summary>
		/// Adds a child named by GenerateNewZoneName under whatever zone is currently shown on the
		/// right, then refreshes.
		/// </summary>
		public void CreateZone()
		{
			SelectedZone.AddChild(new Zone(GenerateNewZoneName()), true);
			UpdateSelectedZoneView();
		}
		
		/// <summary>
		/// Only asks the source to create the record; AllDestinations is not changed here.
		/// </summary>
		public void CreateDestination()
		{
			m_dbSource.AddDestinationToDb(GenerateNewDestinationName());
		}

		private void CreateZoneTreeView_Click(object sender, RoutedEventArgs e)
		{
			// The menu's Tag carries the zone the context menu was opened for, which need not be
			// the selected zone.
			Zone zone = (Zone)((MenuItem)sender).Tag;
			Zone newZone = new Zone(GenerateNewZoneName());
			zone.AddChild(newZone, true);
			// Only when the parent is the zone shown on the right does the panel need rebuilding.
			if (zone == SelectedZone)
			{
				UpdateSelectedZoneView();
			}
			// With the tree editable, radTreeView1_ItemPrepared puts the newly prepared container
			// straight into rename mode.
			BeginEditZone();
		}

		private void RenameZoneTreeView_Click(object sender, RoutedEventArgs e)
		{
			Zone zone = (Zone)((MenuItem)sender).Tag;
			// The "All zones" entry (id -1) cannot be renamed.
			if (zone.Id.Equals(decimal.MinusOne))
			{
				return;
			}

			BeginEditZone();
			radTreeView1.SelectedItem = zone;
			// Assumes the tree has produced a container for the zone just selected.
			radTreeView1.SelectedContainer.BeginEdit();
			e.Handled = true;
		}

		private void BeginEditZone()
		{
			radTreeView1.IsEditable = true;
		}

		private void EndEditZone()
		{
			radTreeView1.IsEditable = false;
		}

		/// <summary>
		/// Tries the localized base name followed by " 1", " 2" and so on until no zone has that
		/// title. Example: with "... 1" and "... 2" taken, it returns "... 3"; with only "... 2"
		/// taken, it returns "... 1".
		/// </summary>
		string GenerateNewZoneName()
		{
			string newZone = National.GetText("ZONES_NEW_ZONE"); //default name for new zone
			string newZoneName;
			int i = 1;
			do
			{
				newZoneName = newZone + " " + i;
				i++;
			}
			while (DoesItemTitleExist(newZoneName, HierarchicalItem.Type.GROUP));
			return newZoneName;
		}

		/// <summary>
		/// Same numbering scheme, checked against destination titles (COMMON_DST).
		/// </summary>
		string GenerateNewDestinationName()
		{
			string newZone = National.GetText("DEST_NEW_NAME"); //default name for new destination
			string newZoneName;
			int i = 1;
			do
			{
				newZoneName = newZone + " " + i;
				i++;
			}
			while (DoesItemTitleExist(newZoneName, HierarchicalItem.Type.COMMON_DST));
			return newZoneName;
		}

		/// <summary>
		/// After a committed tree rename, editing is turned off so later prepared items do not
		/// start editing, and the panel label shows the new title.
		/// </summary>
		private void radTreeView1_Edited(object sender, RadTreeViewItemEditedEventArgs e)
		{
			EndEditZone();
			UpdateSelectedZoneView();
		}

		private void radTreeView1_EditCanceled(object sender, RadTreeViewItemEditedEventArgs e)
		{
			// A cancelled rename only leaves edit mode; nothing changed, so nothing needs
			// refreshing.
			EndEditZone();
		}


		//
		// Drag and drop
		//

		/// <summary>
		/// Used to initiate drag'n'drop.
		/// </summary>
		private void allSpeakersItem_MouseMove(object sender, MouseEventArgs e)
		{
			// Starts a drag only with the left button held, on a displayable item that is not
			// being edited, so selecting text in an edit box does not start a drag. The payload is
			// the panel's whole SelectedItems, not just the row under the mouse, tagged with its
			// source list and offered as Copy.
			ListViewItem list = sender as ListViewItem;
			if (list != null && e.LeftButton == MouseButtonState.Pressed)
			{
				if (list.Content is IDisplayableItem && !IsItemInEditMode(list))
				{
					if (list.Content is Speaker)
					{
						MultiDragDropData dragData = new MultiDragDropData(AllSpeakersPanel.SelectedItems, MultiDragDropData.DataSource.AllSpeakers);
						DragDrop.DoDragDrop(list, dragData, DragDropEffects.Copy);
					}
					else if (list.Content is Common)
					{
						MultiDragDropData dragData = new MultiDragDropData(AllDestinationsPanel.SelectedItems, MultiDragDropData.DataSource.AllDestinations);
						DragDrop.DoDragDrop(list, dragData, DragDropEffects.Copy);						
					}
				}
			}
		}

		private void selectedZoneItem_MouseMove(object sender, MouseEventArgs e)
		{
			ListViewItem list = sender as ListViewItem;
			if (list != null && e.LeftButton == MouseButtonState.Pressed)
			{
				if (list.Content is IDisplayableItem && !IsItemInEditMode(list))
				{
					// Each item dragged out of the zone panel is wrapped together with
					// SelectedZone, so a drop target knows which zone to remove it from. The drag
					// is offered as Move.
					MultiDragDropData dragData = new MultiDragDropData(new Collection<Object>(), MultiDragDropData.DataSource.SelectedZone);
					foreach ( Object item in SelectedZonePanel.SelectedItems)
                    {
						RemoveItemWrapper itemWrapper = new RemoveItemWrapper((IDisplayableItem)item, SelectedZone);
						dragData.Items.Add(itemWrapper);
                    }
					DragDrop.DoDragDrop(list, dragData, DragDropEffects.Move);
				}
			}
		}

		/// <summary>
		/// Accepts only items dragged from the speakers or destinations lists. The "All zones"
		/// entry refuses them with a message. Items already in the zone are skipped, and the view
		/// is refreshed only if something was added. A drag that started in this same panel does
		/// nothing here.
		/// </summary>
		private void selectedZoneListView_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
			{
				MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));
				if (data.Source == MultiDragDropData.DataSource.AllSpeakers)
				{
					if (SelectedZone.Id == -1)
					{
						MessageBox.Show("Speakers cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return;
					}
                    bool changed = false;
					foreach (Object item in data.Items)
					{
						Speaker speaker = item as Speaker;
						if (SelectedZone.Items.Contains(speaker) == false)
						{
							SelectedZone.AddChild(speaker);
                            changed = true;
						}
					}
                    if (changed)
                    {
                        UpdateSelectedZoneView();
                    }
				}
                else if (data.Source == MultiDragDropData.DataSource.AllDestinations)
                {
                    if (SelectedZone.Id == -1)
                    {
                        MessageBox.Show("Destination cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    bool changed = false;
                    foreach (Object item in data.Items)
                    {
                        Common destination = item as Common;
                        if (!SelectedZone.Items.Contains(destination))
                        {
                            SelectedZone.AddChild(destination);
                            changed = true;
                        }
                    }
                    if (changed)
                    {
                        UpdateSelectedZoneView();
                    }
                }
			}
		}

		private void selectedZoneListView_DragOver(object sender, DragEventArgs e)
		{
			// The effect defaults to None and becomes Copy if at least one dragged item is not yet
			// in the selected zone. Example: dragging A and B onto a zone that already holds A
			// gives Copy because of B; if it holds both, the effect stays None.
			e.Effects = DragDropEffects.None;
			e.Handled = true;
			//Verify that this is a valid drop and then store the drop target
			if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
			{
				MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));
				if (data.Source == MultiDragDropData.DataSource.AllSpeakers)
				{
					if (SelectedZone.Id == -1)
					{
						e.Effects = DragDropEffects.None; // all zone (zone for root) – can't accept speakers
						return;
					}
					// The foreach cast assumes every item from the AllSpeakers source is a
					// Speaker.
					foreach (Speaker speaker in data.Items)
					{
						if (!SelectedZone.Items.Contains(speaker))
						{
							e.Effects = DragDropEffects.Copy;
						}
					}
				}
				else if (data.Source == MultiDragDropData.DataSource.AllDestinations)
				{
					if (SelectedZone.Id == -1)
					{
						e.Effects = DragDropEffects.None; // all zone (zone for root) – can't accept destinations
						return;
					}
					foreach (Common destination in data.Items)
                    {
						if (!SelectedZone.Items.Contains(destination))
						{
							e.Effects = DragDropEffects.Copy;
						}
                    }
				}
			}
		}

		/// <summary>
		/// Dropping zone-panel items onto the all-speakers list removes them from the zone they
		/// were dragged from. Speakers, destinations and empty zones go without asking. For a
		/// non-empty zone, Cancel stops at that zone, No skips only that zone, and Yes removes it.
		/// Items removed before a Cancel stay removed.
		/// </summary>
		private void allSpeakersListView_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
			{
				MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));
				if (data.Source == MultiDragDropData.DataSource.SelectedZone)
				{
                    bool changed=false;
                    foreach (RemoveItemWrapper itemWrapper in data.Items)
                    {
                        if (itemWrapper.Item is Speaker)
                        {
                            itemWrapper.Parent.RemoveChild((Speaker)itemWrapper.Item);
                            changed = true;
                        }
                        if (itemWrapper.Item is Zone)
                        {
                            Zone zone = (Zone)itemWrapper.Item;
                            if (zone.Items.Count != 0)
                            {
                                MessageBoxResult res = MessageBox.Show(National.GetText("ZONES_MENU_DELETE_TEXT_PART1") + "'" + zone.Title + "'" + National.GetText("ZONES_MENU_DELETE_TEXT_PART2") + "\n\n" + National.GetText("ZONES_MENU_DELETE_TEXT_PART3"), "Delete zone", MessageBoxButton.YesNoCancel,MessageBoxImage.Question);
                                if (res == MessageBoxResult.Cancel)
                                {
                                    break; 
                                }
                                else if (res == MessageBoxResult.No)
                                {
                                    continue;
                                }
                            }
                            itemWrapper.Parent.RemoveChild((HierarchicalItem)itemWrapper.Item);
                            changed = true;
                        }
                        if (itemWrapper.Item is Common)
                        {
                            itemWrapper.Parent.RemoveChild((Common)itemWrapper.Item);
                            changed = true;
                        }

                    }
					if (changed)
					{
						UpdateSelectedZoneView();
					}
				}
			}
		}

		/// <summary>
		/// The all-speakers list shows Move only for drags that started in the zone panel.
		/// </summary>
		private void allSpeakersListView_DragOver(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.None;
			if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
			{
				MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));
				if (data.Source == MultiDragDropData.DataSource.SelectedZone)
				{
					e.Effects = DragDropEffects.Move;
				}
			}
			e.Handled = true;
		}

		private void treeViewItem_DragEnter(object sender, DragEventArgs e)
		{
			RadTreeViewItem item = (RadTreeViewItem)sender;
			// Expands a tree node while a drag hovers over it, so nested zones can be reached as
			// drop targets.
			item.IsExpanded = true;
		}

		private void treeViewItem_DragLeave(object sender, DragEventArgs e)
		{
			RadTreeViewItem item = (RadTreeViewItem)sender;
		}

		/// <summary>
		/// The same Copy checks as the panel, but against the hovered zone. MoveItem_DragOver then
		/// handles drags from the zone panel, which the two branches here do not touch because the
		/// source values are exclusive.
		/// </summary>
		private void treeViewItem_DragOver(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.None;
			e.Handled = true;

			// The sender's Item is cast to Zone, so this handler assumes the tree holds only
			// zones.
			Zone zone = (Zone)((RadTreeViewItem)sender).Item;

			//Verify that this is a valid drop and then store the drop target
			if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
			{
				MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));
				if (data.Source == MultiDragDropData.DataSource.AllSpeakers)
				{
					if (zone.Id == -1)
					{
						// all zone (zone for root) can't accept speakers...
						return;
					}
					foreach (Speaker speaker in data.Items)
					{
						if (!zone.Items.Contains(speaker))
						{
							e.Effects = DragDropEffects.Copy;
						}
					}
				}
				else if (data.Source == MultiDragDropData.DataSource.AllDestinations)
				{
					if (zone.Id == -1)
					{
						// all zone (zone for root) can't accept destinations...
						return;
					}
					foreach (Common destination in data.Items)
					{
						if (!zone.Items.Contains(destination))
						{
							e.Effects = DragDropEffects.Copy;
						}
					}
				}
				MoveItem_DragOver(zone, data, e);
			}
		}

		/// <summary>
		/// Mirrors the panel drop, but targets the hovered zone. Drags from the zone panel fall
		/// through to MoveItem_Drop, which sets Handled itself.
		/// </summary>
		private void treeViewItem_Drop(object sender, DragEventArgs e)
		{
			Zone zone = (Zone)((RadTreeViewItem)sender).Item;

			//Verify that this is a valid drop and then store the drop target
			if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
			{
				MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));

				if (data.Source == MultiDragDropData.DataSource.AllSpeakers)
				{
					e.Handled = true;
					if (zone.Id == -1)
					{
						MessageBox.Show("Speakers cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return;
					}
					Boolean change = false;
					foreach (Speaker spk in data.Items)
					{
						if (!zone.Items.Contains(spk))
						{
							zone.AddChild(spk);
							change = true;
						}
					}
					if (change)
					{
						UpdateSelectedZoneView();
					}
				}
				else if (data.Source == MultiDragDropData.DataSource.AllDestinations)
				{
					e.Handled = true;
					if (zone.Id == -1)
					{
						MessageBox.Show("Destination cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return;
					}
					Boolean change = false;
					foreach (Common destination in data.Items)
					{
						if (!zone.Items.Contains(destination))
						{
							zone.AddChild(destination);
							change = true;
						}
					}
					if (change)
					{
						UpdateSelectedZoneView();
					}
				}
				MoveItem_Drop(zone, data, e);
			}
		}

		/// <summary>
		/// Moves zone-panel items into dropZone. Speakers and destinations are refused at the "All
		/// zones" entry with a message and skipped if dropZone already holds them; otherwise they
		/// are detached, attached and written to the database with a single parent change. Zones
		/// are skipped if already children of dropZone or if dropZone lies inside them.
		/// </summary>
		private void MoveItem_Drop(Zone dropZone, MultiDragDropData data, DragEventArgs e)
		{
			if (data.Source == MultiDragDropData.DataSource.SelectedZone)
			{
                Boolean change = false;
                foreach (RemoveItemWrapper itemWrapper in data.Items)
                {
                    
                    if (itemWrapper.Item is Speaker)
                    {
                        if (dropZone.Id == -1)
                        {
                            MessageBox.Show("Speakers cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            continue;
                        }
                        Speaker spk = (Speaker)itemWrapper.Item;
                        if (!dropZone.Items.Contains(spk))
                        {
                            // The old parent's id is read before RemoveChild and AddChild run, so
                            // ChangeSpkParentDb receives the parent from before the move.
                            decimal oldParentId = spk.Parent.Id;
                            itemWrapper.Parent.RemoveChild(spk, false);
                            dropZone.AddChild(spk, false);
                            spk.ChangeSpkParentDb(dropZone, oldParentId);
                            change = true;
                        }
                    }
                    if (itemWrapper.Item is Zone)
                    {
                        Zone zone = (Zone)itemWrapper.Item;
                        // The descendant check keeps a zone from being moved into its own subtree.
                        // Example: dragging zone Z onto its child Z1 is skipped, because Z1 is a
                        // descendant of Z.
                        if (!dropZone.Items.Contains(zone) && !dropZone.IsDescendantOf(zone))
                        {
                            // A zone is detached through its own Parent rather than the wrapper's
                            // parent.
                            zone.Parent.RemoveChild(zone, false);
                            dropZone.AddChild(zone, false);
                            zone.ChangeZoneParentDb(dropZone);
                            change = true;
                        }
                    }
                    if (itemWrapper.Item is Common)
                    {
                        if (dropZone.Id == -1)
                        {
                            MessageBox.Show("Destination cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            continue;
                        }
                        Common dst = (Common)itemWrapper.Item;
                        if (!dropZone.Items.Contains(dst))
                        {
                            decimal oldParentId = dst.Parent.Id;
                            itemWrapper.Parent.RemoveChild(dst, false);
                            dropZone.AddChild(dst, false);
                            dst.ChangeSpkParentDb(dropZone, oldParentId);
                            change = true;
                        }
                    }
                    e.Handled = true;
                    
                    if (change)
                    {
                        UpdateSelectedZoneView();
                    }
                }
				
			}
		}

		/// <summary>
		/// All or nothing: one item that fails its check vetoes Move for the whole drag. A zone
		/// fails when dropZone lies inside it; a speaker or destination fails when dropZone already
		/// holds it or is the "All zones" entry. The effect is never set back to None here, so it
		/// stays as the caller left it.
		/// </summary>
		private void MoveItem_DragOver(Zone dropZone, MultiDragDropData data, DragEventArgs e)
		{
			if (data.Source == MultiDragDropData.DataSource.SelectedZone)
			{
				Boolean canDrop = true;
                foreach (RemoveItemWrapper itemWrapper in data.Items)
                {
                    if (itemWrapper.Item is Zone)
                    {
                        if (dropZone.IsDescendantOf((Zone)itemWrapper.Item))
                        {
                            canDrop = false;
                        }
                    }
                    if (itemWrapper.Item is Speaker)
                    {
                        if (dropZone.Items.Contains((Speaker)itemWrapper.Item))
                        {
                            canDrop = false;
                        }
                        else if (dropZone.Id == -1)
                        {
                            canDrop = false;
                        }
                    }

                    if (itemWrapper.Item is Common)
                    {
                        if (dropZone.Items.Contains((Common)itemWrapper.Item))
                        {
                            canDrop = false;
                        }
                        else if (dropZone.Id == -1)
                        {
                            canDrop = false;
                        }
                    }

                }
				if (canDrop)
				{
					e.Effects = DragDropEffects.Move;
				}
			}
		}

		//
		// MENU
		//

		private void DeleteItem_Click(object sender, RoutedEventArgs e)
		{
			// The context menu's Tag carries the item to delete.
			Object item = ((MenuItem)sender).Tag;
			DeleteItem(item);
            UpdateSelectedZoneView();
		}

		/// <summary>
		/// Deletes every selected row of the zone panel, then refreshes once at the end.
		/// </summary>
		private void SelectedZonePanel_DeleteItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			if (SelectedZonePanel.SelectedItems != null)
			{
				foreach (Object item in SelectedZonePanel.SelectedItems)
				{
					DeleteItem(item);
				}
			}
			UpdateSelectedZoneView();
		}

		/// <summary>
		/// Speakers and destinations are removed only from SelectedZone, so the item is expected to
		/// sit in the zone shown on the right. A zone is deleted at once when empty, and otherwise
		/// only after the user answers Yes. A zone without a parent is emptied instead of removed.
		/// </summary>
		private void DeleteItem(Object item)
		{
			if (item is Speaker)
			{
				Speaker spk = (Speaker)item;
				SelectedZone.RemoveChild(spk);
			}

			if (item is Common)
			{
				Common dst = (Common)item;
				SelectedZone.RemoveChild(dst);
			}

			if (item is Zone)
			{
				Zone zone = (Zone)item;
				Boolean zoneIsEmpty = zone.Items.Count == 0;
				string msg = National.GetText("ZONES_MENU_DELETE_TEXT_PART1") + "'" + zone.Title + "'" + National.GetText("ZONES_MENU_DELETE_TEXT_PART2") + "\n\n" + National.GetText("ZONES_MENU_DELETE_TEXT_PART3");
				if (zoneIsEmpty || MessageBox.Show(msg, National.GetText("ZONES_MENU_DELETE_TEXT_CAPTION"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				{
					if (zone.Parent == null)
					{
						zone.Clear();
					}
					else
					{
						zone.Parent.RemoveChild(zone);
					}
					// If the selected zone was inside the deleted zone, it would still point into
					// the detached subtree, so the selection falls back to "All zones".
					if (SelectedZone.IsDescendantOf(zone))
					{
						ResetSelectedZone();
					}
				}
			}
		}

		/// <summary>
		/// Copies the selection first, because removing speakers from AllSpeakers changes the
		/// panel's SelectedItems while it would be enumerated. Each speaker is removed from every
		/// subzone and from the list, then RemoveItemsDb gets the whole batch between BeginDbChange
		/// and EndDbChange.
		/// </summary>
		private void DeleteSpeakers_Click(object sender, RoutedEventArgs e)
		{
			IList<HierarchicalItem> itemToRemove = new List<HierarchicalItem>();
			foreach (Object item in AllSpeakersPanel.SelectedItems)
			{
				itemToRemove.Add(((Speaker)item));
			}

			// BeginDbChange is handed RemoveUserChanges, and AddUserChanges is called right after
			// it, before any data is touched.
			m_dbSource.BeginDbChange(m_dbSource.RemoveUserChanges);
			m_dbSource.AddUserChanges();
			foreach (Speaker speaker in itemToRemove)
			{
				RootZone.RemoveSpeakerFromAllSubzones(speaker);
                AllSpeakers.Remove(speaker);
			}
			m_dbSource.RemoveItemsDb(itemToRemove);
			m_dbSource.EndDbChange();
			UpdateSelectedZoneView();
		}
		
		/// <summary>
		/// Same sequence as DeleteSpeakers_Click, applied to the selected destinations.
		/// </summary>
		private void DeleteDestinations_Click(object sender, RoutedEventArgs e)
		{
			IList<HierarchicalItem> itemToRemove = new List<HierarchicalItem>();
			foreach (Object item in AllDestinationsPanel.SelectedItems)
			{
				itemToRemove.Add(((Common)item));
			}

			m_dbSource.BeginDbChange(m_dbSource.RemoveUserChanges);
			m_dbSource.AddUserChanges();
			foreach (Common common in itemToRemove)
			{
				RootZone.RemoveDestinationFromAllSubzones(common);
                AllDestinations.Remove(common);
			}
			m_dbSource.RemoveItemsDb(itemToRemove);
			m_dbSource.EndDbChange();
			UpdateSelectedZoneView();
		}

		//
		// EDIT
		//

		private void EditItem(IDisplayableItem item)
		{
			if (item.IsEditing == false)
			{
				item.IsEditing = true;
				UpdateSelectedZoneView();
			}
		}

		private void RenameItem_Click(object sender, RoutedEventArgs e)
		{
			IDisplayableItem item = (IDisplayableItem)((MenuItem)sender).Tag;
			EditItem(item);
		}

		/// <summary>
		/// Losing focus commits the edit, but only when the item is editing or an all-speakers row
		/// uses the edit template.
		/// </summary>
		private void ItemTitleTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			IDisplayableItem item = (IDisplayableItem)((FrameworkElement)sender).Tag;
			if ((item != null && item.IsEditing) || (m_allSpeakersItem_edit != null))
			{
				ItemTitle_LeaveEditMode(sender, true);
			}
		}

		private Boolean IsItemInEditMode(ListViewItem item)
		{
			// A row counts as editing if its item's IsEditing flag is set or it is the
			// all-speakers row using the edit template. Both drag starters rely on this test.
			return ((IDisplayableItem)item.Content).IsEditing || (item == m_allSpeakersItem_edit);
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			FrameworkElement textBlock = (FrameworkElement)sender;
			IDisplayableItem item = (IDisplayableItem)textBlock.Tag;

			// Return commits only a valid title. An invalid one has already shown a message in
			// IsItemTitleValid, and the box stays open for correction.
			if (e.Key == Key.Return && IsItemTitleValid(((TextBox)textBlock).Text, item.Title, ((HierarchicalItem)item).ItemType))
			{
				ItemTitle_LeaveEditMode(sender, true);
			}
			// Escape leaves edit mode without writing the text back to the item.
			if (e.Key == Key.Escape)
			{
				ItemTitle_LeaveEditMode(sender, false);
			}
		}

		/// <summary>
		/// On commit, the TextBox text reaches the item through its binding only if it passes
		/// validation. Either way, the item's editing flag and the all-speakers edit template are
		/// both cleared and the view is refreshed, so an invalid text is dropped when focus is
		/// lost.
		/// </summary>
		private void ItemTitle_LeaveEditMode(object sender, Boolean commit)
		{
			FrameworkElement textBlock = (FrameworkElement)sender;
			IDisplayableItem item = (IDisplayableItem)textBlock.Tag;
			if (item == null)
			{ 
				return;
			}

			if (commit)
			{
				TextBox localTextBox = (TextBox)textBlock;
				if (IsItemTitleValid(localTextBox.Text, item.Title, ((HierarchicalItem)item).ItemType))
				{
					// Pushes the text into the bound property by hand, so the title changes only
					// after validation passes.
					localTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
				}
			}


			item.IsEditing = false;
			AllSpeakersItem_EditMode(false, null);

			UpdateSelectedZoneView();
		}

		/// <summary>
		/// Checks the zone tree for the title and type, then one of the flat lists: the speakers
		/// list for a null or SPEAKER type, the destinations list for COMMON_DST. For GROUP, only
		/// the tree is searched.
		/// </summary>
		private Boolean DoesItemTitleExist(string name, HierarchicalItem.Type? type = null)
		{
			Boolean ret = m_rootZone.HasChildByTitle(name, type);
			if (type == null || type == HierarchicalItem.Type.SPEAKER)
			{
				ret = ret || AllSpeakers.Any(speaker => speaker.Title == name);
			}
			else if (type == null || type == HierarchicalItem.Type.COMMON_DST)
			{
                ret = ret || AllDestinations.Any(common => common.Title == name);
			}
			return ret;
		}

		/// <summary>
		/// An unchanged name passes, an empty one fails with a message, and a duplicate fails with
		/// a type-specific message; anything else passes. Example: renaming a zone to a title
		/// another zone already has shows "Zone with the same name already exists." and returns
		/// false.
		/// </summary>
		private Boolean IsItemTitleValid(String newName, String oldName, HierarchicalItem.Type itemType)
		{
			if (newName == oldName)
			{
				return true; // no change
			}

			if (newName == "")
			{
				MessageBox.Show("Invalid item name.", "Cannot rename item", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false; // empty
			}

			if (DoesItemTitleExist(newName, itemType))
			{
				// Only zones and speakers get their own word; destinations and other types fall
				// back to "Item".
				String itemTypeStr = "Item";
				switch (itemType)
				{
					case HierarchicalItem.Type.GROUP:
						itemTypeStr = "Zone";
						break;
					case HierarchicalItem.Type.SPEAKER:
						itemTypeStr = "Speaker";
						break;
				}

				MessageBox.Show(itemTypeStr + " with the same name already exists.", "Cannot rename item", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false; // already exists
			}
			return true;
		}

		private void ItemTitleTextBox_Initialized(object sender, EventArgs e)
		{
			FrameworkElement txtBx = (FrameworkElement)sender;
			// Focusing the new edit box and selecting its text lets typing replace the old title
			// at once.
			txtBx.Focus();
			((TextBox)txtBx).SelectAll();
		}

		/// <summary>
		/// Registers eight named parameters and passes their ids to the source. The source takes
		/// them in its own order, with groups before speakers, not in the order they are registered
		/// here. The source is added only after it has its ids. The language subscription made here
		/// is removed again in Clear.
		/// </summary>
		public override void Init()
		{
			int idSpeakers = AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", "");
			int idGroups = AddNeededPar("ELLELIX_SRVT_GROUPS", "", "");
			int idGroupsRecs = AddNeededPar("ELLELIX_SRVT_GROUPS_RECS", "", "");
			int idSpeakersInfo = AddNeededPar("ELLELIX_SRVT_SPEAKERS_INFO", "", "");
			int idDetectedSpeakers = AddNeededPar("ELLELIX_SRVT_DETECTED_SPEAKERS", "", "");
			int idMappings = AddNeededPar("ELLELIX_SEST_SESSIONS_DESTS", "", "");
			int idCommonDsts = AddNeededPar("ELLELIX_SRVT_COMMON_DSTS", "", "");
			int idCommonDstsInfo = AddNeededPar("ELLELIX_SRVT_COMMON_DSTS_INFO", "", "");
			m_dbSource.Init(idGroups, idSpeakers, idGroupsRecs, idSpeakersInfo, idDetectedSpeakers, idMappings, idCommonDsts, idCommonDstsInfo);
			AddSource(m_dbSource);

			National.OnLanguageChanged += National_OnLanguageChanged;
		}

		/// <summary>
		/// Empty handler; it exists so that Clear has a subscription to remove.
		/// </summary>
		void National_OnLanguageChanged(String lang_id)
		{
        }

		public override void Clear()
		{
			National.OnLanguageChanged -= National_OnLanguageChanged;
		}

		/// <summary>
		/// Publishes the list's selected item, or UNKNOWN when it has none, and then reapplies a
		/// pending multi-selection. A speakers list that ends up with zero or several selected rows
		/// publishes UNKNOWN again, so the properties view is cleared.
		/// </summary>
		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListView pList = (ListView) sender;

            HierarchicalItem item = pList.SelectedItem as HierarchicalItem;
            if (item != null)
            {
                UpdatePropertiesView(item.ItemType, item.Id, item);
            }
            else
            {
                UpdatePropertiesView(HierarchicalItem.Type.UNKNOWN, -1, null);
            }
            SelectItemsForMultiselect(pList);
            if (pList == AllSpeakersPanel &&
                AllSpeakersPanel.SelectedItems.Count != 1)
            {
                UpdatePropertiesView(HierarchicalItem.Type.UNKNOWN, -1, null);
            }

		}

        /// <summary>
        /// Filled by m_dbSource_GetSelectedSpeakers and read by m_dbSource_SetSelectedSpeakers.
        /// Restoring does not clear it, so the same set can be reapplied more than once.
        /// </summary>
        private List<decimal> m_speakersIds = new List<decimal>(); 

        // Restores the stored selection of all speakers.
        void m_dbSource_SetSelectedSpeakers(object sender, EventArgs e)
        {
            foreach (Speaker spk in AllSpeakersPanel.Items)
            {
                // Only missing rows are added; rows already selected stay selected, and nothing is
                // deselected.
                if (m_speakersIds.Contains(spk.Id))
                {
                    if (!AllSpeakersPanel.SelectedItems.Contains(spk))
                    {
                        AllSpeakersPanel.SelectedItems.Add(spk);
                    }
                }
            }
        }

        // Stores the selection of all speakers.
        void m_dbSource_GetSelectedSpeakers(object sender, EventArgs e)
        {
            // Cleared first, so ids from an earlier save do not carry over.
            m_speakersIds.Clear();
            foreach (Speaker spk in AllSpeakersPanel.SelectedItems)
                m_speakersIds.Add(spk.Id);
        }

        /// <summary>
        /// If a multi-selection existed at the press and the panel now has exactly one selected
        /// row, every snapshot item still in this list is selected again and the snapshot is
        /// emptied. The emptied snapshot is what the mouse-up handlers look for before they narrow
        /// the selection to the pressed row.
        /// </summary>
        private void SelectItemsForMultiselect(ListView listView)
        {
            if (m_multiselect == true)
            {
                if (listView.SelectedItems.Count == 1)
                {
                    foreach (HierarchicalItem item in selectedItems)
                    {
                        if (listView.Items.Contains(item))
                        {
                            ListViewItem listviewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromItem(item);
                            listviewItem.IsSelected = true;
                        }
                    }
                    selectedItems.Clear();
                }
            }
        }

        private void ListView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing one list clears the selection in the other two, then republishes this
            // list's selection; the SelectionChanged arguments are passed as null.
            UnselectItem(sender);

            ListView_SelectionChanged(sender, null);
        }

        private void ListView_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void radTreeView1_Selected(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // Selecting in the tree clears all three lists, because null matches none of them.
            UnselectItem(null);
        }

        /// <summary>
        /// Each list is compared to omit by reference, so only the list passed in keeps its
        /// selection.
        /// </summary>
        private void UnselectItem(Object omit)
        {
            if (AllSpeakersPanel != omit)
            {
                AllSpeakersPanel.SelectedItem = null;
            }
            if (SelectedZonePanel != omit)
            {
                SelectedZonePanel.SelectedItem = null;
            }

            if (AllDestinationsPanel != omit)
            {
                AllDestinationsPanel.SelectedItem = null;
            }
        }

        /// <summary>
        /// The same checks as treeViewItem_DragOver for a zone row inside the right panel. The
        /// row's Content is cast to Zone, so this handler must be attached only to zone rows.
        /// </summary>
        private void Subzone_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            ListViewItem item = (ListViewItem)sender;
            Zone zone = (Zone)item.Content;

            //Verify that this is a valid drop and then store the drop target
            if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
            {
                MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));
                if (data.Source == MultiDragDropData.DataSource.AllSpeakers)
                {
                    if (zone.Id == -1)
                    {
                        // all zone (zone for root) can't accept speakers...
                        return;
                    }
                    foreach (Speaker speaker in data.Items)
                    {
                        if (!zone.Items.Contains(speaker))
                        {
                            e.Effects = DragDropEffects.Copy;
                        }
                    }
                }
                else if (data.Source == MultiDragDropData.DataSource.AllDestinations)
                {
                    if (zone.Id == -1)
                    {
                        // all zone (zone for root) can't accept destinations...
                        return;
                    }
                    foreach (Common destination in data.Items)
                    {
                        if (!zone.Items.Contains(destination))
                        {
                            e.Effects = DragDropEffects.Copy;
                        }
                    }
                }
                MoveItem_DragOver(zone, data, e);
            }
        }

        /// <summary>
        /// Mirrors treeViewItem_Drop for a zone row in the right panel. Drags from the zone panel
        /// go to MoveItem_Drop, which moves them into the subzone under the pointer.
        /// </summary>
        private void Subzone_Drop(object sender, DragEventArgs e)
        {
            ListViewItem item = (ListViewItem)sender;
            Zone zone = (Zone)item.Content;

            if (e.Data.GetDataPresent(typeof(MultiDragDropData)))
            {
                MultiDragDropData data = (MultiDragDropData)e.Data.GetData(typeof(MultiDragDropData));

                if (data.Source == MultiDragDropData.DataSource.AllSpeakers)
                {
                    e.Handled = true;
                    if (zone.Id == -1)
                    {
                        MessageBox.Show("Speakers cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    Boolean change = false;
                    foreach (Speaker spk in data.Items)
                    {
                        if (!zone.Items.Contains(spk))
                        {
                            zone.AddChild(spk);
                            change = true;
                        }
                    }
                    if (change)
                    {
                        UpdateSelectedZoneView();
                    }
                }
                else if (data.Source == MultiDragDropData.DataSource.AllDestinations)
                {
                    e.Handled = true;
                    if (zone.Id == -1)
                    {
                        MessageBox.Show("Destinations cannot be added to the root zone. Try adding the speaker to a subzone.", "Cannot add speaker", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    Boolean change = false;
                    foreach (Common common in data.Items)
                    {
                        if (!zone.Items.Contains(common))
                        {
                            zone.AddChild(common);
                            change = true;
                        }
                    }
                    if (change)
                    { 
                        UpdateSelectedZoneView();
                    }
                }
                MoveItem_Drop(zone, data, e);
            }
        }

        
        //
        // COMMON METHODS (AUTOMATICALLY TRIGGERED)
        //

        // Expand all items of radTreeView1
        private void radTreeView1_Loaded(object sender, RoutedEventArgs e)
        {
            RadTreeView treeView = (RadTreeView)sender;
            // The whole hierarchy starts expanded; OnDbChanged expands it again after a reload.
            treeView.ExpandAll();
        }

        /// <summary>
        /// The Header holds a text key when the menu loads. It is replaced by the localized text
        /// only if the key exists and the text is not empty; otherwise it stays as written.
        /// </summary>
        private void MenuItem_Loaded(object sender, RoutedEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			string tx = null;
			string txInd = item.Header as string;

			if (National.TextExists(txInd))
			{
				tx = National.GetText(txInd);
			}

			if (tx != null && tx != "")
			{
				item.Header = tx;
			}
		}

		// RadTreeView initialization magic: bring selected items into view and initiate rename operation
		private void radTreeView1_ItemPrepared(object sender, Telerik.Windows.Controls.RadTreeViewItemPreparedEventArgs e)
		{
			// Only while IsEditable is on, which BeginEditZone sets, does a newly prepared
			// container get selected, scrolled into view and opened for renaming. This is how a
			// freshly created zone lands in rename mode.
			if (radTreeView1.IsEditable)
			{
				RadTreeViewItem item = e.PreparedItem;
				item.IsSelected = true;
				item.BringIntoView();
				item.BeginEdit();
			}
		}

		private void CreateDest_Click(object sender, RoutedEventArgs e)
		{
			CreateDestination();
		}

		/// <summary>
		/// Same header translation as MenuItem_Loaded, used by the create-destination menu.
		/// </summary>
		private void CreateDest_Loaded(object sender, RoutedEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			string tx = null;
			string txInd = item.Header as string;

			if (National.TextExists(txInd))
			{
				tx = National.GetText(txInd);
			}

			if (tx != null && tx != "")
			{
				item.Header = tx;
			}
		}

        /// <summary>
        /// For rows of the speakers and destinations lists: snapshots the panel that matches the
        /// row's type and sets the multiselect flag if that panel has more than one selected row.
        /// Destinations use AllDestinationsPanel, speakers use AllSpeakersPanel and zones use
        /// SelectedZonePanel. The flag is never cleared here.
        /// </summary>
        private void allSpeakersItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem listviewItem = (ListViewItem)sender;
            HierarchicalItem item = (HierarchicalItem)listviewItem.Content;
            if (item.ItemType == HierarchicalItem.Type.COMMON_DST)
            {
                selectedItems = new List<HierarchicalItem>(AllDestinationsPanel.SelectedItems.Cast<HierarchicalItem>());
                if (AllDestinationsPanel.SelectedItems.Count > 1)
                {
                    m_multiselect = true;
                }
            }
            else if (item.ItemType == HierarchicalItem.Type.SPEAKER)
            {
                selectedItems = new List<HierarchicalItem>(AllSpeakersPanel.SelectedItems.Cast<HierarchicalItem>());
                if (AllSpeakersPanel.SelectedItems.Count > 1)
                {
                    m_multiselect = true;
                }
            }
            else if (item.ItemType == HierarchicalItem.Type.GROUP)
            {
                selectedItems = new List<HierarchicalItem>(SelectedZonePanel.SelectedItems.Cast<HierarchicalItem>());
                if (SelectedZonePanel.SelectedItems.Count > 1)
                {
                    m_multiselect = true;
                }
            }
        }

        /// <summary>
        /// If a snapshot exists and has been emptied, the matching panel is narrowed to the
        /// released row and the multiselect flag is cleared. A snapshot that still holds items
        /// leaves the selection as it is.
        /// </summary>
        private void allSpeakersItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem listviewItem = (ListViewItem)sender;
            HierarchicalItem item = (HierarchicalItem)listviewItem.Content;
            if (item.ItemType == HierarchicalItem.Type.COMMON_DST)
            {
                if (selectedItems != null)
                {
                    if (selectedItems.Count.Equals(0))
                    {
                        AllDestinationsPanel.SelectedItem = null;
                        listviewItem.IsSelected = true;
                        m_multiselect = false;
                    }
                }   
            }
            else if (item.ItemType == HierarchicalItem.Type.SPEAKER)
            {
                if (selectedItems != null)
                {
                    if (selectedItems.Count.Equals(0))
                    {
                        AllSpeakersPanel.SelectedItem = null;
                        listviewItem.IsSelected = true;
                        m_multiselect = false;
                    }
                }   
            }
            else if (item.ItemType == HierarchicalItem.Type.GROUP)
            {
                if (selectedItems != null)
                {
                    if (selectedItems.Count.Equals(0))
                    {
                        SelectedZonePanel.SelectedItem = null;
                        listviewItem.IsSelected = true;
                        m_multiselect = false;
                    }
                }
            }
        }

        /// <summary>
        /// For rows of the zone panel: every item type there lives in SelectedZonePanel, so each
        /// branch snapshots that panel and sets the flag when more than one row is selected.
        /// </summary>
        private void allItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem listviewItem = (ListViewItem)sender;
            HierarchicalItem item = (HierarchicalItem)listviewItem.Content;
            if (item.ItemType == HierarchicalItem.Type.COMMON_DST)
            {
                selectedItems = new List<HierarchicalItem>(SelectedZonePanel.SelectedItems.Cast<HierarchicalItem>());
                if (SelectedZonePanel.SelectedItems.Count > 1)
                {
                    m_multiselect = true;
                }
            }
            else if (item.ItemType == HierarchicalItem.Type.SPEAKER)
            {
                selectedItems = new List<HierarchicalItem>(SelectedZonePanel.SelectedItems.Cast<HierarchicalItem>());
                if (SelectedZonePanel.SelectedItems.Count > 1)
                {
                    m_multiselect = true;
                }
            }
            else if (item.ItemType == HierarchicalItem.Type.GROUP)
            {
                selectedItems = new List<HierarchicalItem>(SelectedZonePanel.SelectedItems.Cast<HierarchicalItem>());
                if (SelectedZonePanel.SelectedItems.Count > 1)
                {
                    m_multiselect = true;
                }
            }
        }

        /// <summary>
        /// Zone-panel counterpart of the mouse-up handler: an emptied snapshot narrows
        /// SelectedZonePanel to the released row and clears the multiselect flag.
        /// </summary>
        private void allItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem listviewItem = (ListViewItem)sender;
            HierarchicalItem item = (HierarchicalItem)listviewItem.Content;
            if (item.ItemType == HierarchicalItem.Type.COMMON_DST)
            {
                if (selectedItems != null)
                {
                    if (selectedItems.Count.Equals(0))
                    {
                        SelectedZonePanel.SelectedItem = null;
                        listviewItem.IsSelected = true;
                        m_multiselect = false;
                    }
                }
            }
            else if (item.ItemType == HierarchicalItem.Type.SPEAKER)
            {
                if (selectedItems != null)
                {
                    if (selectedItems.Count.Equals(0))
                    {
                        SelectedZonePanel.SelectedItem = null;
                        listviewItem.IsSelected = true;
                        m_multiselect = false;
                    }
                }
            }
            else if (item.ItemType == HierarchicalItem.Type.GROUP)
            {

                if (selectedItems != null)
                {
                    if (selectedItems.Count.Equals(0))
                    {
                        SelectedZonePanel.SelectedItem = null;
                        listviewItem.IsSelected = true;
                        m_multiselect = false;
                    }
                }
            }
        }
	}
}
