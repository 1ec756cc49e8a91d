/*
 * Proxy for the service hook, built with type Service and id -1, that forwards DTMF strings with
 * their service info to OnDtmf.
 */
namespace Wrapper
{
    public class CtiHookServiceProxy : CtiHookProxy<CtiHookService>
    {
        public event CtiDtmfInfoHandler OnDtmf;
        public CtiHookServiceProxy()
            : base(CtiObjectType.Service, -1, null)
        {
        }
        public CtiHookServiceProxy(CtiHelper helper)
            : base(CtiObjectType.Service, -1, helper)
        {
        }
        protected override void Attach(CtiHookService hook)
        {
            hook.OnDtmf += DispatchDtmf;
        }
        /// <summary>
        /// Must remove exactly the handler Attach added, so a detached hook stops raising OnDtmf
        /// here.
        /// </summary>
        protected override void Detach(CtiHookService hook)
        {
            hook.OnDtmf -= DispatchDtmf;
        }
        private void DispatchDtmf(CtiServiceInfo svcInfo, string dtmf)
        {
            if (OnDtmf != null)
                OnDtmf(svcInfo, dtmf);
        }
    }
}
