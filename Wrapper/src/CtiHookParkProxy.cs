/*
 * Proxy for the park hook, created with object type Park and id -1, that forwards slot info (slot
 * number and call id) to its own OnSlotInfo event.
 */
namespace Wrapper
{
    public class CtiHookParkProxy : CtiHookProxy<CtiHookPark>
    {
        public event CtiParkSlotInfoHandler OnSlotInfo;
        public CtiHookParkProxy()
            : base(CtiObjectType.Park, -1, null)
        {
        }
        public CtiHookParkProxy(CtiHelper helper)
            : base(CtiObjectType.Park, -1, helper)
        {
        }
        protected override void Attach(CtiHookPark hook)
        {
            hook.OnSlotInfo += DispatchSlotInfo;
        }
        protected override void Detach(CtiHookPark hook)
        {
            hook.OnSlotInfo -= DispatchSlotInfo;
        }
        /// <summary>
        /// Raised only when someone listens; otherwise the slot info is dropped.
        /// </summary>
        private void DispatchSlotInfo(int slotNr, int callId)
        {
            if (OnSlotInfo != null)
                OnSlotInfo(slotNr, callId);
        }
    }
}
