/*
 * Generic base that wraps one CtiHook of type T and gives it a single subscribe and unsubscribe
 * cycle. The constructor reuses the hook CtiHook.Lookup returns for the object, or builds T
 * through its (CtiObjectType, int) constructor by reflection. Subscribe calls the subclass Attach,
 * subscribes the hook and, when a helper was given, adds the proxy to the helper's Trans
 * collection. Unsubscribe undoes these steps in reverse order. Two flags allow Subscribe once,
 * then Unsubscribe once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    CTI hook proxy template class.
    /// </summary>
    public class CtiHookProxy<T> : ICtiTran
    {
        private CtiHook m_Hook;
        private CtiHelper m_Helper;
        /// <summary>
        /// True between a successful Subscribe and the matching Unsubscribe.
        /// </summary>
        private bool    m_Subscribed;
        /// <summary>
        /// Set once Unsubscribe has run after a subscription; it blocks any further Subscribe.
        /// </summary>
        private bool    m_Unsubscribed;

        //----------------------------------------------------------------
        public CtiHookProxy( CtiObjectType objType, int objId, CtiHelper helper )
        {
            m_Hook = CtiHook.Lookup( objType, objId );
            m_Helper = helper;
            m_Subscribed = false;
            m_Unsubscribed = false;
            // An existing hook for the same type and id is shared rather than duplicated.
            if( m_Hook != null ) return;
            // The lookup needs a public constructor with exactly (CtiObjectType, int); the hooks'
            // parameterless constructors do not qualify.
            ConstructorInfo cstr = typeof( T ).GetConstructor( new Type[2] {
                typeof(CtiObjectType), typeof(int) } );
            if( cstr == null )
            {
                throw new ArgumentException(
                    "The hook class must implement the default hook constructor." );
            }
            m_Hook = cstr.Invoke( new object[2] {objType, objId} ) as CtiHook;
        }

        //----------------------------------------------------------------
        /// <summary>
        ///    Subscribes the proxy. The proxy must be unsubscribed before
        ///    dieing.
        /// </summary>
        public void Subscribe()
        {
            if( m_Subscribed )
            {
                throw new InvalidOperationException(
                    "Multiple subscriptions ar not allowed." );
            }
            if( m_Unsubscribed )
            {
                throw new InvalidOperationException(
                    "Reusing of an unsubscribed hook is not allowed." );
            }
            // C# does not allow a direct cast from CtiHook to an unconstrained T, so the cast goes
            // through object.
            Attach( (T)(object)m_Hook );
            m_Hook.Subscribe();
            // Registration with the helper happens only after the hook subscribed, and only when a
            // helper was given.
            if( m_Helper != null ) m_Helper.Trans.Add( this );
            m_Subscribed = true;
        }

        //----------------------------------------------------------------
        /// <summary>
        ///    Unsubscribes the proxy.
        /// </summary>
        public void Unsubscribe()
        {
            // Calling Unsubscribe without a prior Subscribe returns early and leaves
            // m_Unsubscribed false, so a later Subscribe is still allowed.
            if( !m_Subscribed ) return;
            // The steps run in the reverse order of Subscribe: helper registration, then the hook
            // subscription, then the subclass handlers.
            if( m_Helper != null ) m_Helper.Trans.Remove( this );
            m_Hook.Unsubscribe();
            Detach( (T)(object)m_Hook );
            m_Subscribed = false;    
            m_Unsubscribed = true;    
        }

        //----------------------------------------------------------------
        protected virtual void Attach( T hook )
        {

        }

        //----------------------------------------------------------------
        protected virtual void Detach( T hook )
        {

        }
    }
}
