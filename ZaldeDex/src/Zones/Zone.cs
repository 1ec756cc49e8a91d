/*
 * A group node in the zone tree that holds subzones and speakers in Items and shows a grey, green
 * or red group icon. UpdateGroupState works bottom up. Each item updates its own group state
 * first, then this zone takes Error if any item has Error, else Transmitting if any item has
 * Transmitting, else Logged. The GroupState setter turns that result into the icon and raises
 * IconPath.
 */
using System;
using System.Windows.Controls;

using CommonUtils.General;

using ZaldeDex.Constants;
using ZaldeDex.Common;
using NetSpkUtils;
using ZaldeDex.Entities;
using ZaldeDex;

namespace ZaldeDex.Zones
{
    // Definition of The Zone class
    public class Zone : HierarchicalItem
    {      
        /// <summary>
        /// Set by the full constructor. The title-only constructor leaves it 0.
        /// </summary>
        public decimal ParentId { get; set; }

        public Zone(string title, decimal id, decimal parentId, int volume, bool muted) :
            base(title, Type.GROUP, id, volume, muted)
        {
            ParentId = parentId;
            Initialize();
        }

        /// <summary>
        /// Uses id -1, volume 4096 and not muted, and does not call Initialize itself.
        /// </summary>
        public Zone(string title) :
            base(title, Type.GROUP, -1, 4096, false)
        {
        }

        protected override void Initialize()
        {
            IconPathBase = "Group_grey";
        }

        /// <summary>
        /// Returns the first item, in Items order, whose IsZone is true, or null when there is
        /// none. The cast expects every such item to be a Zone.
        /// </summary>
        public Zone GetFirstSubzone()
        {
            foreach (HierarchicalItem hi in Items)
            {
                if (hi.IsZone)
                {
                    return (Zone)hi;
                }
            }
            return null;
        }

        public override string ToolTip
        {
            get
            {
                // The speaker count is Items minus Subzones, which counts every item that is not a
                // subzone. For example, 5 items with 2 subzones show 2 zones and 3 speakers.
                string toolTip =
                    CommonUtils.National.GetText("ZONES_TOOLTIP_ZONES") + ": " + Subzones.Count + "\n" +
                    CommonUtils.National.GetText("ZONES_TOOLTIP_SPEAKERS") + ": " + (Items.Count - Subzones.Count);

                return toolTip;
            }
        }

        public override GroupStateEnum GroupState
        {
            get { return m_groupState; }
            set
            {
                m_groupState = value;
                // Logged is grey and Transmitting is green. Any other value, including Error, is
                // red. IconPath is notified on every set.
                switch (m_groupState)
                {
                    case GroupStateEnum.Logged: IconPathBase = "Group_grey"; break;
                    case GroupStateEnum.Transmitting: IconPathBase = "Group_green"; break;
                    default: IconPathBase = "Group_red"; break;
                }
                NotifyPropertyChanged("IconPath");
            }
        }

        public override void UpdateGroupState()
        {
            // Each item updates first, so the checks below read current values. A nested Zone
            // recurses the same way, so the whole subtree is refreshed.
            foreach (HierarchicalItem hi in Items)
            {
                hi.UpdateGroupState();
            }

            bool exists_error = false;
            bool exists_transmitting = false;
            foreach (HierarchicalItem hi in Items)
            {
                if (hi.GroupState == GroupStateEnum.Error)
                {
                    exists_error = true;
                }
                if (hi.GroupState == GroupStateEnum.Transmitting)
                {
                    exists_transmitting = true;
                }
            }
            // Error outranks Transmitting. For example, one red child and one green child give
            // Error, and a zone with no items gives Logged.
            if (exists_error)
            {
                GroupState = GroupStateEnum.Error;
            }
            else if (exists_transmitting)
            {
                GroupState = GroupStateEnum.Transmitting;
            }
            else
            {
                GroupState = GroupStateEnum.Logged;
            }
        }

    }
}
