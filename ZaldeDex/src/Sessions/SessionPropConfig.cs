using System;
using System.Collections.Generic;
using System.Data;

namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Saved layout of one Windows Forms session panel: its id and name, whether its pots are
    /// shown, the order of its pots (session-source ids, master pot excluded) and which of them
    /// are extended: bit j + 1 belongs to potOrder[j].
    /// </summary>
    [Serializable]
    public class SessionPropConfig
    {
        public decimal id = -1;
        public string name = "";
        public bool expanded = true;
        public List<decimal> potOrder = new List<decimal>();
        public long expandedPotsFlag = 0;

        public SessionPropConfig()
        {
        }

        public SessionPropConfig(decimal id, string name, DataRow dr)
        {
            this.id = id;
            this.name = name;
        }

        public void ExpandPot(int flagIndex, bool expand)
        {
            if (expand)
                expandedPotsFlag |= ((long)1) << flagIndex;
            else
                expandedPotsFlag &= ~(((long)1) << flagIndex);
        }

        public bool IsFlagSet(int flagIndex)
        {
            return (expandedPotsFlag & (((long)1) << flagIndex)) != 0;
        }
    }
}
