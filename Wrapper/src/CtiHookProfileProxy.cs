/*
 * Proxy for the profile hook, created with object type Profile and id -1, that forwards each
 * profile update with its user id and presence text to OnProfileInfo.
 */
namespace Wrapper
{
    public class CtiHookProfileProxy : CtiHookProxy<CtiHookProfile>
    {
        public event CtiProfileInfoHandler OnProfileInfo;
        public CtiHookProfileProxy()
            :base(CtiObjectType.Profile, -1, null)
        {
        }
        public CtiHookProfileProxy(CtiHelper helper)
            : base(CtiObjectType.Profile, -1, helper)
        {
        }
        protected override void Attach(CtiHookProfile hook)
        {
            hook.OnProfileInfo += DispatchProfileInfo;
        }
        protected override void Detach(CtiHookProfile hook)
        {
            hook.OnProfileInfo -= DispatchProfileInfo;
        }
        /// <summary>
        /// Raised only if a handler is attached; otherwise the update is dropped.
        /// </summary>
        private void DispatchProfileInfo(int userId, string presenceText, CtiProfileInfo profile)
        {
            if (OnProfileInfo != null)
                OnProfileInfo(userId, presenceText, profile);
        }
    }
}
