/*
 * Models a tree of zones, speakers and common destinations whose records are written through the
 * static DbSource. After construction, setting Title, Volume or Muted writes the new value to the
 * database, and Volume and Muted are pushed down to every descendant. AddChild and RemoveChild
 * keep Items and Subzones in step and, unless told not to, add or remove the matching records.
 * Removal first queues the child and its whole subtree in a static queue shared by every item,
 * then deletes the queued records in one database change. DbSource must be assigned before any of
 * these database paths run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZaldeDex.Constants;
using Wrapper;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Base class for all hierarchical items
    /// </summary>
    public abstract class HierarchicalItem : IDisplayableItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Specifies the current user item's group state.
        /// </summary>
        public enum GroupStateEnum
        {
            Logged,         // connected
            Transmitting,   // is transmitting
            Error           // error
        }

        /// <summary>
        /// Defines hierarchical item type
        /// </summary>
        public enum Type
        {
            GROUP,
            SPEAKERMutli,
            SPEAKER,
            COMMON_DST,
            UNKNOWN
        }

        /// <summary>
        /// Shared by all items. DbRecursiveRemove fills it, DeleteZombies reads and empties it,
        /// and Clear empties it.
        /// </summary>
        private static Queue<ZombieItem> _zombies = new Queue<ZombieItem>();

       /// <summary>
       /// Shared by every item; none of the database writes below can run until it is set.
       /// </summary>
       static public ZonesControlSource DbSource;
       
        /// <summary>
        /// Stays false while the constructor runs, so the initial Title, Volume and Muted
        /// assignments only set fields and raise notifications without touching the database.
        /// </summary>
        private bool m_initialized = false;

        private string m_title;            //!< displayed name
        private int m_volume;              //!< displayed in %? printed in text. 
        private bool m_muted;              //!< mute item or not
        protected GroupStateEnum m_groupState; //!< current group state (connected, transmitting, error)

        private string m_iconPathAllSpk;
        private string m_iconPathBase;
        private string m_iconPathPrefix;
        private string m_iconPathSufix;
        private string m_iconPathHighlight;        

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        public IList<HierarchicalItem> Items { get; set; }

        public IList<HierarchicalItem> Subzones { get; set; }

        public HierarchicalItem Parent { get; set; }

        public Type ItemType { get; set; }

        public string Title
        {
            get { return m_title; }
            set
            {
                m_title = value;

                NotifyPropertyChanged("Title");

                if (m_initialized)
                {
                    // Writes only after construction; the value goes to the name column of the
                    // item's record, selected by ItemType and Id.
                    DbSource.ChangeItemDb(ItemType, Id, ELLELIX_SRVT_GROUPS.pName.ColumnName, value);
                }
            }
        }

        public int Volume
        {
            get
            {
                return m_volume;
            }
            set
            {
                m_volume = value;
                NotifyPropertyChanged("Volume");
                NotifyPropertyChanged("ToolTip");

                if (m_initialized)
                {
                    // Each child is already initialized, so its setter writes its own record and
                    // recurses: setting a zone that holds a subzone with two speakers performs
                    // four database writes.
                    DbSource.ChangeItemDb(ItemType, Id, ELLELIX_SRVT_GROUPS.Volume.ColumnName, value);
                    // make sure the change is propagated down to all children 
                    foreach (HierarchicalItem child in Items)
                        child.Volume = value;
                }
            }
        }

        public bool Muted
        {
            get { return m_muted; }
            set
            {
                m_muted = value;
                NotifyPropertyChanged("Muted");
                NotifyPropertyChanged("ToolTip");

                if (m_initialized)
                {
                    // Same cascade as Volume, giving one write per node in the subtree.
                    DbSource.ChangeItemDb(ItemType, Id, ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnName, value);
                    // make sure the change is propagated down to all children 
                    foreach (HierarchicalItem child in Items)
                        child.Muted = value;
                }
            }
        }

        /// <summary>
        /// Write-only trigger. A SPEAKER writes its sync flag, a GROUP passes the value to its
        /// children without writing its own record, and a COMMON_DST passes false to its children
        /// whatever the value. Other types, including SPEAKERMutli, do nothing.
        /// </summary>
        public bool SyncNow
        {
            set
            {
                if (IsSpeaker)
                    DbSource.ChangeItemDb(ItemType, Id, ELLELIX_SRVT_SPEAKERS.Flags_SYNC_NOW.ColumnName, value);
                if (IsZone)
                {
                    foreach (HierarchicalItem child in Items)
                        child.SyncNow = value;
                }
                if (IsCommon)
                {
                    foreach (HierarchicalItem child in Items)
                        child.SyncNow = false;
                }
            }
        }
    
        public decimal Id { get; set; }

    public string IconPath
    {
      get; set;
    }
    public string IconPathAllSpk
    {
        get
        {
            return m_iconPathAllSpk;
        }
        set
        {
            m_iconPathAllSpk = value;
            NotifyPropertyChanged("IconPathAllSpk");
        }
    }
    public string IconPathBase
    {
        get
        {
            return m_iconPathBase;
        }
        set
        {           
            m_iconPathBase = value;            
            UpdateIconPath();
        }       
    }

    /// <summary>
    /// For example, base "zone" gives IconPath "/ZaldeDex;component/Resources/32_zone.png"
    /// and highlighted IconPathAllSpk "…32_zone_hligh.png".
    /// </summary>
    private void UpdateIconPath()
    {
        // IconPath is a plain auto-property, so only IconPathAllSpk raises PropertyChanged here.
        IconPath = m_iconPathPrefix + m_iconPathBase + m_iconPathSufix;
        IconPathAllSpk = m_iconPathPrefix + m_iconPathBase + (IsHighlighted ? m_iconPathHighlight : "") + m_iconPathSufix;
    }

    private bool m_isHighlighted;
    public bool IsHighlighted
    {
        get
        {
            return m_isHighlighted;
        }
        set
        {
            m_isHighlighted = value;
            // Recomputes both paths; only IconPathAllSpk gains the highlight suffix.
            UpdateIconPath();
        }
    }

        public abstract GroupStateEnum GroupState { get; set; }

        public bool IsEditing { get; set; }
        /// <summary>
        /// Creates the node with its initial volume and title.
        /// </summary>
        public HierarchicalItem(string title, Type type, decimal id=-1, int volume = 0x1000, bool muted = false)
        {
            // Id defaults to -1 and volume to 0x1000 (4096). The setters run before Items exists,
            // which works because m_initialized is still false and their child loops are skipped.
            Id = id;
            Volume = volume;
            Muted = muted;
            Title = title;
            ItemType = type;

            Items = new System.Collections.ObjectModel.ObservableCollection<HierarchicalItem>();
            Subzones = new System.Collections.ObjectModel.ObservableCollection<HierarchicalItem>();
            Parent = null;

            // The icon parts are set before Initialize, so a derived Initialize that assigns
            // IconPathBase gets complete paths.
            m_iconPathPrefix = "/ZaldeDex;component/Resources/32_";
            m_iconPathSufix = ".png";
            m_iconPathHighlight = "_hligh";
            m_isHighlighted = false;

            IsEditing = false;
            // Initialize is a virtual call made before any derived constructor body runs and
            // before m_initialized turns true, so property assignments inside it are not written
            // to the database.
            Initialize();

            m_initialized = true;
        }

        /// <summary>
        /// Adds a new node to the current node.
        /// </summary>
        public void AddChild(HierarchicalItem child, bool addToDb = true)
        {
            // The child is not detached from any previous parent here; its Parent is simply
            // overwritten.
            Items.Add(child);

            child.Parent = this;

            // A zone's ParentId is set before AddZoneDb so the new record carries this node's Id;
            // speakers and commons instead get this Id passed as the zone to link to.
            if (child is Zone)
            {
                (child as Zone).ParentId = Id;
                Subzones.Add(child);
            }

            // The database call depends on the runtime class, not ItemType; a child of none of the
            // three classes is only added in memory.
            if (addToDb)
            {
                if (child is Zone)
                    DbSource.AddZoneDb((Zone)child);

                if (child is Speaker)
                    DbSource.AddSpeakerToZoneDb((Speaker)child, Id); 

                if (child is Common)
                    DbSource.AddCommonToZoneDb((Common)child, Id); 
            }
            NotifyPropertyChanged("ToolTip");
        }
    
        /// <summary>
        /// Removes the node (and its children) from the tree.
        /// </summary>
        public void RemoveChild(HierarchicalItem child, bool removeFromDb = true)
        {
            // The database side runs before the in-memory removal: the child and every descendant
            // are queued, then deleted in one change. Only the direct child leaves Items; its own
            // descendants stay attached to it.
            if (removeFromDb)
            {
                DbRecursiveRemove(child, Id);

                DeleteZombies();
            }
            // remove the child object
            Items.Remove(child);
            if (child is Zone)
                Subzones.Remove(child);
            NotifyPropertyChanged("ToolTip");
        }
    
        public void ChangeZoneParentDb(HierarchicalItem parent)
        {
            DbSource.ChangeItemDb(ItemType, Id, ELLELIX_SRVT_GROUPS.ParentGroupId.ColumnName, parent.Id);
        }
    
        public void ChangeSpkParentDb(HierarchicalItem parent, decimal oldParentId)
        {
            DbSource.ChangeSpkParentDb(Id, ItemType, oldParentId, parent);
        }

        public void RemoveSpeakerFromAllSubzones(Speaker speaker)
        {
            // Walks only GROUP children. In each zone whose Items hold the speaker, the link is
            // removed from memory and from the database, so a speaker found in three nested zones
            // causes three database removals.
            if (Items.Contains(speaker))
            {
                Items.Remove(speaker);
                DbSource.RemoveSpeakerFromZone(speaker, Id);
            }

            foreach (var item in Items)
            {
                if (item.IsZone)
                    item.RemoveSpeakerFromAllSubzones(speaker);
            }
            NotifyPropertyChanged("ToolTip");
        }
    
        public void RemoveDestinationFromAllSubzones(Common common)
        {
            // Same walk as RemoveSpeakerFromAllSubzones, applied to a common destination.
            if (Items.Contains(common))
            {
                Items.Remove(common);
                DbSource.RemoveCommonFromZone(common, Id); 
            }

            foreach (var item in Items)
            {
                if (item.IsZone)
                    item.RemoveDestinationFromAllSubzones(common);
            }
            NotifyPropertyChanged("ToolTip");
        }

        /// <summary>
        /// Removes all the children from the current node.
        /// </summary>
        public void Clear()
        {
            // Memory only: no records are removed. Because the zombie queue is static, this also
            // discards removals queued through any other item.
            Items.Clear();
            Subzones.Clear();
            _zombies.Clear();

            NotifyPropertyChanged("ToolTip");
        }

        
        /// <summary>
        /// Returns whether this node is an ancestor of the item.
        /// </summary>
        public bool IsDescendantOf(HierarchicalItem zone)
        {
            // Starts at this node itself, so an item counts as its own descendant; returns true
            // when zone is this node or any node reached through Parent.
            for (var p = this; p != null; p = p.Parent)
                if (p == zone)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns whether this node is contains a child with given title
        /// </summary>
        public bool HasChildByTitle(string title, Type? type)
        {
            //childs check
            foreach (var item in Items)
            {
                // Depth-first over the whole subtree, this node included; a null type matches any
                // ItemType.
                if (item.HasChildByTitle(title, type))
                    return true;
            }

            //title check
            if (Title == title && (!(type.HasValue) || type.Value == ItemType))
                return true;

            return false;
        }
    public bool HasChild(HierarchicalItem child)
    {
      //childs check
      foreach (var item in Items)
      {
        // Reference comparison: true when child is this node or any node below it.
        if (item.HasChild(child))
          return true;
      }
      return this == child;
    }

        private static void DbRecursiveRemove(HierarchicalItem item, decimal parentId)
        {
            // Pre-order: a node is queued before its children, and each child is recorded with the
            // Id of the node it sits under. Removing zone Id 5 from parent Id 1, with speaker Id 9
            // inside it, queues (zone, 1) and then (speaker, 5).
            _zombies.Enqueue(new ZombieItem(item, parentId));

            foreach (HierarchicalItem child in item.Items)
            {
                DbRecursiveRemove(child, item.Id);
            }
        }

        private static void DeleteZombies()
        {
            if (_zombies.Count == 0)
                return;

            // All removals are issued between BeginDbChange and EndDbChange, in queue order.
            DbSource.BeginDbChange(DbSource.RemoveUserChanges);

            // umoznit vstup predchozim volajicim
            DbSource.AddUserChanges();

            foreach (var item in _zombies)
            {
                // Zones are removed as records, while speakers and commons are only unlinked from
                // the parent recorded in the queue. Items of any other class are skipped.
                if (item.HItem is Zone)
                {
                    DbSource.RemoveItemDb(item.HItem);
                }
                else if (item.HItem is Speaker)
                {
                    DbSource.RemoveSpeakerFromZone((Speaker)item.HItem, item.ParentId);
                }
                else if (item.HItem is Common)
                {
                    DbSource.RemoveCommonFromZone((Common)item.HItem, item.ParentId);
                }
            }

            DbSource.EndDbChange();

            // Emptied only after every removal has been issued.
            _zombies.Clear();
        }

        protected abstract void Initialize();

        public bool IsSpeaker
        {
            // These checks use ItemType, not the runtime class, so a SPEAKERMutli item is not
            // IsSpeaker.
            get { return ItemType == Type.SPEAKER; }
        }
        public bool IsZone
        {
            get { return ItemType == Type.GROUP; }
        }

        public bool IsCommon
        {
            get { return ItemType == Type.COMMON_DST; }
        }

        public abstract string ToolTip { get; }
        public abstract void UpdateGroupState();
    }

    /// <summary>
    /// Fixed pair of a queued item and the Id of the parent it was under when queued; both are set
    /// once in the constructor.
    /// </summary>
    public class ZombieItem
    {
        private HierarchicalItem _hItem;
        private decimal _parentId;
        public ZombieItem(HierarchicalItem item, decimal parentId)
        {
            _hItem = item;
            _parentId = parentId;
        }

        public HierarchicalItem HItem
        {
            get { return _hItem; }
        }

        public decimal ParentId
        {
            get { return _parentId; }
        }
    }

}
