using System;

namespace ZaldeDex.Sessions.EventArg
{
    /// <summary>
    /// A pot asks to be selected or deselected; MultiSelection (Ctrl) keeps the other pots'
    /// selection.
    /// </summary>
    public class ChangeSelectionEventArgs : EventArgs
    {
        public ChangeSelectionEventArgs(SessionPotWPF pot, bool select, bool multiSelection)
        {
            Pot = pot;
            Select = select;
            MultiSelection = multiSelection;
        }

        public SessionPotWPF Pot { get; private set; }
        public bool Select { get; private set; }
        public bool MultiSelection { get; private set; }
    }
}
