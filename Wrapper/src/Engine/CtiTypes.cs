/*
 * Declares the CTI object kinds and result codes, the handler delegate types that CTI events are
 * raised through, and ICtiTran, the subscribe/unsubscribe contract that CtiTran implements with a
 * counter.
 */
using System;
using System.Collections.Generic;

namespace Wrapper
{
    public enum CtiObjectType
    {
        All,
        Global,
        Station,
        CallId,
        Port,
        Msg,
        Profile,
        Service,
        User,
        Park,
        Terminal,
    }

    /// <summary>
    /// Values run from Ok = 0 in declaration order; adding a member anywhere but the end renumbers
    /// those after it.
    /// </summary>
    public enum CtiResult
    {
        Ok,
        Proceeding,
        Unknown,
        InvalidCallId,
        MandatoryIeMissing,
        InvalidObject,
        Rejected,
        InvalidState,
        InvalidUser,
        DbError,
        DestinationInvalid,
        DestinationUnknown,
        GroupNotFound,
        BundleNotFound,
        LoginAlreadyExists,
        TerminalAlreadyExists,
        NameLengthInvalid,
        NumberLengthInvalid,
        NoProxyDefined,
        UserCancel,
        UserNotFound,
    }

    public delegate void CtiMsgHandler(CtiMessage msg);
    public delegate void CtiCallInfoHandler(CtiObject obj, CtiCallInfo callInfo);
    public delegate void CtiNewMsgHandler(int userId);
    public delegate void CtiGlobalInfoHandler(List<CtiGlobalState> state);
    public delegate void CtiMissedCallHandler(int stationId);
    public delegate void CtiParkSlotInfoHandler(int slotNr, int callId);
    public delegate void CtiProfileInfoHandler(int userId, string presenceText, CtiProfileInfo profile);
    public delegate void CtiDtmfInfoHandler(CtiServiceInfo svcInfo, string dtmf);

    /// <summary>An open CTI transaction (request or hook) that a CtiHelper can end.</summary>
    public interface ICtiTran
    {
        /// <summary>
        /// In CtiTran the calls nest: only the first Subscribe registers the transaction and runs
        /// OnSubscribe, and only the Unsubscribe that brings the count back to 0 undoes it; further
        /// Unsubscribe calls at 0 do nothing.
        /// </summary>
        void Subscribe();
        void Unsubscribe();
    }
}
