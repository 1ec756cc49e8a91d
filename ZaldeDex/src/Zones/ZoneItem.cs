/*
 * A view-model node for a zone tree. Each ZoneItem wraps a group entity, or just a name and id,
 * holds its child zones and destinations, and shows both together as Children for a hierarchical
 * binding. Most operations recurse over ChildZones: lookup by id or group row, removing a
 * destination at every level, filtering, and rolling up state. UpdateState combines destination
 * and child states from the bottom up into Error, Transmitting or Logged and a matching icon path.
 * The check-box logic pushes a value down to destinations and derives a three-state IsChecked
 * upward through ParentZone, which AddChildZone sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using CommonUtils.General;
using ZaldeDex.Common;
using ZaldeDex.Entities;

namespace ZaldeDex.Zones
{
    public class ZoneItem : ANotifyPropertyChanged
    {
        /// <summary>
        /// Both have private setters. ParentId changes after construction only through AddChildZone
        /// on the parent.
        /// </summary>
        public decimal Id { get; private set; }
        public decimal ParentId { get; private set; }

        public const string NamePropertyName = "Name";
        private string m_name = String.Empty;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; OnPropertyChanged(NamePropertyName); }
        }

        /// <summary>
        /// Set by AddChildZone. UpdateIsChecked and Remove follow it upward, and a null value ends
        /// the walk at a root.
        /// </summary>
        public ZoneItem ParentZone { get; set; }
        private bool m_isDefaultZone;

        public bool IsDefaultZone
        {
            get { return m_isDefaultZone; }
            set { m_isDefaultZone = value; OnPropertyChanged("IsDefaultZone"); }
        }

        private bool m_isEditable = true;

        /// <summary>
        /// Starts as Logged and changes only in UpdateState, which also refreshes the icon.
        /// </summary>
        private BasicDestinationState m_state = BasicDestinationState.Logged;

        public BasicDestinationState State
        {
            get { return m_state; }
        }


        public ObservableCollection<ZoneItem> ChildZones { get; private set; }
        public List<BasicDestination> Destinations { get; private set; }
        private ELLELIX_SRVT_GROUPS_Entity m_group;
        private CompositeCollection m_children;

        /// <summary>
        /// Stays empty until RefreshChildren adds the two containers.
        /// </summary>
        public CompositeCollection Children
        {
            get
            {
                return m_children;
            }
        }

        public bool IsEditable
        {
            get { return m_isEditable; }
            set { m_isEditable = value; OnPropertyChanged("IsEditable"); }
        }

        private bool m_isExpanded;

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set { m_isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        public ELLELIX_SRVT_GROUPS_Entity Group
        {
            get { return m_group; }
        }

        /// <summary>
        /// Copies id, name and parent id from the group. The icon path is set from the initial
        /// Logged state, giving the grey icon. Children stays empty until RefreshChildren runs.
        /// </summary>
        public ZoneItem(ELLELIX_SRVT_GROUPS_Entity group, bool isDefaultZone = false, bool isEditable = true)
        {
            m_group = group;
            ChildZones = new ObservableCollection<ZoneItem>();
            Destinations = new List<BasicDestination>();
            Id = group.GroupId;
            m_name = group.Name;
            ParentId = group.ParentGroupId;
            m_isDefaultZone = isDefaultZone;
            m_isEditable = isEditable;

            UpdateIconPath();

            m_children = new CompositeCollection();
        }

        /// <summary>
        /// With no group entity, Group stays null, so FindZone by group never matches this node.
        /// ParentId stays 0 until AddChildZone sets it.
        /// </summary>
        public ZoneItem(string name, decimal id)
        {
            ChildZones = new ObservableCollection<ZoneItem>();
            Destinations = new List<BasicDestination>();
            Id = id;
            m_name = name;

            UpdateIconPath();

            m_children = new CompositeCollection();
        }

        /// <summary>
        /// Clears and re-adds two containers, child zones first and destinations second, so a bound
        /// tree lists subzones before destinations. ChildZones is an ObservableCollection and
        /// announces its changes. Destinations is a plain List, which raises no collection-change
        /// notices.
        /// </summary>
        public void RefreshChildren()
        {
            m_children.Clear();
            m_children.Add(new CollectionContainer() { Collection = this.ChildZones });
            m_children.Add(new CollectionContainer() { Collection = this.Destinations });
        }

        public override string ToString()
        {
            // Falls back to the base text only when the name is null.
            return m_name ?? base.ToString();
        }

        public ZoneItem FindZone(decimal id)
        {
            // A depth-first, pre-order search. This node is tested before its children, and the
            // first match wins.
            if (Id == id)
                return this;
            ZoneItem found = null;
            foreach (ZoneItem item in ChildZones)
            {
                found = item.FindZone(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public ZoneItem FindZone(ELLELIX_SRVT_GROUPS_Entity group)
        {
            // Matches by reference equality on the entity's Row, not by id. A node without a group
            // is skipped, but its children are still searched.
            if (m_group != null && m_group.Row == group.Row)
                return this;

            ZoneItem found = null;
            foreach (ZoneItem item in ChildZones)
            {
                found = item.FindZone(group);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void RemoveSpeakerDestination(SpeakerDestination destination)
        {
            // Removes from this level and from every descendant, so a destination listed under
            // several zones leaves all of them. List.Remove drops only the first equal entry in
            // each list.
            Destinations.Remove(destination);
            foreach (ZoneItem zi in ChildZones)
            {
                zi.RemoveSpeakerDestination(destination);
            }
        }

        public void RemoveCommonDestination(CommonDestination destination)
        {
            Destinations.Remove(destination);
            foreach (ZoneItem zi in ChildZones)
            {
                zi.RemoveCommonDestination(destination);
            }
        }

        public CommonDestination FindCommonDestination(decimal id)
        {
            // Only the first destination with the id in each list is considered. If it is not a
            // CommonDestination, the cast yields null and the search moves on to the child zones.
            CommonDestination found = Destinations.FirstOrDefault(d => d.Id == id) as CommonDestination;
            if (found != null)
                return found;

            foreach (ZoneItem zi in ChildZones)
            {
                found = zi.FindCommonDestination(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void AddChildZone(ZoneItem childZone)
        {
            // Links both ways, setting the parent pointer and the parent id, which the upward
            // walks rely on.
            ChildZones.Add(childZone);
            childZone.ParentZone = this;
            childZone.ParentId = Id;
        }

        public void Remove()
        {
            // Only detaches this node from its parent's ChildZones. This node's own ParentZone and
            // ParentId stay as they were.
            if (ParentZone != null)
                ParentZone.ChildZones.Remove(this);
        }

        public void UpdateState()
        {
            // Children are updated first, so their State is current before this zone reads them.
            foreach (ZoneItem childZone in ChildZones)
            {
                childZone.UpdateState();
            }

            // A zone looks at both its own destinations and its already rolled-up child zones.
            // Error outranks Transmitting, which outranks Logged. For example, one transmitting
            // destination and one error subzone give Error, and an empty zone gives Logged.
            bool exists_error = Destinations.Any(d => d.State == BasicDestinationState.Error) || ChildZones.Any(z => z.State == BasicDestinationState.Error);
            bool exists_transmitting = Destinations.Any(d => d.State == BasicDestinationState.Transmitting) || ChildZones.Any(z => z.State == BasicDestinationState.Transmitting);

            BasicDestinationState preferredState;
            if (exists_error)
            {
                preferredState = BasicDestinationState.Error;
            }
            else if (exists_transmitting)
            {
                preferredState = BasicDestinationState.Transmitting;
            }
            else
            {
                preferredState = BasicDestinationState.Logged;
            }
            // Returns early when the state is unchanged, so the icon path is not rebuilt.
            if (preferredState == m_state)
                return;

            m_state = preferredState;            
            UpdateIconPath();
        }

        private void UpdateIconPath()
        {
            string iconPathBase = string.Empty;
            // Any state other than Logged or Transmitting, including Error, gets the red base.
            switch (m_state)
            {
                case BasicDestinationState.Logged:
                    iconPathBase = IconPathBaseGrey;
                    break;
                case BasicDestinationState.Transmitting:
                    iconPathBase = IconPathBaseGreen;
                    break;
                default:
                    iconPathBase = IconPathBaseRed;
                    break;
            }

            // For example, Logged gives "/ZaldeDex;component/Resources/32_Group_grey.png".
            IconPath = IconPathPrefix + iconPathBase + IconPathSufix;
        }

        /// <summary>
        /// Collects matches from deeper levels first, then from the direct children, and never
        /// tests this node itself. For example, if A has children B and C and B has child D,
        /// A.Where with an always-true predicate returns D, B, C.
        /// </summary>
        public List<ZoneItem> Where(Func<ZoneItem, bool> predicate)
        {
            List<ZoneItem> zoneItems = new List<ZoneItem>();
            foreach (ZoneItem child in ChildZones)
            {
                zoneItems.AddRange(child.Where(predicate));
            }
            var where = ChildZones.Where(predicate);
            zoneItems.AddRange(where.ToList());
            return zoneItems;
        }

        /// <summary>
        /// Unlike the zone overload, this one includes this node's own destinations. The HashSet
        /// keeps a destination listed under several zones only once, by the type's own equality.
        /// </summary>
        public HashSet<BasicDestination> Where(Func<BasicDestination, bool> predicate)
        {
            HashSet<BasicDestination> basicDestinations = new HashSet<BasicDestination>();

            foreach (ZoneItem zone in ChildZones)
            {
                foreach (BasicDestination d in zone.Where(predicate))
                {
                    basicDestinations.Add(d);
                }
            }
            foreach (BasicDestination d in Destinations.Where(predicate).ToList())
            {
                basicDestinations.Add(d);
            }
            return basicDestinations;
        }

        /// <summary>
        /// The icon path is built as prefix, then base, then suffix.
        /// </summary>
        public const string IconPathBaseGrey = "Group_grey";
        public const string IconPathBaseGreen = "Group_green";
        public const string IconPathBaseRed = "Group_red";
        public const string IconPathPrefix = "/ZaldeDex;component/Resources/32_";
        public const string IconPathSufix = ".png";

        private string m_iconPath = string.Empty;

        /// <summary>
        /// Notifies only when the path really changes.
        /// </summary>
        public string IconPath
        {
            get { return m_iconPath; }
            set
            {
                if (m_iconPath != value)
                {
                    m_iconPath = value;
                    OnPropertyChanged("IconPath");
                }
            }
        }

        //--------------------------------------------------------------------
        // Handling third checkbox state
        //--------------------------------------------------------------------

        public void CheckDestinations(bool? isChecked)
        {
            // Sets only this node's direct destinations. Child zones and their destinations are
            // not touched.
            foreach (BasicDestination destination in Destinations)
            {
                destination.IsChecked = isChecked;
            }
        }

        public void UpdateIsChecked()
        {
            // Counts only direct children. Child zones and destinations are counted together.
            int checkedCount = ChildZones.Count(childZone => childZone.IsChecked == true) + Destinations.Count(destination => destination.IsChecked == true);
            int nullCheckedCount = ChildZones.Count(childZone => childZone.IsChecked == null) + Destinations.Count(destination => destination.IsChecked == null);

            // Checked when all children are checked, which includes a node with no children at
            // all, because 0 equals 0. Indeterminate when any child is indeterminate or when the
            // checked children are a mix. Unchecked when none are checked. For example, 3 children
            // with 1 checked and none indeterminate give null.
            if (checkedCount == ChildZones.Count + Destinations.Count)
            {
                m_isChecked = true;
            }
            else if (nullCheckedCount > 0)
            {
                m_isChecked = null;
            }
            else if (checkedCount == 0)
            {
                m_isChecked = false;
            }
            else
            {
                m_isChecked = null;
            }
            OnPropertyChanged("IsChecked");

            // Recomputes each ancestor in turn, up to the root.
            if (ParentZone != null)
                ParentZone.UpdateIsChecked();
        }

        /// <summary>
        /// The stored three-state value. It starts unchecked.
        /// </summary>
        private bool? m_isChecked = false;

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set
            {
                // The value is pushed to direct destinations only. It is stored here only when
                // there are no destinations. Otherwise m_isChecked keeps its old value until
                // UpdateIsChecked recomputes it, and no notice is raised here.
                this.CheckDestinations(value);
                if (Destinations.Count == 0)
                {
                    m_isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

    }
}
