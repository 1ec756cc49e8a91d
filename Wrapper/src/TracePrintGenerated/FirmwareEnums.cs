using System;

// Enums of the firmware definitions (written by hand: the generator and its input are not in the
// tree). Only the members the code names are here. Where the files spell one enum's members
// differently, this one enum carries all the spellings, equal values meaning the same thing.
namespace TracePrintGenerated
{
    /// <summary>
    /// Kind of driver resource.
    /// </summary>
    public enum CDRI_E_TYPE
    {
        CDRI_E_TYPE_FLASH = 0,
        FILE = 1,
    }

    /// <summary>
    /// Access of a driver resource: receive (read) and transmit (write) bits.
    /// </summary>
    [Flags]
    public enum CDRI_E_MODE
    {
        AUTO = 0,
        READ = 1,
        WCDRI_MODE_RX = READ,
        WRITE = 2,
        WCDRI_MODE_TX = WRITE,
        CDRI_E_MODE_FULL_ACCESS = READ | WRITE,
    }

    /// <summary>
    /// Events the driver reports for a resource. The stream events come first, then the events of
    /// the storage and file resources (a file resource reports its open/close with the same values
    /// as a storage resource).
    /// </summary>
    public enum WRAP_CDRI_E_EVENT
    {
        WCDRI_EVENT_ALLOC_ERROR = 0,
        WCDRI_EVENT_RUN_ERROR = 1,
        WCDRI_EVENT_UNREADY = 2,
        WCDRI_EVENT_READY = 3,
        WCDRI_EVENT_DEACTIVE = 4,
        WCDRI_EVENT_ACTIVE = 5,
        WCDRI_EVENT_RX = 6,
        WCDRI_EVENT_RX_EMPTY = 7,
        WCDRI_EVENT_TX = 8,
        WCDRI_EVENT_TX_EMPTY = 9,
        WCDRI_E_EVENT_OPEN = 10,
        FILE_OPEN = WCDRI_E_EVENT_OPEN,
        WCDRI_E_EVENT_CLOSE = 11,
        FILE_CLOSE = WCDRI_E_EVENT_CLOSE,
        WCDRI_E_EVENT_OPERATION_COMPLETE = 12,
        WCDRI_E_EVENT_NOTIFY = 13,
    }

    public enum FS_E_STORAGE_ITEM_TYPE
    {
        FS_E_STORAGE_ITEM_FILE = 0,
        FS_E_STORAGE_ITEM_DIR = 1,
        FS_E_STORAGE_ITEM_SYSTEM_DIR = 2,
    }

    [Flags]
    public enum FS_B_STORAGE_ITEM_ATTRIBUTES
    {
        FS_B_STORAGE_ITEM_ATTRIB_READ_ONLY = 1,
        FS_B_STORAGE_ITEM_ATTRIB_HIDDEN = 2,
        FS_B_STORAGE_ITEM_ATTRIB_TEMP = 4,
    }

    public enum FS_E_STORAGE_OP
    {
        FS_E_STORAGE_OP_LIST = 0,
        FS_E_STORAGE_OP_GET_INFO = 1,
        FS_E_STORAGE_OP_CREATE_DIR = 2,
        FS_E_STORAGE_OP_DELETE_DIR = 3,
        FS_E_STORAGE_OP_RECURSIVE_DELETE_DIR = 4,
        FS_E_STORAGE_OP_DELETE_FILE = 5,
        FS_E_STORAGE_OP_RENAME = 6,
        FS_E_STORAGE_OP_GET_USAGE = 7,
        FS_E_STORAGE_OP_UNZIP = 8,
    }

    public enum FS_E_FILE_DISPOSITION
    {
        OPEN = 0,
        CREATE = 1,
        CREATE_NEW = 2,
        TRUNC = 3,
    }

    /// <summary>
    /// Logical storage services. The values index the service icons (one per service, VA == 3 as a
    /// comment in AdminAPI notes).
    /// </summary>
    public enum FS_E_LOG_STORAGE_SERVICE
    {
        TEMP = 0,
        FIRMWARE = 1,
        CRYPTOLOG = 2,
        VA = 3,
        PROGRESSES = 4,
        VOICEMAIL = 5,
        RECORDS = 6,
        LOADERVFS = 7,
        LICENSEVFS = 8,
        LOGVFS = 9,
        FS_C_SVC_LL_CLM = 10,
        TFTP = 11,
        VOICEREC = 12,
    }

    public enum ELLELIX_SRV_E_GROUP_TYPE
    {
        ELLELIX_SRV_E_GROUP_TYPE_0 = 0,
        ELLELIX_SRV_E_GROUP_TYPE_SPEAKER = 1,
        ELLELIX_SRV_E_GROUP_TYPE_VIRTUAL = 2,
        ELLELIX_SRV_E_GROUP_TYPE_MEGAGROUP = 3,
    }

    public enum ELLELIX_E_DEV_HW_REVISION
    {
        HR_UNKNOWN = 0,
        ELLELIX_V1_DEV_HW_REVISION_MIKE_KOULIBIAKA = 1,
        ELLELIX_V1_DEV_HW_REVISION_MIKE_PIGEON = 2,
        ELLELIX_V1_DEV_HW_REVISION_MIKE_POHJANHAMI = 3,
        ELLELIX_V1_DEV_HW_REVISION_PIN_SPEAKER = 4,
        ELLELIX_V1_DEV_HW_REVISION_NOTEBOOK_SPEAKER = 5,
        ELLELIX_V1_DEV_HW_REVISION_BOOK_SPEAKER = 6,
        ELLELIX_V1_DEV_HW_REVISION_BALL_SPEAKER = 7,
        ELLELIX_V1_DEV_HW_REVISION_BALL_PLATE_SPEAKER = 8,
        ELLELIX_V1_DEV_HW_REVISION_LAMP_SPEAKER = 9,
        ELLELIX_V1_DEV_HW_REVISION_READING_LAMP_SPEAKER = 10,
        HR_AXIS_C8033 = 11,
        // 12 is the virtual scanner revision (AssignMode), named nowhere.
        HR_AXIS_C8210 = 13,
        ELLELIX_E_DEV_HW_REV_Q = 14,
        ELLELIX_E_DEV_HW_REV_R = 15,
    }

    public enum ELLELIX_E_DEV_TYPE
    {
        ELLELIX_E_DT_C80033 = 0,
    }

    public enum ELLELIX_SES_E_SESSION_DEST_TYPE
    {
        ELLELIX_SES_E_SESSION_DEST_TYPE_COMMON_RTP = 0,
        ELLELIX_SES_E_SESSION_DEST_TYPE_SPEAKER = 1,
        ELLELIX_SES_E_SESSION_DEST_TYPE_GROUP = 2,
    }

    /// <summary>
    /// Key actions. The button control names the actions by number (_0, _8, _9), the button source
    /// by meaning (NONE, PLAYLIST, SET_VOLUME): both spellings carry the same values.
    /// </summary>
    public enum ELLELIX_SRV_E_KEY_ACTION
    {
        ELLELIX_SRV_E_KEY_ACTION_NONE = 0,
        ELLELIX_SRV_E_KEY_ACTION_0 = ELLELIX_SRV_E_KEY_ACTION_NONE,
        UNASSIGNED = 1,
        CHANNEL_PREV = 2,
        CHANNEL_NEXT = 3,
        VOLUME_DOWN = 4,
        VOLUME_UP = 5,
        ELLELIX_SRV_E_KEY_ACTION_PLAYLIST = 8,
        ELLELIX_SRV_E_KEY_ACTION_8 = ELLELIX_SRV_E_KEY_ACTION_PLAYLIST,
        ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME = 9,
        ELLELIX_SRV_E_KEY_ACTION_9 = ELLELIX_SRV_E_KEY_ACTION_SET_VOLUME,
    }

    public enum ELLELIX_SRV_E_SCANNER_AXIS_STATE
    {
        ELLELIX_SRV_E_SCANNER_AXIS_STATE_UNKNOWN = 0,
    }
}
