/*
 * Defines a fixed table of service entries and lets callers look them up by name or read the whole
 * table. Each entry is built from a name, a boolean flag, an optional settings type, an optional
 * comma-separated key list, a category key and an optional second key. The static constructor
 * copies every entry into a name-keyed dictionary, so Get resolves a name with one hash lookup.
 * GetServices returns the table itself, in declaration order. FillYesNo is a separate helper that
 * adds three constant entries to a combo box.
 */
using System.Collections.Generic;
using Wrapper;

namespace AdminAPI
{
  /// <summary>
  /// Static holder with no instances; all its state is built once, when the type is first used, and
  /// is only read after that.
  /// </summary>
  public static class Services
  {
    /// <summary>
    /// Order here is the order GetServices hands out. Every first argument must be unique, because
    /// the static constructor adds each one to a dictionary, and a repeated name would make the
    /// whole type fail to load. The fifth argument is one of SERVICE_COMMON, SERVICE_USERS,
    /// SERVICE_STATIONS or SERVICE_USERS_VM. The sixth is null except in a few entries that name a
    /// SERVICE_VIEW_ key. Entries with a null settings type and a null key list all pass false as
    /// the flag. VM_BOX_AUTHORIZE_ENTRY passes an empty key list rather than null, so code that
    /// reads the list must handle both cases.
    /// </summary>
    static ServiceDef[] Defs = new ServiceDef[]
    {
      new ServiceDef("GLOBAL_SETTINGS", false, typeof(SS.ServSettings.ServSettingsTones), "SS_SELECT_PIN,SS_BAD_PIN_REPEAT,SS_BAD_PIN,SS_NO_LICENCE", "SERVICE_COMMON", null),
      new ServiceDef("ASSUME_USER", true, typeof(SS.ServSettings.ServSettingsTones), "SS_SELECT_USER,SS_ERROR,PIN", "SERVICE_USERS", null),
      new ServiceDef("ASSUME_STATION", true, typeof(SS.ServSettings.ServSettingsTones), "SS_SELECT_STATION,SS_ERROR,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("ASSUME_GROUP", true, typeof(SS.ServSettings.ServSettingsTones), "SS_GROUP_SET,SS_ERROR,PIN", "SERVICE_COMMON", "SERVICE_VIEW_GROUP"),
      new ServiceDef("ASSUME_MY_GROUP", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ERROR,PIN", "SERVICE_COMMON", null),
      new ServiceDef("PARK", true, typeof(SS.ServSettings.ServSettingsPark), "SS_SELECT_PARK,SS_CALL_PARKED,SS_ERROR,SS_PARK_TONE,SS_PARK_MAX_TIME,PIN", "SERVICE_COMMON", null),
      new ServiceDef("UNPARK", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PARK_SET,SS_ERROR,SS_PARK_NOT_OCCUPIED,PIN", "SERVICE_COMMON", null),
      new ServiceDef("PARK_INTERNAL", false, null, null, "SERVICE_COMMON", null),
      new ServiceDef("STATION_LOGIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_STATION_SET,SS_STATION_LOGIN,SS_ERROR,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("STATION_LOGOUT", true, typeof(SS.ServSettings.ServSettingsTones), "SS_STATION_SET,SS_STATION_LOGOUT,SS_ERROR,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("STATION_LOGIN_GUEST", true, typeof(SS.ServSettings.ServSettingsTones), "SS_STATION_SET,SS_STATION_LOGIN,SS_ERROR,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("USER_CHANGE_PIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PIN_OLD,SS_PIN_NEW,SS_REPEAT_NEW,SS_ERROR,SS_PIN_CHANGED", "SERVICE_USERS", null),
      new ServiceDef("PRIVATE_CALL", true, typeof(SS.ServSettings.ServSettingsPrivCall), "SS_STATION_SET,SS_DIAL_TONE,SS_DESTINATION,PIN", "SERVICE_COMMON", null),
      new ServiceDef("PRIVATE_CALL_MY_STATION", true, typeof(SS.ServSettings.ServSettingsPrivCallMySt), "SS_DIAL_TONE,SS_DESTINATION,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("CALL_TO_ORDER", true, typeof(SS.ServSettings.ServSettingsPrivCall), "SS_ORDER_SET,SS_DIAL_TONE,SS_DESTINATION,PIN", "SERVICE_COMMON", null),
      new ServiceDef("ALARM", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ALARM_TIME,SS_ALARM_DATE,SS_BAD_TIME,SS_BAD_DATE,SS_ALARM_SET,SS_ALARM", "SERVICE_COMMON", null),
      new ServiceDef("ALARM_CANCEL", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ALARM_CANCEL", "SERVICE_COMMON", null),
      new ServiceDef("CTI_DTMF", true, typeof(SS.ServSettings.ServSettingsTones), "SS_CTI_DTMF_SET", "SERVICE_COMMON", null),
      new ServiceDef("ENABLE_USER_RING", true, typeof(SS.ServSettings.ServSettingsTones), "SS_RING_TONE,PIN", "SERVICE_USERS", null),
      new ServiceDef("DISABLE_USER_RING", true, typeof(SS.ServSettings.ServSettingsTones), "SS_RING_TONE,PIN", "SERVICE_USERS", null),
      new ServiceDef("RING_BACK_STATION", true, typeof(SS.ServSettings.ServSettingsTones), "SS_STATION_SET,SS_ERROR,SS_BACK_RING_ACTIVATE,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("RING_BACK_NUMBER", true, typeof(SS.ServSettings.ServSettingsTones), "SS_SELECT_NUMBER,SS_BACK_RING_ACTIVATE,PIN", "SERVICE_COMMON", null),
      new ServiceDef("CALL_BACK_INTERNAL", false, null, null, "SERVICE_COMMON", null),
      new ServiceDef("VM_POST", false, null, null, "SERVICE_USERS_VM", null),
      new ServiceDef("VM_BOX_ENTRY", true, typeof(SS.ServSettings.ServSettingsVmEntry), "PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_BOX_AUTHORIZE_ENTRY", true, typeof(SS.ServSettings.ServSettingsVmEntry), "", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_ALL_RESET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_ALL_CANCEL,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_UNCOND_SET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_SET,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_UNCOND_RESET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_CANCEL,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_BUSY_SET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_SET,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_BUSY_RESET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_CANCEL,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_NOANSWER_SET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_SET,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_FW_NOANSWER_RESET", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_CANCEL,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_GREETING_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_GREETING_PLAY", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_PLAY,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_GREETING_DELETE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_DELETE,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_PLAY_NEW_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_NEW_RECORDS,SS_VM_INVALID_RECORD,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_PLAY_NEXT_NEW_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_NEXT_RECORDS,SS_VM_INVALID_RECORD,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_GET_NEW_RECORD_INFO", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_NEW_RECORDS,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_ANSWER_NEW_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_UNKNOWN_NUMBER,SS_VM_NO_NEW_RECORDS,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_DELETE_NEW_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_DELETED,SS_VM_NO_NEW_RECORDS,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_PLAY_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_RECORDS,SS_VM_INVALID_RECORD,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_PLAY_NEXT_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_NEXT_RECORDS,SS_VM_INVALID_RECORD,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_PLAY_PREV_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_PREV_RECORDS,SS_VM_INVALID_RECORD,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_GET_RECORD_INFO", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_OBTAINED,SS_VM_NO_RECORDS,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_ANSWER_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_UNKNOWN_NUMBER,SS_VM_NO_RECORDS,SS_UNAUTH_ENTRY,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_DELETE_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_RECORD_DELETED,SS_VM_NO_RECORDS,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_DELETE_ALL_RECORDS", true, typeof(SS.ServSettings.ServSettingsTones), "SS_VM_CONF_DELETE_ALL_RECORDS,SS_VM_ALL_RECORDS_DELETED,SS_VM_NO_RECORDS,PIN", "SERVICE_USERS_VM", null),
      new ServiceDef("VM_CHANGE_USER_PIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PIN_OLD,SS_PIN_NEW,SS_REPEAT_NEW,SS_ERROR,SS_PIN_CHANGED", "SERVICE_USERS_VM", null),
      new ServiceDef("CF_CREATE_ON_DEMAND", true, typeof(SS.ServSettings.ServSettingsConfOnDemand), "SS_SELECT_NUMBER,SS_SELECT_NUM_HASH,SS_CONF_WELCOME,SS_CONF_ALONE,SS_CONF_ALERT,SS_CONF_MAX_ALERT,PIN", "SERVICE_COMMON", null),
      new ServiceDef("CF_SUBSCRIBER_CALL", false, null, null, "SERVICE_COMMON", null),
      new ServiceDef("BUNDLE_STATION_LOGIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_BUNDLE_NUMBER,SS_BUNDLE_POSITION,SS_BUNDLE_LOGIN,SS_ERROR,PIN", "SERVICE_STATIONS", "SERVICE_VIEW_BUNDLE"),
      new ServiceDef("BUNDLE_STATION_LOGOUT", true, typeof(SS.ServSettings.ServSettingsTones), "SS_BUNDLE_NUMBER,SS_BUNDLE_LOGOUT,SS_ERROR,PIN", "SERVICE_STATIONS", "SERVICE_VIEW_BUNDLE"),
      new ServiceDef("BUNDLE_USER_LOGIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_BUNDLE_NUMBER,SS_BUNDLE_POSITION,SS_BUNDLE_LOGIN,SS_ERROR,PIN", "SERVICE_USERS", "SERVICE_VIEW_BUNDLE"),
      new ServiceDef("BUNDLE_USER_LOGOUT", true, typeof(SS.ServSettings.ServSettingsTones), "SS_BUNDLE_NUMBER,SS_BUNDLE_LOGOUT,SS_ERROR,PIN", "SERVICE_USERS", "SERVICE_VIEW_BUNDLE"),
      new ServiceDef("CONNECT_TO_CALL", true, typeof(SS.ServSettings.ServSettingsTones), "SS_STATION_SET,SS_ERROR,SS_CONF_NOTICE,SS_CONF_ALONE,SS_CONF_ALERT,PIN", "SERVICE_COMMON", null),
      new ServiceDef("ACTIVATE_PROFILE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PROFILE_NUMBER,SS_PROFILE_BAD,SS_PROFILE_ACTIVE,PIN", "SERVICE_COMMON", null),
      new ServiceDef("DEACTIVATE_PROFILE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PROFILE_DEACTIVE,SS_PROFILE_BAD,PIN", "SERVICE_COMMON", null),
      new ServiceDef("FW_USR_NO_ANSWER", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_SELECT,SS_FW_SET,PIN", "SERVICE_USERS", null),
      new ServiceDef("FW_USR_BUSY", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_SELECT,SS_FW_SET,PIN", "SERVICE_USERS", null),
      new ServiceDef("FW_USR_UNCONDITIONAL", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_SELECT,SS_FW_SET,PIN", "SERVICE_USERS", null),
      new ServiceDef("FW_USR_CANCEL_NO_ANSWER", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_CANCEL,PIN", "SERVICE_USERS", null),
      new ServiceDef("FW_USR_CANCEL_BUSY", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_CANCEL,PIN", "SERVICE_USERS", null),
      new ServiceDef("FW_USR_CANCEL_UNCONDITIONAL", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_CANCEL,PIN", "SERVICE_USERS", null),
      new ServiceDef("FW_USR_CANCEL_ALL", true, typeof(SS.ServSettings.ServSettingsTones), "SS_FW_ALL_CANCEL,PIN", "SERVICE_USERS", null),
      new ServiceDef("SET_TIME", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ALARM_TIME,SS_TIME_SET,SS_BAD_TIME,PIN", "SERVICE_COMMON", null),
      new ServiceDef("SET_DATE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ALARM_DATE,SS_DATE_SET,SS_BAD_DATE,PIN", "SERVICE_COMMON", null),
      new ServiceDef("SET_PRESENCE", true, typeof(SS.ServSettings.ServSettingsTones), "PIN", "SERVICE_COMMON", null),
      new ServiceDef("PROGRESS_RECORD", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PROGRESS_NUMBER_SET,SS_PROGRESS_NUMBER_SET_ERROR,SS_PROGRESS_RECORD,SS_PROGRESS_RECORD_CONF,PIN", "SERVICE_COMMON", "SERVICE_VIEW_PROGRESS"),
      new ServiceDef("PROGRESS_PLAY", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PROGRESS_NUMBER_SET,SS_PROGRESS_NUMBER_SET_ERROR,SS_PROGRESS_PLAY,PIN", "SERVICE_COMMON", "SERVICE_VIEW_PROGRESS"),
      new ServiceDef("PROGRESS_DELETE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_PROGRESS_NUMBER_SET,SS_PROGRESS_NUMBER_SET_ERROR,SS_PROGRESS_DELETE,PIN", "SERVICE_COMMON", "SERVICE_VIEW_PROGRESS"),
      new ServiceDef("CF_ADD_CALL", true, typeof(SS.ServSettings.ServSettingsConfAddCall), "SS_ERROR,SS_CONF_WELCOME,SS_CONF_NOTICE,SS_CONF_ALONE,SS_CONF_ALERT,PIN", "SERVICE_COMMON", null),
      new ServiceDef("CF_ROOM", true, typeof(SS.ServSettings.ServSettingsTones), "SS_CONF_SELECT,SS_ERROR,PIN", "SERVICE_COMMON", null),
      new ServiceDef("CLIR_ENABLE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_CLIR_ENABLED,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("CLIR_DISABLE", true, typeof(SS.ServSettings.ServSettingsTones), "SS_CLIR_DISABLED,PIN", "SERVICE_STATIONS", null),
      new ServiceDef("EMERGENCY_ALARM", true, typeof(SS.ServSettings.ServSettingsTones), "SS_EMERGENCY_ALARM_SET,SS_EMERGENCY_ALARM", "SERVICE_COMMON", null),
      new ServiceDef("EMERGENCY_ALARM_CANCEL", true, typeof(SS.ServSettings.ServSettingsTones), "SS_EMERGENCY_ALARM_CANCEL", "SERVICE_COMMON", null),
      new ServiceDef("SET_SWITCH_ROUTER", true, typeof(SS.ServSettings.ServSettingsTones), "SS_SELECT_SWITCH_ROUTER,SS_SELECT_SWITCH_ROUTER_PARAM,SS_SWITCH_ROUTER_SET,SS_ERROR,PIN", "SERVICE_COMMON", null),
      new ServiceDef("GET_SWITCH_ROUTER", true, typeof(SS.ServSettings.ServSettingsTones), "SS_SELECT_SWITCH_ROUTER,SS_ERROR,PIN", "SERVICE_COMMON", null),
      new ServiceDef("RESERVE_USER", false, typeof(SS.ServSettings.ServSettingsReserveUser), "SS_SELECT_PIN,SS_BAD_PIN_REPEAT,SS_BAD_PIN,SS_NO_LICENCE", "SERVICE_USERS", null),
      new ServiceDef("ACD_LOGIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ACD_NUMBER,SS_BUNDLE_LOGIN,SS_ERROR,PIN", "SERVICE_USERS", null),
      new ServiceDef("ACD_LOGOUT", true, typeof(SS.ServSettings.ServSettingsTones), "SS_ACD_NUMBER,SS_BUNDLE_LOGOUT,SS_ERROR,PIN", "SERVICE_USERS", null),
      new ServiceDef("ACD_GLOBAL_LOGIN", true, typeof(SS.ServSettings.ServSettingsTones), "SS_BUNDLE_LOGIN,SS_ERROR,PIN", "SERVICE_USERS", null),
      new ServiceDef("ACD_GLOBAL_LOGOUT", true, typeof(SS.ServSettings.ServSettingsTones), "SS_BUNDLE_LOGOUT,SS_ERROR,PIN", "SERVICE_USERS", null)
    };

    /// <summary>
    /// Uses the default string comparer, which is ordinal and case-sensitive: "PARK" is found but
    /// "park" is not. It holds the same ServiceDef objects as Defs, not copies, so both views share
    /// each entry's state.
    /// </summary>
    static Dictionary<string, ServiceDef> m_Services = new Dictionary<string, ServiceDef>();

    /// <summary>
    /// Runs once, before the first access to any static member. Both field initializers run before
    /// this body, in textual order, so Defs is already filled and m_Services already exists when
    /// the loop starts.
    /// </summary>
    static Services()
    {
      foreach (ServiceDef def in Defs)
      {
        // Dictionary.Add throws on a key that is already present and on a null key. Because this
        // happens inside a static constructor, the exception surfaces as a
        // TypeInitializationException. Every later use of Services then fails the same way for the
        // life of the process, so a bad entry in Defs breaks all callers, not just lookups of that
        // name.
        m_Services.Add(def.m_Service, def);
      }
    }

    /// <summary>
    /// Returns the entry whose name matches exactly, or null when there is none. For example,
    /// Get("PARK") yields the entry built with ServSettingsPark, while Get("Park") yields null. A
    /// null argument makes TryGetValue throw ArgumentNullException instead of returning null, so
    /// callers passing user input should check it first.
    /// </summary>
    public static ServiceDef Get(string name)
    {
      ServiceDef res;
      // TryGetValue does a single lookup, with no separate ContainsKey check and no exception for
      // missing names.
      if (m_Services.TryGetValue(name, out res))
        return res;
      // Callers must test for null. An unknown or misspelled name is reported only this way, never
      // by an exception.
      return null;
    }

    /// <summary>
    /// Hands out the live array rather than a copy. Replacing an element through the returned array
    /// changes what later GetServices calls return, but not the dictionary, so Get would still
    /// return the original entry for that name. Use it for enumeration in table order.
    /// </summary>
    public static ServiceDef[] GetServices()
    {
      return Defs;
    }

    #region Utilities

    /// <summary>
    /// Adds three constant choices to the combo: -1 paired with the COMMON_DEFAULT key, 1 with
    /// COMMON_YES and 0 with COMMON_NO. The separate -1 lets a stored value tell "not set, use the
    /// default" apart from an explicit no (0). The values are decimal literals (m suffix), so each
    /// call receives a decimal, not an int. The same true flag and the same empty argument array go
    /// to all three calls.
    /// </summary>
    public static void FillYesNo(DbAssignComboBox combo)
    {
      combo.AddConstFiller(-1m, "COMMON_DEFAULT", true, new object[0]);
      combo.AddConstFiller(1m, "COMMON_YES", true, new object[0]);
      combo.AddConstFiller(0m, "COMMON_NO", true, new object[0]);
    }

    #endregion
  }
}
