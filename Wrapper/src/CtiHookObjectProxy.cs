/*
 * Proxy for a hook on a single CTI object, chosen by type and id, that re-raises the hook's
 * call-info and missed-call events as its own; the constructor without a helper passes null to the
 * base.
 */
namespace Wrapper
{
    public class CtiHookObjectProxy : CtiHookProxy<CtiHookObject>
    {
        public event CtiCallInfoHandler OnCallInfo;
        public event CtiMissedCallHandler OnMissedCall;
        public CtiHookObjectProxy(CtiObjectType objType, int objId)
            :base(objType, objId, null)
        {
        }
        public CtiHookObjectProxy(CtiObjectType objType, int objId, CtiHelper helper)
            : base(objType, objId, helper)
        {
        }
        /// <summary>
        /// Attach and Detach must add and remove the same two handlers, or a detached hook keeps
        /// calling this proxy.
        /// </summary>
        protected override void Attach(CtiHookObject hook)
        {
            hook.OnCallInfo += DispatchCallInfo;
            hook.OnMissedCall += DispatchMissedCall;
        }
        protected override void Detach(CtiHookObject hook)
        {
            hook.OnCallInfo -= DispatchCallInfo;
            hook.OnMissedCall -= DispatchMissedCall;
        }
        private void DispatchCallInfo(CtiObject obj, CtiCallInfo callInfo)
        {
            if (OnCallInfo != null)
                OnCallInfo(obj, callInfo);
        }
        private void DispatchMissedCall(int stationId)
        {
            if (OnMissedCall != null)
                OnMissedCall(stationId);
        }
    }
}
