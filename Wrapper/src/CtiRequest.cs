/*
 * Base for one-shot requests: Send subscribes, then sends the ToString() XML under the transaction
 * Id, and the first answer unsubscribes it again.
 */
using System;
using System.Collections.Generic;

namespace Wrapper
{
    public class CtiRequest : CtiTran
    {
        /* Container for request, NULL by default */
        public CtiHelper Helper { get; set; }
        public CtiRequest(bool handleAnswer)
            : base(handleAnswer)
        {
            Helper = null; /* By default request is not contained */            
            OnSubscribe += OnSubscribeReq;
            OnUnsubscribe += OnUnsubscribeReq;
        }
        /// <summary>
        /// Subscribing first attaches OnAnswer and registers with Helper before any answer can
        /// arrive.
        /// </summary>
        public void Send()
        {
            Subscribe();
            CtiWrapper.Send(ToString(), Id);
        }

        /// <summary>
        /// Registration in Helper.Trans lets CtiHelper unsubscribe the request on Dispose.
        /// </summary>
        private void OnSubscribeReq()
        {
            OnMessage += OnAnswer;
            if (Helper != null)
                Helper.Trans.Add(this);
        }
        private void OnUnsubscribeReq()
        {
            if (Helper != null)
                Helper.Trans.Remove(this);
            OnMessage -= OnAnswer;
        }

        private void OnAnswer(CtiMessage msg)
        {
            Unsubscribe();
        }
        /// <summary>
        /// Derived requests must override this to produce the XML that Send transmits.
        /// </summary>
        public override string ToString()
        {
            throw new NotImplementedException("This is an abstract class, you must override the ToString method.");
        }
    }
}
