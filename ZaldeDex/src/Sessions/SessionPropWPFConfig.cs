/*
 * Serializable layout state for one session panel: its id, name, display order, minimized flag,
 * the source ids of its pots in order, and a long bitmask recording which pot positions are
 * expanded. Both constructors start with an empty pot order, order -1, not minimized and no
 * expanded bits. The DataRow argument is not read.
 */
using System;
using System.Collections.Generic;
using ZaldeDex;

using System.Data;
using ZaldeDex.Sessions.Pots;
using ZaldeDex.Constants;

using Wrapper;
using System.Windows.Controls;
using System.Windows;


namespace ZaldeDex.Sessions
{
    [Serializable]
    public class SessionPropWPFConfig
    {
        public decimal id = -1; // mandatory
        public string name; // mandatory

        // default values - used when an action is taken with sessionProp
        public long expandedPotsFlag = 0;           
        public int order = -1;
        public bool minimized = false;
        public List<decimal> potOrder;
        public SessionPropWPFConfig()
        {
            Init(-1, "", new List<decimal>(), -1, true, 0);
        }
        public SessionPropWPFConfig(decimal id, string name, DataRow dr)
        {
            Init(id, name, new List<decimal>(), -1, true, 0);
        }

        private void Init(decimal id, string name, List<decimal> potOrder, int order, bool expanded, long expandedPotsFlag)
        {
            this.id = id;
            this.name = name;
            this.potOrder = potOrder;
            this.order = order;
            // Init takes "expanded" and stores its inverse, so passing true yields minimized
            // false.
            this.minimized = !expanded;
            this.expandedPotsFlag = expandedPotsFlag;
        }
        public void SetFlag(int flagIndex)
        {
            // Bit i stands for pot position i: SetFlag(0) followed by SetFlag(2) gives 5 (binary
            // 101).
            expandedPotsFlag = expandedPotsFlag | (((long)1) << flagIndex);
        }
        public void UnSetFlag(int flagIndex)
        {
            expandedPotsFlag = expandedPotsFlag & ~(((long)1) << flagIndex);
        }
        public void ExpandPot(int potIndex, bool expand)
        {
            // Does what SetFlag or UnSetFlag does, chosen by expand.
            if (expand)
                expandedPotsFlag = expandedPotsFlag | (((long)1) << potIndex);
            else
                expandedPotsFlag = expandedPotsFlag & ~(((long)1) << potIndex);
        }
        public bool IsFlagSet(int flagIndex)
        {
            // With a flag of 5, IsFlagSet(2) is true and IsFlagSet(1) is false.
            return (expandedPotsFlag & (((long)1) << flagIndex)) > 0;
        }
    }
}
