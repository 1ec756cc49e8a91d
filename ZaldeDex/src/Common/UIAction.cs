/*
 * Typed UI action: wraps a delegate that acts on a target of class T. It carries a name, an
 * optional description, and a flag telling callers whether a run ends further handling.
 */
using System;

namespace ZaldeDex.Common
{
    public class UIActionDelegateArgs
    {
    }

    public class UIAction<T> : IUIAction where T : class
    {
        private UIActionDelegate<T> m_method;
        #region IUIAction Members
        public System.Type TargetInstanceType
        {
            get { return typeof(T); }
        }

        public bool TerminatesMessageChain { get; set; }

        public string Name { get; protected set; }

        public string Description { get; protected set; }

        public UIAction(UIActionDelegate<T> methodToCall, string name)
        {
            // Only this constructor rejects a null delegate.
            if (methodToCall == null) throw new NullReferenceException("UIAction MUST have methodToCall != null");
            m_method = methodToCall;

            Name = name;
            Description = null;
            TerminatesMessageChain = false;
        }

        public UIAction(UIActionDelegate<T> methodToCall, string name, string description, bool terminatesTheChain)
        {
            m_method = methodToCall;

            Name = name;
            Description = description;
            TerminatesMessageChain = terminatesTheChain;
        }

        public bool Do(object target, UIActionDelegateArgs arg)
        {
            // The target must be T or derived from T. A null target throws NullReferenceException;
            // any other type throws a plain Exception.
            T theTarget = target as T;
            if (theTarget == null)
            {
                if (target == null) throw new NullReferenceException("Target should be null!");
                else throw new Exception("Wrong type of target");
            }
            m_method(theTarget, arg);
            // Returns the configured flag, not a result from the delegate.
            return TerminatesMessageChain;
        }

        #endregion
    }
}
