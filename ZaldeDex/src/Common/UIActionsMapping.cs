/*
 * Table from integer code to action for one target type.
 */
using System.Collections.Generic;

namespace ZaldeDex.Common
{
    public class UIActionsMapping
    {
        internal Dictionary<int, IUIAction> m_mapping = new Dictionary<int, IUIAction>();
        public void AddAction(int code, IUIAction action)
        {
            // Replaces any action already stored under this code.
            m_mapping[code] = action;
        }

        public bool RemoveAction(int code)
        {
            return m_mapping.Remove(code);
        }

        public bool InvokeAction(int code, object target, UIActionDelegateArgs arg)
        {
            IUIAction toDo;
            // Returns false when the code is missing, otherwise the action's chain-ending flag.
            return m_mapping.TryGetValue(code, out toDo) && toDo.Do(target, arg);
        }
    }
}
