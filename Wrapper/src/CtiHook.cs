/*
 * Keeps one registered hook per CTI object in a static, lock-guarded dictionary and tells the
 * server to create or destroy the hook when it is subscribed or unsubscribed. Construction
 * registers the instance at once; unsubscribing sends the destroy request and removes the entry.
 */
using System.Collections.Generic;
using System.Text;

namespace Wrapper
{
    public class CtiHook : CtiTran
    {
        private static Dictionary<CtiObject, CtiHook> m_Hooks;
        static CtiHook()
        {
            m_Hooks = new Dictionary<CtiObject, CtiHook>();
        }
        /// <summary>
        /// A fresh key is built per call, so a hit depends on CtiObject comparing by type and id;
        /// returns null when no hook is registered.
        /// </summary>
        public static CtiHook Lookup(CtiObjectType objType, int objId)
        {
            CtiObject obj = new CtiObject(objType, objId);
            CtiHook inst;
            lock (m_Hooks)
            {
                if (m_Hooks.TryGetValue(obj, out inst))
                    return inst;
            }
            return null;
        }
        public CtiObject Obj { get; private set; }
        public CtiHook(CtiObjectType objType, int objId)
        {
            Obj = new CtiObject(objType, objId);
            OnSubscribe += OnSubscribeObject;
            OnUnsubscribe += OnUnsubscribeObject;
            Cache();
        }

        /// <summary>
        /// Runs on the finalizer thread and changes the shared static dictionary under its lock.
        /// </summary>
        ~CtiHook()
        {
            Decache();
        }
        /// <summary>
        /// Overwrites any earlier hook for the same object, so the newest instance wins.
        /// </summary>
        private void Cache()
        {           
            lock (m_Hooks)
            {
                m_Hooks[Obj] = this;
            }
        }
        /// <summary>
        /// Removes the entry only if it still points at this instance, so a replaced older hook
        /// cannot evict its successor.
        /// </summary>
        private void Decache()
        {            
            lock (m_Hooks)
            {
                CtiHook inst;
                if (m_Hooks.TryGetValue(Obj, out inst) && inst == this)
                    m_Hooks.Remove(Obj);
            }
        }

        private void OnSubscribeObject()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"<msg Id=""CTI_CREATE_HOOK_REQ"">");
            Obj.Append(sb);
            sb.Append(@"</msg>");
            CtiWrapper.Send(sb.ToString(), Id);
        }

        private void OnUnsubscribeObject()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"<msg Id=""CTI_DESTROY_HOOK_REQ"">");
            Obj.Append(sb);
            sb.Append(@"</msg>");
            CtiWrapper.Send(sb.ToString(), Id);
            Decache();
        }
    }
}
