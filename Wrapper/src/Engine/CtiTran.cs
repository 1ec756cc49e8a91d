using System;

namespace Wrapper
{
    /// <summary>
    /// A CTI transaction: while subscribed it is registered in CtiWrapper.Trans under its Id, so
    /// that replies carrying that Id reach OnMessage. Subscriptions are counted; OnSubscribe runs
    /// on the first and OnUnsubscribe on the last. A transaction that handles no answer has Id 0,
    /// which CtiWrapper never dispatches.
    /// </summary>
    public class CtiTran : ICtiTran
    {
        private static UInt32 s_LastId;
        private int m_Subscriptions;

        public UInt32 Id { get; private set; }

        public event CtiMsgHandler OnMessage;
        public event WrapperVoidDel OnSubscribe;
        public event WrapperVoidDel OnUnsubscribe;

        public CtiTran()
            : this(true)
        {
        }

        public CtiTran(bool handleAnswer)
        {
            Id = handleAnswer ? ++s_LastId : 0;
        }

        public void Subscribe()
        {
            if (m_Subscriptions++ > 0)
                return;
            if (Id != 0 && CtiWrapper.Trans != null)
                CtiWrapper.Trans[Id] = this;
            if (OnSubscribe != null)
                OnSubscribe();
        }

        public void Unsubscribe()
        {
            if (m_Subscriptions == 0 || --m_Subscriptions > 0)
                return;
            if (OnUnsubscribe != null)
                OnUnsubscribe();
            if (Id != 0 && CtiWrapper.Trans != null)
                CtiWrapper.Trans.Remove(Id);
        }

        public void MessageRcvd(CtiMessage msg)
        {
            if (OnMessage != null)
                OnMessage(msg);
        }
    }
}
