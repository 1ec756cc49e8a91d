using System;

// Id enums and C enums of the trace definitions (written by hand: the generator and the firmware
// headers are not in the tree). Only what the code names or needs to decode a record is here:
// the call-processing, routing and call-control messages and information elements that the
// routing analyzer reads.
namespace TracePrintGenerated
{
    /// <summary>
    /// Trace ids: the kind of a trace record.
    /// </summary>
    public enum KerDefinesTraceIds
    {
        CP_MESS = 0,
        CCR_MESS = 1,
        CC_MESS = 2,
        CPM_MESS = 3,
    }

    /// <summary>
    /// Message groups; a message header names its group, which selects the enum of its message id.
    /// </summary>
    public enum KerDefinesMessGroups
    {
        CP = 0,
        CCR = 1,
        CC = 2,
        CPM = 3,
    }

    /// <summary>
    /// Information elements that follow a message header in a record.
    /// </summary>
    public enum KerDefinesIEs
    {
        CP_IE_CR = 0,
        CP_IE_TID = 1,
        CP_IE_RELATED_CR = 2,
        CP_IE_JOIN_TRANS_ID = 3,
        IE_PS_VIRT_ADDR = 4,
        CP_IE_CALLED_ADDRESS = 5,
        CP_IE_CALLING_ADDRESS = 6,
        CP_IE_ORIGIN_ADDRESS = 7,
        CP_IE_FORWARDING_INFO = 8,
        CCR_IE_ADR = 9,
        CC_IE_ADR = 10,
        CC_IE_DEST_INFO = 11,
        CC_IE_STATION_ID = 12,
        CC_IE_USER_ID = 13,
        CC_IE_DESTINATION_ID = 14,
        CC_IE_DESTINATION_ID_EX = 15,
        CC_IE_DESTINATION_ID_AC = 16,
        CC_IE_DESTINATION_TIMER = 17,
        CC_IE_DESTINATION_ADDRESS_PAR = 18,
        CC_IE_STATION_DEST = 19,
        CC_IE_DB_KEY_ID = 20,
        CC_IE_PROP_FORWARD = 21,
    }

    /// <summary>
    /// Address kinds a record value can be collected under (at most 10, one AddressCollection
    /// each); the indexes without a name are the "gaps".
    /// </summary>
    public enum KerDefinesTraceAddresses
    {
        NO_TRACE_ADDRESS = -1,
        CR = 0,
    }

    /// <summary>
    /// Ids of the generated types. An enum type has a C# enum of the same name below.
    /// </summary>
    public enum KerDefinesGeneratedTypes
    {
        Int32_type = 0,
        UInt8_type,
        UInt16_type,
        UInt32_type,
        Char_type,
        Hex32_type,
        KerDefinesMessGroups,
        CP_E_MESS,
        CCR_E_MESS,
        CC_E_MESS,
        CPM_E_MESS,
        CC_E_DEST_TYPE,
        CC_E_FORWARD_TYPE,
        MESS_ID,
        MESS_HDR,
        T_DIGITS,
        CP_ADDRESS,
        CC_DEST,
        CC_DEST_LIST,
        CC_DEST_EX,
        CC_DEST_EX_LIST,
        CC_DEST_AC,
        CC_DEST_AC_LIST,
        CC_STATION_DEST,
        CC_STATION_DEST_LIST,
        CC_DEST_PAR,
        CC_DEST_PAR_LIST,
        CCR_ADR,
        CC_ADR,
        CC_DEST_INFO,
        CP_FORWARDING_INFO,
        CC_PROP_FORWARD,
        CC_ID,
        /// <summary>Count of the types; as a bitfield member's enum it means "no enum".</summary>
        _NUM_EnumAtmTestStructureStates,
    }

    public enum CP_E_MESS
    {
        CP_SETUP_IND = 0,
        CP_SETUP_REQ = 1,
        CP_RELEASE_CONF = 2,
        CP_RELEASE_RESP = 3,
    }

    public enum CCR_E_MESS
    {
        CCR_PORT_IN_CALL_ACCEPT_CONF = 0,
        CCR_ROUTE_REQ = 1,
        CCR_ROUTE_CONF = 2,
        CCR_ROUTE_NOT_ENOUGHT_CONF = 3,
    }

    public enum CC_E_MESS
    {
        CC_DESTINATION_IND = 0,
        CC_INFO_IND = 1,
    }

    public enum CPM_E_MESS
    {
        CPM_TRANSACTION_JOIN_REQ = 0,
    }

    /// <summary>
    /// Kinds of routing destinations.
    /// </summary>
    public enum CC_E_DEST_TYPE
    {
        ORIGIN = 0,
        PORT = 1,
        STATION = 2,
        USER = 3,
        ROUTER = 4,
        BUNDLE = 5,
        RING_TAB = 6,
        RING_GROUP = 7,
        SET = 8,
        DISA = 9,
        MODEM = 10,
        BIO = 11,
        AUX = 12,
        OBJCALLBACK = 13,
        AUTOCLIP = 14,
        COMPLEX_ROUTER = 15,
        HTTPSMS_CALLBACK = 16,
        SERVICE = 17,
        ADDRESS = 18,
    }

    /// <summary>
    /// Kinds of call forwarding.
    /// </summary>
    public enum CC_E_FORWARD_TYPE
    {
        CFU = 0,
        CFB = 1,
        CFNR = 2,
    }
}
