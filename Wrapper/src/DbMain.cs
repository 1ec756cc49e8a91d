/*
 * Keeps the application's database session in static fields and drives it from device events.
 * There are three data sets: a local one for loc_ tables, a working copy of the device data that
 * the user edits, and, for offline work, a stored copy with its pending change set, read from and
 * written to an XML file. Connecting runs a state machine in ProcessEvent through secure key, info
 * and scheme, where the scheme comes from a hash-named cache file or from the device. It then
 * builds an online data set or, offline, picks a backup, restore or changes sync. Online reads are
 * queued per table and answered by device replies that merge rows by primary key, keep the user's
 * unsaved edits and track how much of each table is loaded. Offline edits are folded into the
 * change set, saved to the file and sent in a get-then-put transaction; device notifications are
 * buffered by log number and replayed in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.XPath;
using System.Data;
using CommonUtils;
using TracePrintGenerated;
using CommonUtils.Misc;
using CommonUtils.Proxies;


namespace Wrapper
{
   /// <summary>
   /// All state is static, so the process holds exactly one database session and every method below
   /// reads and writes the same fields. The regions follow the session's life: cache and storage
   /// folder, start and stop, connect events, local database, binary records, UI helpers, saving,
   /// on-demand reads, the XML file, and the backup, restore, get, put and notification syncs.
   /// </summary>
   public static class DbMain
   {
      /// <summary>
      /// While not Connected, this value picks which handler ProcessEvent gives the next device
      /// event: the connect steps, or one of the backup, restore, get and put state machines. Stop
      /// and Disconnect set it back to NotConnected, and CreateActDb also reads it to choose
      /// between keeping the device scheme and switching to the stored one.
      /// </summary>
      public static DbState m_State;

      /// <summary>
      /// The online save in progress, or null. Save refuses to start a second one while this is set
      /// and not Finished, and Stop, Connect and Disconnect drop it without any further call on it.
      /// </summary>
      public static DbSave m_Save;
      /// <summary>
      /// Created on the first offline save and reused afterwards. Each Save in OfflineConnected
      /// mode enables it, and its tick disables it again first, so it fires once per save.
      /// </summary>
      public static Timer m_SaveTimer;
      /// <summary>
      /// When false, Save reports failure at once, CheckSaved returns true without asking, and the
      /// sync choice offers neither changes nor restore, so only a backup can run on connect.
      /// </summary>
      public static bool m_SaveEnabled;

      public static bool m_ChangesLocked;
      /// <summary>
      /// Set only for the span in which Disconnect clears the online working tables, and reset
      /// straight after the set is dropped.
      /// </summary>
      public static bool m_OnlineClearing;

      /// <summary>
      /// Ends with a backslash, so GettingInfo can append the hash file name directly. It stays
      /// null until Init runs, and then GettingInfo always fetches the scheme from the device
      /// instead of reading a cache file.
      /// </summary>
      public static string m_CacheDir;
      /// <summary>
      /// Reference returned by GetDbInfo; GettingInfo ignores any command reply whose m_Ref differs
      /// from it.
      /// </summary>
      public static int m_InfoRef;
      /// <summary>
      /// Full path of the scheme cache file for the connecting device. It stays set only after a
      /// cache miss, so that GettingScheme writes the fetched scheme there; every other path clears
      /// it.
      /// </summary>
      public static string m_HashName;


      /// <summary>
      /// Holds only tables whose names start with loc_. It is null when InitLocalDb could not build
      /// it, and the lookup helpers then return null for such names.
      /// </summary>
      public static DbDataSet m_LocalDb;
      public static DbScheme m_LocalScheme;

      /// <summary>
      /// The copy the user edits. Online it starts empty and is filled on demand by read commands;
      /// offline it is rebuilt from m_StoredDb with m_StoredChanges replayed on top, so it shows
      /// the file plus the pending edits.
      /// </summary>
      public static DbDataSet m_ActDb;
      /// <summary>
      /// While connecting this is the device's scheme. Offline, CreateActDb replaces it with the
      /// same object as m_StoredScheme.
      /// </summary>
      public static DbScheme m_ActScheme;

      /// <summary>
      /// Identity the device reported in its info reply. SchemeLoaded compares it with m_StoredGuid
      /// to decide whether incremental changes are possible.
      /// </summary>
      public static Guid m_ActGuid;
      /// <summary>
      /// Last device log number seen in the info reply; it is captured here but the syncs continue
      /// from m_StoredLogNr.
      /// </summary>
      public static int m_ActLogNr;
      
      /// <summary>
      /// Set by PrepareStorageDirectory. Every read and write of the database file goes through
      /// this path, with .tmp appended for the write-then-swap.
      /// </summary>
      public static string m_StoredFilename;
      /// <summary>
      /// Last known device contents. Each row carries in __page the device page it came from, which
      /// the get phase uses to find rows the device no longer has.
      /// </summary>
      public static DbDataSet m_StoredDb;
      /// <summary>
      /// Pending offline edits with one row per key: __state is i, u or d, and a column left DBNull
      /// was not changed. StoreChanges fills it, the put phase sends it, and a successful commit
      /// empties it.
      /// </summary>
      public static DbDataSet m_StoredChanges;
      /// <summary>
      /// Scheme read from or written to the file. It is compared with the device scheme on connect
      /// and is the source of the stored, changes and offline working sets.
      /// </summary>
      public static DbScheme m_StoredScheme;
      /// <summary>
      /// Last device log number that m_StoredDb reflects. -1 means the file was created locally and
      /// never synced, which limits the first sync to a backup.
      /// </summary>
      public static int m_StoredLogNr;
      public static Guid m_StoredGuid;
      /// <summary>
      /// -1 when no put is pending; otherwise the device transaction that was locked and written to
      /// the file but whose commit outcome is not yet known.
      /// </summary>
      public static int m_StoredTransaction = -1;
      /// <summary>
      /// Reset before the save dialog opens and set only when a sync started from it finishes; Save
      /// then passes it to its caller.
      /// </summary>
      private static bool m_OfflineSaveOk;
      /// <summary>
      /// Kept from the last Save call, together with the callback below, so that SaveDone, called
      /// later from DbSave, knows whether a dialog is shown and whom to tell the result.
      /// </summary>
      private static bool m_ShowSaveProgress;
      private static WrapperBoolDel m_SaveDoneDel;

      /// <summary>
      /// When set, the progress delegates given to DbSave drive this bar instead of the shared
      /// progress dialog.
      /// </summary>
      private static ProgressBarProxy m_CustomProgressBar;

      /// <summary>
      /// Completion flag and result written by CheckSavedDone and polled by the wait loops in
      /// CheckSaved; both are reset before each save they wait for.
      /// </summary>
      private static bool m_CheckSavedDone;
      private static bool m_CheckSavedDoneResult;

      public delegate void DataSetCreatedHandler(DbDataSet data_set, bool local_db, DbDataSetType type);
      /// <summary>
      /// Raised only from DataSetCreated, and only when it has subscribers.
      /// </summary>
      public static event DataSetCreatedHandler OnDataSetCreated;

      /// <summary>
      /// Raised around the RejectChanges in Undo, so listeners see the start and the end of the
      /// rollback and the row events that come between them.
      /// </summary>
      public static event WrapperVoidDel BeginUndo;
      public static event WrapperVoidDel EndUndo;

      /// <summary>
      /// Points at the table whose notification NotifyRecieved is handling, and is null outside
      /// that call.
      /// </summary>
      public static DbDataTable m_NotifyTable;


      /// <summary>
      /// Used twice: as the interval, in milliseconds, of the offline save timer, and as the
      /// request modulus in CheckDoEventsInterval.
      /// </summary>
      const int m_DoEventsInterval = 10;

      /// <summary>
      /// Generation number for volatile tables. A full read increments it, ReplaceRows stamps
      /// received rows with it in __volid, and rows still carrying an older value are purged.
      /// </summary>
      static int m_VolatileId;

      /// <summary>
      /// Equals the four AddProgress(1) calls SaveDb makes, so callers size their bar as SAVE_STEPS
      /// plus their own steps.
      /// </summary>
      const int SAVE_STEPS = 4;
      /// <summary>
      /// Equals the seven AddProgress(1) calls of a LoadDb that reads an existing file.
      /// </summary>
      const int LOAD_STEPS = 7;

      /// <summary>
      /// Pages the device still has to send in the current phase. Each indication decrements it,
      /// and reaching zero ends the phase with a SyncEnd.
      /// </summary>
      private static int m_SyncPages;
      /// <summary>
      /// Device transaction of the current sync; handlers ignore replies whose m_Tran differs.
      /// </summary>
      private static int m_SyncTran;
      /// <summary>
      /// Table and row cursor for restore and put batching. It persists between replies so each
      /// reply continues where the previous batch stopped.
      /// </summary>
      private static int m_SyncActTab;
      private static int m_SyncActRow;
      /// <summary>
      /// True when the sync was started by an offline save rather than by connecting. It decides
      /// whether link rows are sent, whether the save dialog is closed at the end, and how
      /// HandleError reports failures.
      /// </summary>
      private static bool m_SyncSaving;
      /// <summary>
      /// Stored rows grouped by their __page, built by ChangesStart and dropped at the end of the
      /// get phase after purging rows of resent pages.
      /// </summary>
      private static Dictionary<int, SyncPageInfo> m_SyncPageRecords;
      /// <summary>
      /// Twice the number of change rows in writable tables; zero means the get phase ends without
      /// a put.
      /// </summary>
      private static int m_ChangesRowsCount;
      /// <summary>
      /// Progress label for the next get; ChangesStart picks a different one when it is reached
      /// again after a put.
      /// </summary>
      private static string m_NextProgressString;
      /// <summary>
      /// Items from PutPrepareLinks, sent after the change rows in the PutNul state. Null means
      /// there is nothing to send, and an empty list is never kept.
      /// </summary>
      private static List<DbSaveItem> m_NulRows;
      /// <summary>
      /// Reference of the last link item sent; the PutNul state accepts only the reply carrying it.
      /// </summary>
      private static int m_ActRef;
      /// <summary>
      /// Notification records gathered since the last commit indication; SyncCommitInd files them
      /// under a log number.
      /// </summary>
      private static DbSyncNotify m_NotifyAct;
      /// <summary>
      /// Committed notification batches keyed by log number. The first batch seen for a number is
      /// kept and later duplicates are dropped.
      /// </summary>
      private static Dictionary<int, DbSyncNotify> m_NotifyList;

      #region Cache

      /// <summary>
      /// Creates the scheme cache folder under the application's config storage. It must run before
      /// connecting for the cache to be used.
      /// </summary>
      public static void Init ()
      {
         m_CacheDir = WrapperMain.m_AppStorage.GetConfigFilePath(AppConsts.DbCacheDir) + @"\";
         if (!Directory.Exists(m_CacheDir))
         {
            Directory.CreateDirectory(m_CacheDir);
         }
      }


      /// <summary>
      /// Calls XMLCleanup on every table of the set; a null set is skipped.
      /// </summary>
      public static void XMLCleanup (DbDataSet set)
      {
         if (set == null)
         {
            return;
         }
         foreach (DbDataTable it in set.Tables)
         {
            it.XMLCleanup();
         }
      }


      /// <summary>
      /// Runs the cleanup over all four data sets; those not yet created are null and are skipped.
      /// </summary>
      public static void XMLCleanup ()
      {
         XMLCleanup(m_LocalDb);
         XMLCleanup(m_ActDb);
         XMLCleanup(m_StoredDb);
         XMLCleanup(m_StoredChanges);
      }

      /// <summary>
      /// Makes sure the device's storage folder exists, creating it directly or after a yes/no
      /// question, and on success points m_StoredFilename at the database file inside it. Returns
      /// false when the user declines or creation fails, and m_StoredFilename is then left as it
      /// was.
      /// </summary>
      public static bool PrepareStorageDirectory (bool ask_to_create)
      {
         // GetFullPath turns a relative storage setting into an absolute path, so the folder
         // check, the message and the file name all use the same full path.
         string storagePath = Path.GetFullPath(WrapperMain.m_ActDevice.m_Storage);
         if (!Directory.Exists(storagePath))
         {
            string msg;
            // If formatting the localized text throws, the plain text without the path is shown
            // instead.
            try
            {
               msg = String.Format(National.GetText("WRAPPER_NO_FOLDER"), storagePath);
            }
            catch
            {
               msg = National.GetText("WRAPPER_NO_FOLDER");
            }

            // Without a question the folder is created silently; Start calls this with false.
            bool create = true;
            if (ask_to_create)
            {
               create = MessageBox.Show(msg, National.GetText("COMMON_APP_NAME"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }
            
            if (create)
            {
               try
               {
                  Directory.CreateDirectory(storagePath);
               }
               catch
               {
                  MessageBox.Show(National.GetText("WRAPPER_FOLDER_CREATION_FAILED"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                  return false;
               }
            }
            else
            {
               return false;
            }
         }
         // The file name is fixed and only the folder varies per device.
         m_StoredFilename = storagePath + @"\" + AppConsts.DbFileName;
         return true;
      }

      #endregion


      #region DB alokace

      /// <summary>
      /// Start begins with Stop, so every device-side field is reset even when the start fails.
      /// Offline it needs a device and a connection, then the storage folder and a loadable file;
      /// if either of the last two fails, the state stays NotConnected.
      /// </summary>
      public static void Start ()
      {
         // Start always resets first. Only offline mode loads the file here; online waits for
         // Connect.
         Stop();

         if (!WrapperMain.m_ActOnline)
         {
            if (WrapperMain.m_ActDevice == null || WrapperMain.m_ActCon == null)
            {
               throw new SystemException("Offline mode must have parameteres set!");
            }
            
            // Called with false, so an offline start creates a missing folder without asking.
            if (!PrepareStorageDirectory(false))
            {
               return;
            }
            
                        // LoadDb checks the file version and may ask the user. DbReady(false) then
                        // switches to Offline mode, because the state is still NotConnected.
                        if (LoadDb(null, true))
            {
                              DbReady(false);
            }
         }
      }


      /// <summary>
      /// Drops all device-side data and resets the state. The local database, the stored file name,
      /// m_StoredLogNr and m_StoredGuid are kept, and m_Save is dropped without being cancelled.
      /// </summary>
      public static void Stop ()
      {
         m_State = DbState.NotConnected;

         m_Save = null;

         m_ActDb = null;
         m_ActScheme = null;

         m_StoredDb = null;
         m_StoredChanges = null;
         m_StoredScheme = null;
         m_StoredTransaction = -1;

         SyncClearNotify(true);
      }


      /// <summary>
      /// Starts the connect state machine by requesting the secure key with user ref -3, which
      /// GettingSecureKey waits for. When a connection is already under way, it only drops m_Save.
      /// </summary>
      public static void Connect ()
      {
         m_Save = null;
         if (m_State == DbState.NotConnected)
         {
            m_HashName = null;
            SyncClearNotify(true);
            
            // The reply is expected in the SecureKey state set on the next line, since
            // ProcessEvent routes by m_State.
            DbExternal.SecGetActKey(false, -3);
            m_State = DbState.SecureKey;
         }
      }


      /// <summary>
      /// Behaviour depends on the mode. Online empties and drops the working copy and returns to
      /// login. Offline either saves and rebuilds when connected, simply resets in the early
      /// connect states, or reloads the file when a sync is mid-transfer. In any other mode only
      /// the state is reset.
      /// </summary>
      public static void Disconnect ()
      {
         if (WrapperMain.Mode == DbMode.Online)
         {
            if (m_State != DbState.NotConnected)
            {
               if (m_ActDb != null)
               {
                  m_OnlineClearing = true;
                  // Each table is cleared before the set itself, with m_OnlineClearing set across
                  // both steps.
                  foreach (DataTable it in m_ActDb.Tables)
                  {
                     it.Clear();
                  }
                  m_ActDb.Clear();
                  m_ActDb = null;
                  m_OnlineClearing = false;
               }
               m_Save = null;
               m_State = DbState.NotConnected;
               // Switching to login mode follows the reset of state and save, so the new mode sees
               // no session.
               WrapperMain.SetMode(DbMode.Login);
            }
         }
         else if (WrapperMain.Mode == DbMode.OfflineConnected || WrapperMain.Mode == DbMode.Offline)
         {
            switch (m_State)
            {
            case DbState.NotConnected:
            case DbState.Info:
            case DbState.SecureKey:
            case DbState.Scheme:
               m_State = DbState.NotConnected;
               break;
            case DbState.Connected:
               // SAVE_STEPS + 5 matches SaveDb's four steps plus the five AddProgress calls in
               // this branch.
               WrapperMain.ShowProgress("WRAPPER_DISCONNECTING", null, SAVE_STEPS + 5);
               // Disconnecting from a synced offline session saves pending edits and notifications
               // to the file, then rebuilds an offline working copy from it.
               StoreChanges();
               WrapperMain.AddProgress(1);
               // Buffered notifications go into the stored copy only, because the working copy is
               // rebuilt from it below.
               SyncApplyNotify(false);
               SyncClearNotify(true);
               WrapperMain.AddProgress(1);
               SaveDb(false);
               // The state must be NotConnected before CreateActDb, so that it takes its offline
               // branch and builds the working copy from the stored scheme rather than from the
               // device scheme.
               m_State = DbState.NotConnected;
               CreateActDb(false, ref m_ActDb, ref m_ActScheme, m_StoredDb, m_StoredScheme);
               WrapperMain.AddProgress(1);
               // The pending changes are replayed on the fresh copy, so the user keeps seeing the
               // unsent edits after disconnecting.
               ApplyChanges(m_ActDb, m_StoredChanges);
               WrapperMain.AddProgress(1);
               WrapperMain.SetMode(DbMode.Offline);
               WrapperMain.AddProgress(1);
               WrapperMain.HideProgress();
               break;
            default:
               m_State = DbState.NotConnected;
               // Any sync state that is mid-transfer reloads the last saved file. If that fails,
               // the app returns to login.
               if (!RestoreDb())
               {
                  WrapperMain.LoginInfoEvent(LoginState.UnsuccesfullTryToLog, null);
                  WrapperMain.SetMode(DbMode.Login);
                  if (WrapperMain.m_IsConnecting)
                  {
                     WrapperMain.m_Connecting.CancelDialog();
                     WrapperMain.CancelConnection();
                  }
               }
               else
               {
                  WrapperMain.SetMode(DbMode.Offline);
               }
               break;
            }
            m_Save = null;
            // The viewer's list is rebuilt because the data set under it has been replaced.
            if (WrapperMain.DbViewer != null)
            {
               WrapperMain.DbViewer.InitListBox();
            }
         }
         else
         {
            m_State = DbState.NotConnected;
         }
      }

      #endregion


      #region Events

      /// <summary>
      /// Advances only on the command reply tagged -3 from Connect; any other event while in
      /// SecureKey is ignored and the state stays.
      /// </summary>
      private static void GettingSecureKey ()
      {
         if (DbExternal.m_Event != EDbEvent.Command || DbExternal.m_UserRef != -3)
         {
            return;
         }
         
         // The returned reference is the m_Ref the info reply will carry, which GettingInfo
         // checks.
         m_InfoRef = DbExternal.GetDbInfo(0);
         m_State = DbState.Info;
      }

      /// <summary>
      /// Handles the info reply, then loads the scheme from the cache file when one is available
      /// and otherwise asks the device for it. Replies with another reference, or without the
      /// expected hash, are ignored and the state stays Info.
      /// </summary>
      private static void GettingInfo ()
      {
         if (DbExternal.m_Event != EDbEvent.Command || m_InfoRef != DbExternal.m_Ref)
         {
            return;
         }

         // The info reply must carry exactly one 16-byte hash. It is hex-encoded into the cache
         // file name, so the same device scheme is read from disk instead of fetched again.
         if (DbExternal.m_Bytes == null || DbExternal.m_Bytes.Count != 1 || DbExternal.m_Bytes[0].Length != 16)
         {
            return;
         }

         // GUID and log number are captured before the scheme is known, because SchemeLoaded needs
         // them on either path.
         m_ActGuid = DbExternal.m_Guid;
         m_ActLogNr = DbExternal.m_LastLogNr;

         if (m_CacheDir != null)
         {
            StringBuilder sb = new StringBuilder(m_CacheDir);
            // Each byte becomes two upper-case hex digits, so the file name is 32 characters
            // followed by .xml.
            for (int p = 0; p < 16; p++)
            {
               sb.AppendFormat("{0:X2}", DbExternal.m_Bytes[0][p]);
            }
            sb.Append(".xml");

            m_HashName = sb.ToString();
            try
            {
               m_ActScheme = DbScheme.CreateFromXML(m_HashName);
            }
            catch
            {
               m_State = DbState.Scheme;
               DbExternal.ReadRemoteScheme();
               return;
            }

            // The cache was read, so there is nothing to write later.
            m_HashName = null;
            SchemeLoaded();
         }
         else
         {
            // Without a cache folder the scheme is always fetched and never written.
            m_HashName = null;
            m_State = DbState.Scheme;
            DbExternal.ReadRemoteScheme();
         }
      }

      /// <summary>
      /// Handles the reply to ReadRemoteScheme. An error reply, or a scheme that cannot be built,
      /// stops the session and reports a fatal error.
      /// </summary>
      private static void GettingScheme ()
      {
         if (DbExternal.m_Error != null)
         {
            Stop();
            WrapperMain.FatalDbError(DbExternal.m_Error);
            return;
         }

         try
         {
            // The argument false selects the device scheme rather than the local one, as
            // InitLocalDb passes true.
            m_ActScheme = DbScheme.CreateFromWrapper(false);
         }
         catch (DbExc e)
         {
            Stop();
            WrapperMain.FatalDbError(e.Message);
            return;
         }

         try
         {
            // A failure to write the cache is ignored; the scheme is already loaded in memory.
            if (m_HashName != null)
            {
               m_ActScheme.SaveToXML(m_HashName);
            }
         }
         catch
         {
         }

         m_HashName = null;
         SchemeLoaded();
      }

      /// <summary>
      /// Final connect step, reached from the cache or from the device scheme. Online it builds an
      /// empty working copy and reports ready. Offline it chooses a sync type, asking the user when
      /// needed, and starts it; any DbExc stops the session with a fatal error.
      /// </summary>
      private static void SchemeLoaded ()
      {
         try
         {
            if (WrapperMain.Mode == DbMode.Offline)
            {
               DbSyncType type = DbSyncType.Canceled;
               string txt = "";
               bool changes_possible = true;
               bool restore_possible = true;

               // Offline connect decides how to reconcile. An incompatible scheme, or a login
               // table with no live rows, allows neither restore nor changes. A never-synced file
               // (LogNr -1) may only back up into an empty device copy. The same GUID allows
               // incremental changes. A different GUID needs the user to choose.
               if (CompareSchemes(m_StoredScheme, m_ActScheme) != DbSchemeDiff.Same)
               {
                  txt = "WRAPPER_CHOOSE_SYNC_INCOMAPTIBLE";
                  restore_possible = false;
                  changes_possible = false;
               }
               else
               {
                  txt = "WRAPPER_CHOOSE_SYNC_NORMAL";
                  if (!CanBeSaved())
                  {
                     restore_possible = false;
                     changes_possible = false;
                     txt = "WRAPPER_CHOOSE_SYNC_LOGINS_NOT_EMPTY";
                  }
                  else if (m_StoredLogNr == -1)
                  {
                     // The scan is over m_ActDb, the offline working copy built from the file, so
                     // a backup is chosen automatically only when that copy holds no rows.
                     bool empty = true;
                     changes_possible = false;
                     foreach (DataTable it in m_ActDb.Tables)
                     {
                        if (it.Rows.Count > 0)
                        {
                           empty = false;
                           break;
                        }
                     }
                     if (empty)
                     {
                        type = DbSyncType.Backup;
                     }
                     else
                     {
                        txt = "WRAPPER_CHOOSE_SYNC_NOT_EMTPY";
                     }
                  }
                  else if (m_ActGuid == m_StoredGuid)
                  {
                     type = DbSyncType.Changes;
                  }
                  else
                  {
                     type = DbSyncType.Canceled;
                     changes_possible = false;
                     txt = "WRAPPER_CHOOSE_SYNC_NOT_EQUAL";
                  }
               }

               // The dialog is skipped only for auto-sync with a decided type and saving enabled.
               if (!WrapperMain.m_ActDevice.m_AutoSync || type == DbSyncType.Canceled || !m_SaveEnabled)
               {
                  // The dialog shows the reason text and offers only the options allowed above and
                  // by m_SaveEnabled.
                  DbChooseSyncType st = new DbChooseSyncType();
                  if (changes_possible && m_SaveEnabled)
                  {
                     st.m_Changes = DbChooseSyncTypeChanges.Changes;
                  }
                  else
                  {
                     st.m_Changes = DbChooseSyncTypeChanges.None;
                  }
                  st.m_IsRestore = restore_possible && m_SaveEnabled;
                  st.m_Text = txt;
                  // Closing the dialog with Cancel cancels the connection, whatever type was
                  // preselected.
                  if (st.ShowDialog(WrapperMain.MainForm) == DialogResult.Cancel)
                  {
                     type = DbSyncType.Canceled;
                  }
                  else
                  {
                     type = st.m_SyncType;
                  }
               }

               // Changes and Restore run only with saving enabled even when the dialog returned
               // them; Backup runs regardless, since it only reads from the device.
               switch (type)
               {
               case DbSyncType.Changes:
                  if (m_SaveEnabled)
                  {
                     ChangesStart(false);
                  }
                  break;
               case DbSyncType.Restore:
                  if (m_SaveEnabled)
                  {
                     RestoreStart(false);
                  }
                  break;
               case DbSyncType.Backup:
                  BackupStart(false);
                  break;
               case DbSyncType.Canceled:
                  // Cancelling ends the communication and resets the state, leaving the offline
                  // data as it was.
                  WrapperMain.CancelCommunication();
                  m_State = DbState.NotConnected;
                  break;
               }
            }
            else
            {
               // Online there is no stored copy: the working set starts empty and tables are read
               // on demand.
               m_ActDb = m_ActScheme.CreateDataSet(DbDataSetType.Online);
               m_State = DbState.Connected;
               DbReady(false);
            }
         }
         catch (DbExc e)
         {
            Stop();
            WrapperMain.FatalDbError(e.Message);
         }
      }


      /// <summary>
      /// Called after a load or a finished sync. error=true, used by RestoreDb, skips the
      /// login-success notification but still rebuilds the viewer and sets the mode.
      /// </summary>
      public static void DbReady (bool error)
      {
         if (WrapperMain.m_IsConnecting && !error)
         {
            WrapperMain.LoginInfoEvent(LoginState.Logged, null);
            WrapperMain.m_Connecting.CancelDialog();
            WrapperMain.ConnectionDone();
         }

         if (WrapperMain.DbViewer != null)
         {
            WrapperMain.DbViewer.InitListBox();
         }

         // The mode follows the state: Online, OfflineConnected once a sync has finished, Offline
         // otherwise.
         if (WrapperMain.m_ActOnline)
         {
            WrapperMain.SetMode(DbMode.Online);
         }
         else
         {
            if (m_State == DbState.Connected)
            {
               WrapperMain.SetMode(DbMode.OfflineConnected);
            }
            else
            {
               WrapperMain.SetMode(DbMode.Offline);
            }
         }
      }


      /// <summary>
      /// Single entry for device events. Sync notifications and commits are handled in any state.
      /// Other events go to table reads when connected or when they concern the local database, and
      /// otherwise to the handler for the current connect or sync state.
      /// </summary>
      public static void ProcessEvent ()
      {
         if (DbExternal.m_Event == EDbEvent.SyncNotifyInsert ||
             DbExternal.m_Event == EDbEvent.SyncNotifyDelete ||
             DbExternal.m_Event == EDbEvent.SyncNotifyUpdate)
         {
            SyncNotifyInd();
            return;
         }

         if (DbExternal.m_Event == EDbEvent.SyncCommit)
         {
            SyncCommitInd();
            return;
         }
         
         // Local database events are processed even before the device connection is complete.
         if (m_State == DbState.Connected || DbExternal.m_LocalDb)
         {
            switch (DbExternal.m_Event)
            {
            case EDbEvent.Command:
               {
                  int r = DbExternal.m_UserRef;
                  // The get and put begin references (-12 and -14) arriving in Connected state are
                  // stray replies, so the transaction is closed.
                  if (r == -14 || r == -12)
                  {
                     DbExternal.SyncEnd(-13, DbExternal.m_Tran);
                     return;
                  }
                  // User ref -1 marks replies that belong to the running DbSave; they are dropped
                  // when no save exists.
                  if (r == -1)
                  {
                     if (m_Save != null)
                     {
                        m_Save.ProcessEvent();
                     }
                     return;
                  }

                  // Any other command reply is a table read, where the user ref is the table
                  // index.
                  ProcessCommandEvent();
               }
               break;
            case EDbEvent.NotifyInsert:
            case EDbEvent.NotifyModify:
            case EDbEvent.NotifyDelete:
               // Insert, modify and delete notifications all go to one handler, which checks the
               // event kind itself.
               NotifyRecieved();
               break;
            }
         }
         else
         {
            switch (m_State)
            {
            case DbState.SecureKey:
               GettingSecureKey();
               break;
            case DbState.Info:
               GettingInfo();
               break;
            case DbState.Scheme:
               GettingScheme();
               break;
            case DbState.BackupBegin:
            case DbState.BackupInd:
            case DbState.BackupEnd:
               BackupEvent();
               break;
            case DbState.RestoreBegin:
            case DbState.RestoreReq:
            case DbState.RestoreCommit:
            case DbState.RestoreInd:
            case DbState.RestoreEnd:
               RestoreEvent();
               break;
            case DbState.GetTranState:
            case DbState.GetBegin:
            case DbState.GetInd:
            case DbState.GetEnd:
               GetEvent();
               break;
            case DbState.PutBegin:
            case DbState.PutReq:
            case DbState.PutNul:
            case DbState.PutLockTran:
            case DbState.PutCommit:
            case DbState.PutEnd:
               PutEvent();
               break;
            }
         }
      }

      #endregion


      #region Lokalni DB

      /// <summary>
      /// Builds the local scheme and an empty Online data set from it. A missing local scheme
      /// returns early and leaves both fields as they were, while any exception sets both to null.
      /// </summary>
      public static void InitLocalDb ()
      {
         try
         {
            if (!DbExternal.ReadLocalScheme(true))
            {
               return;
            }

            m_LocalScheme = DbScheme.CreateFromWrapper(true);
            m_LocalDb = m_LocalScheme.CreateDataSet(DbDataSetType.Online);
         }
         catch
         {
            m_LocalScheme = null;
            m_LocalDb = null;
         }
      }


      public static DbDataTable GetTable (string tabname)
      {
         DbDataSet set;
         // Tables whose names start with "loc_" live in the local database, and all others in the
         // device copy. The same rule is used for enums and bit fields.
         if (tabname.StartsWith("loc_"))
         {
            set = m_LocalDb;
         }
         else
         {
            set = m_ActDb;
         }

         // Null when the owning set has not been created yet; FindTable decides the case of an
         // unknown name.
         if (set == null)
         {
            return null;
         }
         return set.FindTable(tabname);
      }


      /// <summary>
      /// Selects between the local database and the device working copy; either may be null.
      /// </summary>
      public static DbDataSet GetDataSet (bool local_db)
      {
         if (local_db)
         {
            return m_LocalDb;
         }
         else
         {
            return m_ActDb;
         }
      }


      public static DbScheme GetScheme (bool local_db)
      {
         if (local_db)
         {
            return m_LocalScheme;
         }
         else
         {
            return m_ActScheme;
         }
      }


      /// <summary>
      /// Maps a data set kind to the field that holds it. The online and both working kinds share
      /// m_ActDb, and any other kind gives null.
      /// </summary>
      public static DbDataSet GetRemoteDataSet (DbDataSetType type)
      {
         switch (type)
         {
         case DbDataSetType.Online:
         case DbDataSetType.Act:
         case DbDataSetType.ActConnected:
            return m_ActDb;
         case DbDataSetType.Changes:
            return m_StoredChanges;
         case DbDataSetType.Stored:
            return m_StoredDb;
         }
         return null;
      }

      #endregion


      #region DbSerialize
      /// <summary>
      /// Reads one binary record into the row column by column through each type's Deserialize. The
      /// row is filled in place and is not added to its table; the caller decides that.
      /// </summary>
      public static void Deserialize (DataRow row, byte[] mem, int[] map)
      {
         DbDataTable table = (DbDataTable)row.Table;
         // The buffer is wrapped read-only, so the record bytes are never changed.
         MemoryStream stream = new MemoryStream(mem, false);
         BinaryReader reader = new BinaryReader(stream);

         // A record shorter than the table layout leaves its trailing columns at defaults instead
         // of failing, because EndOfStreamException is caught per column.
         if (map == null)
         {
            // Without a map every type is read in layout order, so the record must follow the
            // table's full column layout.
            foreach (DbBasicType type in table.m_Types)
            {
               try
               {
                  type.Deserialize(reader, row, 0, false);
               }
               catch (EndOfStreamException)
               {
                  type.SetDefault(row);
               }
            }
         }
         else
         {
            // With a map, only the listed column indices are read, in map order. Indices outside
            // the table are skipped, which leaves the reader position out of step with any further
            // mapped fields.
            foreach (int i in map)
            {
               if (i >= 0 && i < table.m_Types.Count)
               {
                  try
                  {
                     table.m_Types[i].Deserialize(reader, row, 0, true);
                  }
                  catch (EndOfStreamException)
                  {
                     table.m_Types[i].SetDefault(row);
                  }
               }
            }
         }
         // The original transaction counter is kept alongside the working one, so a later put can
         // send the value the row was read with.
         if (table.m_TcOrigIndex != -1)
         {
            // The copy is made after every mapped or unmapped read, so the original tc always
            // matches the record just read.
            row[table.m_TcOrigIndex] = row[table.m_TcIndex];
         }

         stream.Dispose();
      }


      /// <summary>
      /// Builds a record by the same per-type layout Deserialize reads, so a map used to write must
      /// match the one used to read. Out-of-range indices in the map are skipped.
      /// </summary>
      public static byte[] Serialize (DataRow row, int[] map)
      {
         DbDataTable table = (DbDataTable)row.Table;
         // The capacity only reserves space; for a full record the length is set below.
         MemoryStream stream = new MemoryStream(table.m_DbTable.RecordSize);
         BinaryWriter writer = new BinaryWriter(stream);

         if (map == null)
         {
            // A full record is padded or truncated to the table's RecordSize, so the byte length
            // is fixed regardless of what the types write.
            stream.SetLength(table.m_DbTable.RecordSize);
            foreach (DbBasicType type in table.m_Types)
            {
               type.Serialize(writer, row, 0, false);
            }
         }
         else
         {
            foreach (int i in map)
            {
               if (i >= 0 && i < table.m_Types.Count)
               {
                  table.m_Types[i].Serialize(writer, row, 0, true);
               }
            }
         }

         // ToArray returns the bytes up to the stream's length, so a mapped record is only as long
         // as what its types wrote.
         return stream.ToArray();
      }

      #endregion


      #region Controls

      /// <summary>
      /// Same loc_ prefix rule as GetTable; null when the owning scheme is not loaded.
      /// </summary>
      public static DbEnum GetEnumByName (string name)
      {
         if (name.StartsWith("loc_"))
         {
            if (m_LocalScheme != null)
            {
               return m_LocalScheme.GetEnumByName(name);
            }
         }
         else
         {
            if (m_ActScheme != null)
            {
               return m_ActScheme.GetEnumByName(name);
            }
         }
         return null;
      }


      /// <summary>
      /// Same rule as GetEnumByName, for bit field definitions.
      /// </summary>
      public static DbBitField GetBitFieldByName (string name)
      {
         if (name.StartsWith("loc_"))
         {
            if (m_LocalScheme != null)
            {
               return m_LocalScheme.GetBitFieldByName(name);
            }
         }
         else
         {
            if (m_ActScheme != null)
            {
               return m_ActScheme.GetBitFieldByName(name);
            }
         }
         return null;
      }


      /// <summary>
      /// Replaces the list's content with one DbListEnumItem per enum item. An unknown enum or a
      /// null item list leaves the list as it was; only a found list clears it.
      /// </summary>
      public static void FillControlByEnum (string name, bool localizable, string localized_prefix, IList list)
      {
         if (String.IsNullOrEmpty(name))
         {
            // An empty name and a null list are rejected through DbExc.Throw before any lookup.
            DbExc.Throw("EnumName cannot be null or empty");
         }
         if (list == null)
         {
            DbExc.Throw("List name cannot be null.");
         }

         DbEnum enm = GetEnumByName(name);
         if (enm == null)
         {
            return;
         }

         List<DbEnumItem> items = enm.GetItems();
         if (items == null)
         {
            return;
         }

         list.Clear();

         foreach (DbEnumItem item in items)
         {
            // The localizable flag and prefix are passed to each list item, which uses them for
            // its display text.
            list.Add(new DbListEnumItem(item, localizable, localized_prefix));
         }
      }
      #endregion
   
      
      #region Save

      /// <summary>
      /// Passing null returns later saves to the shared progress dialog.
      /// </summary>
      public static void SetCusomProgressBar (ProgressBarProxy progressBar)
      {
         m_CustomProgressBar = progressBar;
      }

      /// <summary>
      /// True when there is no SEC_LOGINS table, or when it has at least one row that is not
      /// deleted or detached. An empty login table blocks saving.
      /// </summary>
      internal static bool CanBeSaved ()
      {
         bool allFree = true;
         // Reads m_ActDb, so a working copy must exist. A scheme without this table passes the
         // check.
         DataTable table = m_ActDb.FindTable("SEC_LOGINS");
         if (table != null)
         {
            allFree = false;
            foreach (DataRow row in table.Rows)
            {
               if (row.RowState != DataRowState.Detached &&
                   row.RowState != DataRowState.Deleted)
               {
                  allFree = true;
                  break;
               }
            }
         }
         return allFree;
      }


      internal static bool StoreAndSave ()
      {
         return StoreAndSave(true);
      }

      /// <summary>
      /// Folds working-copy edits into the change set and writes the file, returning SaveDb's
      /// result. The bar is sized for the StoreChanges step plus SaveDb's own steps.
      /// </summary>
      internal static bool StoreAndSave (bool showProgress)
      {
         if (showProgress)
         {
            WrapperMain.ShowProgress("WRAPPER_SAVING_DB", null, 1 + SAVE_STEPS);
         }
         // StoreChanges accepts all working-copy edits, so they are no longer pending in m_ActDb
         // even when the file write that follows fails.
         StoreChanges();
         if (showProgress)
         {
            WrapperMain.AddProgress(1);
         }
         bool ok = SaveDb(false);
         if (showProgress)
         {
            WrapperMain.HideProgress();
         }
         return ok;
      }


      /// <summary>
      /// Saves with the progress dialog and no completion callback.
      /// </summary>
      public static void Save (bool local_db)
      {
         Save(local_db, true, null);
      }


      /// <summary>
      /// Saves without the progress dialog; saveDone receives the outcome.
      /// </summary>
      public static void SaveWithoutDialogProgress (bool local_db, WrapperBoolDel saveDone)
      {
         Save(local_db, false, saveDone);
      }

      internal static void ValidateFocusedField ()
      {
         // A field writes its edit when it is validated: the focused one is validated first, so
         // the value typed in it is in the save and in the look for changes before a save question
         // (CheckSaved, Log out). Validate does it under .NET. Mono has none: there a field whose
         // validation a tool strip or menu strip that took the focus left pending gets the focus
         // back, and selecting the field's container validates it (.NET leaves the focus in the field).
         // Below a form shown inside the main form (the admin screens) that validation runs in the
         // inner form and leaves the main form's pending fields as they were: they are dropped here,
         // so the next save gives the focus to the field edited then, not to this one again.
         foreach (Form form in Application.OpenForms)
         {
            // Only the form holding the focus is handled, and the loop stops after it.
            if (!form.ContainsFocus)
            {
               continue;
            }
            ArrayList chain = CommonUtils.Navigator.CommonNavigator.PendingValidation(form);
            if (chain != null && chain.Count > 0)
            {
               ((Control)chain[0]).Focus();
            }
            ContainerControl container = form;
            // Walks down nested containers to the innermost active one, which is selected after
            // validation.
            while (container.ActiveControl is ContainerControl)
            {
               container = (ContainerControl)container.ActiveControl;
            }
            form.Validate();
            container.Select();
            // The pending list is emptied once validation has run, so the next save starts from
            // the field edited then.
            CommonUtils.Navigator.CommonNavigator.DropPendingValidation(form);
            break;
         }
      }

      /// <summary>
      /// Three paths. Online or local saves go through DbSave; OfflineConnected runs the full sync
      /// behind the modal save form; plain offline folds the edits and writes the file. saveDone
      /// gets the outcome at once, or later through SaveDone when an online save is still running.
      /// </summary>
      public static void Save (bool local_db, bool showDialogProgress, WrapperBoolDel saveDone)
      {
         // Validated first so the value being typed is part of the save.
         ValidateFocusedField();
         // Stored before any early return, so SaveDone, which may run inside the DbSave
         // constructor, sees this call's settings.
         m_ShowSaveProgress = showDialogProgress;
         m_SaveDoneDel = saveDone;
         if (!m_SaveEnabled)
         {
            if (saveDone != null)
            {
               saveDone(false);
            }
            return;
         }

         if (WrapperMain.Mode == DbMode.Online || local_db)
         {
            // Only one online save may run at a time. A second request reports failure at once.
            if (m_Save != null && !m_Save.Finished)
            {
               if (saveDone != null)
               {
                  saveDone(false);
               }
               return;
            }
            // The delegates route progress to the custom bar or the shared dialog; SaveDone is the
            // completion callback.
            m_Save = new DbSave(local_db, new WrapperVoidDel(SaveDone),
                                new WrapperIntDel(SetProgressBarValue),
                                new WrapperIntDel(SetProgressBarMaximum),
                                new WrapperRetIntDel(GetProgressBarValue),
                                new WrapperRetIntDel(GetProgressBarMaximum),
                                new WrapperVoidDel(IncProgressBarValue));
            if (!m_Save.Finished)
            {
               // Progress is shown only while the save is still running after construction.
               if (showDialogProgress)
               {
                  WrapperMain.ShowProgress("WRAPPER_SENDING_CHANGES", "COMMON_CANCEL", 1, false);
               }
               else if (m_CustomProgressBar != null)
               {
                  m_CustomProgressBar.Visible = true;
                  m_CustomProgressBar.Maximum = 1;
                  m_CustomProgressBar.Value = 0;
               }
            }
            // DbSave may finish, and SaveDone may clear m_Save, inside the constructor. Both the
            // null and finished cases are handled synchronously here.
            if (m_Save == null)
            {
               if (saveDone != null)
               {
                  saveDone(false);
               }
               return;
            }
            if (!m_Save.Finished)
            {
               return;
            }
            bool ok = m_Save.m_Error == null;
            m_Save = null;
            if (saveDone != null)
            {
               saveDone(ok);
            }
            return;
         }
         if (WrapperMain.Mode == DbMode.OfflineConnected)
         {
            if (!CanBeSaved())
            {
               MessageBox.Show(National.GetText("WRAPPER_DB_NO_LOGINS"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
               if (saveDone != null)
               {
                  saveDone(false);
               }
               return;
            }
            // The offline save runs from a 10 ms timer tick so the modal save form is already
            // showing before the sync starts.
            if (m_SaveTimer == null)
            {
               m_SaveTimer = new Timer();
               m_SaveTimer.Interval = m_DoEventsInterval;
               m_SaveTimer.Tick += new EventHandler(m_SaveTimer_Tick);
            }
            // Reset before the dialog opens; only a sync that finishes sets it to true.
            m_OfflineSaveOk = false;
            m_SaveTimer.Enabled = true;
            WrapperMain.m_DbSaveForm.Enabled = true;
            WrapperMain.m_DbSaveForm.listBox1.Items.Clear();
            WrapperMain.m_DbSaveForm.listBox1.Items.Add(National.GetText("WRAPPER_SAVE_STARTED"));
            // Modal: the timer tick starts the sync, and its completion or failure closes the form
            // by setting its DialogResult.
            DialogResult res = WrapperMain.m_DbSaveForm.ShowDialog();
            // A transaction left pending after the dialog closes means the put outcome is unknown.
            // The connection is dropped and the user returns to login.
            if (m_StoredTransaction != -1)
            {
               WrapperMain.m_ActDevice = null;
               WrapperMain.m_ActCon = null;
               WrapperMain.StopCommunication();
               WrapperMain.SetMode(DbMode.Login);
            }
            if (res == DialogResult.Cancel)
            {
               // CancelChanges ends a transfer that is still running and reloads the file, so the
               // working copy returns to the saved state.
               CancelChanges();
               if (saveDone != null)
               {
                  saveDone(false);
               }
            }
            else
            {
               if (saveDone != null)
               {
                  saveDone(m_OfflineSaveOk);
               }
            }
            return;
         }
         // Plain offline mode: there is no device, so only the file is written.
         bool saved = StoreAndSave();
         if (saveDone != null)
         {
            saveDone(saved);
         }
      }


      /// <summary>
      /// Rolls back every unsaved edit of one data set. The undo events are raised even when that
      /// set is null.
      /// </summary>
      public static void Undo (bool local_db)
      {
         OnBeginUndo();
         if (local_db)
         {
            if (m_LocalDb != null)
            {
               m_LocalDb.RejectChanges();
            }
         }
         else
         {
            if (m_ActDb != null)
            {
               m_ActDb.RejectChanges();
            }
         }
         OnEndUndo();
      }


      private static void OnBeginUndo ()
      {
         if (BeginUndo != null)
         {
            BeginUndo();
         }
      }

      private static void OnEndUndo ()
      {
         if (EndUndo != null)
         {
            EndUndo();
         }
      }

      /// <summary>
      /// Disabling first makes the tick one-shot. Link rows are gathered before StoreChanges
      /// accepts the working copy, the file is written, and only then does the sync start with
      /// saving set.
      /// </summary>
      private static void m_SaveTimer_Tick (object sender, EventArgs e)
      {
         m_SaveTimer.Enabled = false;
         // Reads m_ActDb rows, so it must run before StoreAndSave accepts them.
         PutPrepareLinks();
         if (!StoreAndSave())
         {
            // A failed file write closes the save form as cancelled, which makes Save run
            // CancelChanges.
            WrapperMain.m_DbSaveForm.DialogResult = DialogResult.Cancel;
            return;
         }
         ChangesStart(true);
      }


      /// <summary>
      /// Completion callback given to DbSave. It shows any error in the current progress dialog or
      /// in a new one and tells m_SaveDoneDel the result.
      /// </summary>
      private static void SaveDone ()
      {
         // With no save object and no dialog, the save ended early and is reported as failed.
         if (m_Save == null && !m_ShowSaveProgress)
         {
            if (m_SaveDoneDel != null)
            {
               m_SaveDoneDel(false);
            }
            return;
         }
         if (m_Save != null)
         {
            string message;
            if (m_Save.m_Error != null)
            {
               message = National.GetText("WRAPPER_SENDING_CHANGES_FAILED") + "\n\n";
               string sMessage = m_Save.m_Error;
               // Known device error texts are replaced with localized messages.
               if (sMessage == "Command failed: DEFERRED_QUEUE_EXHAUSTED")
               {
                  message += National.GetText("WRAPPER_EXHAUSTED");
               }
               else if (m_Save.m_Error.Contains("REFERENCED_BY_FOREIGN_KEY"))
               {
                  message += National.GetText("REFERENCED_BY_FOREIGN_KEY");
               }
               else
               {
                  message += m_Save.m_Error;
               }
               // With the dialog shown, the error replaces its text and gets an OK button;
               // m_SaveDoneDel is not called here.
               if (m_ShowSaveProgress)
               {
                  WrapperMain.m_Progress.SetText(message, National.GetText("COMMON_OK"), false);
                  WrapperMain.m_Progress.SetBusyIndicatorVisible(false);
               }
               else
               {
                  WrapperMain.ShowProgress(message, "COMMON_OK", 0);
                  if (m_SaveDoneDel != null)
                  {
                     m_SaveDoneDel(false);
                  }
               }
            }
            else
            {
               if (m_ShowSaveProgress)
               {
                  // With the dialog, success only sets its Result to OK.
                  WrapperMain.m_Progress.Result = DialogResult.OK;
               }
               else
               {
                  if (m_CustomProgressBar != null)
                  {
                     m_CustomProgressBar.Visible = false;
                  }
                  // Without the dialog, a save that is not Finished reports false.
                  if (!m_Save.Finished)
                  {
                     if (m_SaveDoneDel != null)
                     {
                        m_SaveDoneDel(false);
                     }
                     return;
                  }

                  string error = m_Save.m_Error;
                  // The error is read before m_Save is cleared, so the callback gets the result of
                  // this save.
                  m_Save = null;

                  if (m_SaveDoneDel != null)
                  {
                     m_SaveDoneDel(error == null);
                  }
               }
            }
         }
      }


      /// <summary>
      /// Lets other code announce a new data set to the OnDataSetCreated subscribers.
      /// </summary>
      public static void DataSetCreated (DbDataSet data_set, bool local_db, DbDataSetType type)
      {
         if (OnDataSetCreated != null)
         {
            OnDataSetCreated(data_set, local_db, type);
         }
      }


      /// <summary>
      /// Sets the auto-update flag of one non-key column and keeps the table's ColumnChanged
      /// handler attached only while at least one non-key column has the flag.
      /// </summary>
      public static void SetAutoUpdateColumn (DbDataSet data_set, string tab_name, string column_name, bool val)
      {
         DbDataTable tab = data_set.FindTable(tab_name);
         if (tab == null)
         {
            return;
         }

         // Odstranim eventhander
         tab.ColumnChanged -= new DataColumnChangeEventHandler(tab.tab_ColumnChanged);

         if (tab == null)
         {
            return;
         }
         int ind = tab.Columns.IndexOf(column_name);
         if (ind < 0)
         {
            return;
         }

         DbDataColumn di = tab.Columns[ind] as DbDataColumn;
         if (di == null)
         {
            return;
         }
         // Primary-key columns never become auto-update.
         if (!di.m_Pk)
         {
            di.m_AutoUpdate = val;
         }

         // Pro vsechny sloupce vyhledam ty, ktere maji AutoUpdate
         // Pokud najdu nejaky hned ukoncuji a nastavim event-handler
         foreach (DbDataColumn col in tab.Columns)
         {
            // One flagged column is enough to attach the handler, so the loop stops at the first
            // one.
            if (col.m_AutoUpdate && !col.m_Pk)
            {
               tab.ColumnChanged += new DataColumnChangeEventHandler(tab.tab_ColumnChanged);
               return;
            }
         }
      }


      /// <summary>
      /// In OfflineConnected mode, edits already folded into m_StoredChanges count as changes too.
      /// With localDb true the local database is checked as well; false checks the device side
      /// only. m_ActDb must exist.
      /// </summary>
      public static bool HasChanges (bool localDb)
      {
         bool actDbHasChanges = m_ActDb.HasChanges();
         if (WrapperMain.Mode == DbMode.OfflineConnected && !actDbHasChanges && m_StoredChanges != null)
         {
            foreach (DataTable table in m_StoredChanges.Tables)
            {
               if (table.Rows.Count > 0)
               {
                  actDbHasChanges = true;
                  break;
               }
            }
         }
         if (!localDb)
         {
            return actDbHasChanges;
         }

         bool localDbHasChanges = false;
         if (m_LocalDb != null)
         {
            localDbHasChanges = m_LocalDb.HasChanges();
         }
         return actDbHasChanges || localDbHasChanges;
      }


      public static bool CheckSaved ()
      {
         return CheckSaved(true, true, null);
      }


      public static bool CheckSaved (bool showSavePrompt)
      {
         return CheckSaved(showSavePrompt, true, null);
      }


      /// <summary>
      /// Callback that CheckSaved passes to Save; the wait loops poll the flag it sets.
      /// </summary>
      public static void CheckSavedDone (bool result)
      {
         m_CheckSavedDone = true;
         m_CheckSavedDoneResult = result;
      }


      /// <summary>
      /// Asks whether to save unsaved work and saves it. Returns false when the user cancels or a
      /// waited-for save fails. Returns true when nothing needed saving, the user declined, or the
      /// save was handed off without waiting.
      /// </summary>
      public static bool CheckSaved (bool showSavePrompt = true, bool showDialogProgress = true, WrapperBoolDel done = null)
      {
         WrapperBoolDel saveDone = done;
         // With saving disabled, the check reports success so callers that close or switch never
         // stay blocked.
         if (!m_SaveEnabled)
         {
            // ochrana pred zablokovanim v pripade kdy je ulozeni zakazane
            return true;
         }

         if (m_ActDb == null || WrapperMain.Mode == DbMode.Login)
         {
            return true;
         }

         // Validated before the change check, so an edit still in the focused field counts.
         ValidateFocusedField();
         bool actDbHasChanges = m_ActDb.HasChanges();
         if (WrapperMain.Mode == DbMode.OfflineConnected && !actDbHasChanges && m_StoredChanges != null)
         {
            foreach (DataTable table in m_StoredChanges.Tables)
            {
               if (table.Rows.Count > 0)
               {
                  actDbHasChanges = true;
                  break;
               }
            }
         }
         bool local_need_save = false;
         if (m_LocalDb != null)
         {
            local_need_save = m_LocalDb.HasChanges();
         }

         if (actDbHasChanges || local_need_save)
         {
            DialogResult result = DialogResult.Yes;
            if (showSavePrompt)
            {
               // Yes saves, No continues without saving and keeps the edits in memory, and any
               // other answer returns false.
               result = new DbSaveChanges().ShowDialog();
            }
            if (result == DialogResult.Yes)
            {
               if (showDialogProgress)
               {
                  if (actDbHasChanges)
                  {
                     m_CheckSavedDone = false;
                     m_CheckSavedDoneResult = false;
                     // CheckSavedDone may already have run before Save returns, as it does on the
                     // offline paths; the loop below then ends on its first pass.
                     Save(false, true, CheckSavedDone);
                     // The code waits at most about 30000 iterations of 1 ms plus message pumping,
                     // roughly 30 s or more. On timeout the last result, false, is returned; after
                     // a device save that worked, the local changes are saved next.
                     for (int p = 0; p < 30000; p++)
                     {
                        // Pumping messages keeps the window responsive while this method waits.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                        if (m_CheckSavedDone)
                        {
                           break;
                        }
                     }
                     if (!m_CheckSavedDoneResult)
                     {
                        return false;
                     }
                  }

                  // The local save runs only after a device save that succeeded, or when only
                  // local data changed.
                  if (local_need_save)
                  {
                     m_CheckSavedDone = false;
                     m_CheckSavedDoneResult = false;
                     Save(true, true, CheckSavedDone);
                     for (int p = 0; p < 30000; p++)
                     {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                        if (m_CheckSavedDone)
                        {
                           break;
                        }
                     }
                     return m_CheckSavedDoneResult;
                  }
               }
               else
               {
                  if (actDbHasChanges)
                  {
                     // Without the dialog nothing is waited for: the device save runs first, and
                     // its callback starts the local save only after success.
                     SaveWithoutDialogProgress(false, 
                        delegate (bool ret) 
                        {
                           if (!ret)
                           {
                              if (saveDone != null)
                              {
                                 saveDone(false);
                              }
                           }
                           else
                           {
                              if (local_need_save)
                              {
                                 SaveWithoutDialogProgress(true, saveDone);
                              }
                              else
                              {
                                 if (saveDone != null)
                                 {
                                    saveDone(true);
                                 }
                              }
                           }
                        });
                  }
                  else if (local_need_save)
                  {
                     Save(true, false, saveDone);
                  }
               }
               
               // True here means the save was started, not that it has succeeded.
               return true;
            }
            else if (result == DialogResult.No)
            {
               return true;
            }
            return false;
         }
         else
         {
            if (saveDone != null)
            {
               saveDone(true);
            }
            return true;
         }
      }

      /// <summary>
      /// These five route DbSave's progress calls to the custom bar when one is set, and otherwise
      /// to the shared progress dialog.
      /// </summary>
      private static void SetProgressBarValue (int value)
      {
         if (m_CustomProgressBar == null)
         {
            WrapperMain.m_Progress.SetProgressBarValue(value);
         }
         else
         {
            m_CustomProgressBar.Value = value;
         }
      }

      private static void SetProgressBarMaximum (int value)
      {
         if (m_CustomProgressBar == null)
         {
            WrapperMain.m_Progress.SetProgressBarMaximum(value);
         }
         else
         {
            m_CustomProgressBar.Maximum = value;
         }
      }

      private static int GetProgressBarMaximum ()
      {
         if (m_CustomProgressBar == null)
         {
            return WrapperMain.m_Progress.GetProgressBarMaximum();
         }
         return m_CustomProgressBar.Maximum;
      }

      private static int GetProgressBarValue ()
      {
         if (m_CustomProgressBar == null)
         {
            return WrapperMain.m_Progress.GetProgressBarValue();
         }
         return m_CustomProgressBar.Value;
      }

      private static void IncProgressBarValue ()
      {
         if (m_CustomProgressBar == null)
         {
            WrapperMain.m_Progress.IncProgressBarValue();
         }
         else
         {
            m_CustomProgressBar.Value++;
         }
      }

      #endregion


      #region Refresh

      /// <summary>
      /// Applies a device delete notification to a loaded table by primary key. Every record is
      /// read into one scratch row that is never added to the table.
      /// </summary>
      private static void NotifyDelete (DbDataTable table, List<byte[]> list)
      {
         if (list == null)
         {
            return;
         }

         DataRow row = table.NewRow();
         foreach (byte[] record in list)
         {
            Deserialize(row, record, null);
            DataRow vrow = DbPrimaryKey.FindRow(row, true);
            if (vrow != null)
            {
               switch (vrow.RowState)
               {
               // A delete notification for a locally added row is ignored, so the local insert
               // survives. For a row the user already deleted, accepting the delete drops the
               // pending change, because the server already removed the row.
               case DataRowState.Added:
                  break;
               case DataRowState.Deleted:
                  vrow.AcceptChanges();
                  break;
               case DataRowState.Unchanged:
               case DataRowState.Modified:
                  // Delete followed by AcceptChanges removes the row at once, so the local edits
                  // of a Modified row are discarded.
                  vrow.Delete();
                  vrow.AcceptChanges();
                  break;
               }
            }
         }
      }


      /// <summary>
      /// A table loaded by key gives merged rows m_PkCount as their __pp; in other states they get
      /// 0.
      /// </summary>
      private static void NotifyModify (DbDataTable table, List<byte[]> list)
      {
         if (table.m_LoadState == EDbLoadState.Some)
         {
            ReplaceRows(table, list, table.m_PkCount, null);
         }
         else
         {
            ReplaceRows(table, list, 0, null);
         }
      }


      /// <summary>
      /// Handles an insert, modify or delete notification for one table. Tables never loaded ignore
      /// it. With no read running it is merged at once; otherwise it is queued.
      /// </summary>
      private static void NotifyRecieved ()
      {
         DbScheme scheme = GetScheme(DbExternal.m_LocalDb);
         DbDataSet db = GetDataSet(DbExternal.m_LocalDb);

         if (scheme == null || db == null)
         {
            return;
         }

         // The notification's m_Ref is the table id in the scheme.
         DbDataTable table = scheme.GetTableById(DbExternal.m_Ref, db);
         if (table == null || table.m_LoadState == EDbLoadState.None)
         {
            return;
         }

         m_NotifyTable = table;
         if (table.m_Con == null)
         {
            if (DbExternal.m_Event == EDbEvent.NotifyDelete)
            {
               NotifyDelete(table, DbExternal.m_Bytes);
            }
            else
            {
               NotifyModify(table, DbExternal.m_Bytes);
            }
         }
         else
         {
            // While a read is in flight, a notification cannot be merged without racing the
            // incoming rows. It is queued behind any earlier notifications but ahead of queued
            // reads, so notifications keep their arrival order and run before the next read.
            int ofs = 0;
            while (ofs < table.m_Cmds.Count &&
                   (table.m_Cmds[ofs].m_Type == DbCmdType.NotifyDelete || 
                    table.m_Cmds[ofs].m_Type == DbCmdType.NotifyModify))
            {
               ofs++;
            }
            DbCmd cmd;
            if (DbExternal.m_Event == EDbEvent.NotifyDelete)
            {
               cmd = new DbCmd(null, DbCmdType.NotifyDelete);
            }
            else
            {
               cmd = new DbCmd(null, DbCmdType.NotifyModify);
            }
            // The byte list is copied because DbExternal.m_Bytes belongs to the current event and
            // can be replaced by the next one.
            cmd.m_NotifyList = new List<byte[]>();
            if (DbExternal.m_Bytes != null)
            {
               foreach (byte[] rec in DbExternal.m_Bytes)
               {
                  cmd.m_NotifyList.Add(rec);
               }
            }
            // Inserted at the found offset, so the queue holds notifications first in arrival
            // order, then reads.
            table.m_Cmds.Insert(ofs, cmd);
         }
         m_NotifyTable = null;
      }


      /// <summary>
      /// Starts one queued command on a table. A read that needs the device leaves table.m_Con set,
      /// with a state naming the reply it expects; a read already satisfied, or a notification,
      /// leaves m_Con null, which CommandDone treats as finished at once.
      /// </summary>
      public static void ProcessCommand (DbDataTable table, DbCmd cmd)
      {
         switch (cmd.m_Type)
         {
         case DbCmdType.ReadRows:
            {
               // m_Con is set before the switch; branches that need no device work set it back to
               // null.
               DbCon con = new DbCon();
               con.m_Cmd = cmd;
               table.m_Con = con;
               switch (table.m_LoadState)
               {
               case EDbLoadState.None:
                  // Volatile tables are never subscribed: they are read in full and go straight to
                  // Volatile.
                  if (table.m_DbTable.Volatile)
                  {
                     Select(table, con, false);
                     table.m_LoadState = EDbLoadState.Volatile;
                     break;
                  }
                  // Other tables subscribe first; the subscribe reply then issues the select in
                  // ProcessCommandEvent.
                  con.m_State = DbConState.SubscribeRows;
                  con.m_ActWrapRef = DbExternal.Subscribe(table.m_LocalDb, table.GetIndex(), table.GetDbId());
                  break;
               case EDbLoadState.Volatile:
                  Select(table, con, true);
                  break;
               case EDbLoadState.Some:
                  // In Some state the loaded row for the requested key decides. With no row, or no
                  // Original version, it is read fresh. A stored __pp no larger than the requested
                  // partial count means it is already loaded far enough. Otherwise it is read
                  // again to replace.
                  DataRow[] rows = table.Select(cmd.m_Pk.m_Select,
                                                "",
                                                DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
                  if (rows.Length == 0 || !rows[0].HasVersion(DataRowVersion.Original))
                  {
                     Select(table, con, false);
                  }
                  else if ((byte)rows[0]["__pp", DataRowVersion.Original] <= cmd.m_Pk.m_PartialCount)
                  {
                     table.m_Con = null;
                  }
                  else
                  {
                     Select(table, con, true);
                  }
                  break;
               case EDbLoadState.Partial:
                  DataRow[] rows1 = null;
                  if (cmd.m_Pk.m_Select == null || cmd.m_Pk.m_Select.Length == 0)
                  {
                     // In Partial state only rows still marked __pp=1 lack columns. If none match,
                     // the request is already satisfied.
                     rows1 = table.Select("__pp=1",
                                         "",
                                         DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
                  }
                  else
                  {
                     rows1 = table.Select(cmd.m_Pk.m_Select + " AND __pp=1",
                                         "",
                                         DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
                  }
                  if (rows1.Length == 0)
                  {
                     table.m_Con = null;
                  }
                  else
                  {
                     Select(table, con, true);
                     // Reset after the request has been sent, so the reply is merged with pp 0 and
                     // the matching rows count as fully read.
                     cmd.m_Pk.m_PartialCount = 0;
                  }
                  break;
               case EDbLoadState.External:
               case EDbLoadState.All:
                  // External and All tables already hold every row, so nothing is read.
                  table.m_Con = null;
                  break;
               }
            }
            break;
         case DbCmdType.ReadColumns:
            {
               DbCon con = new DbCon();
               con.m_Cmd = cmd;
               table.m_Con = con;
               switch (table.m_LoadState)
               {
               case EDbLoadState.None:
                  if (table.m_DbTable.Volatile)
                  {
                     // Column reads send the column orders from the map, so only those columns
                     // come back.
                     con.m_ActWrapRef = DbExternal.SelectAll(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_Map.m_Orders);
                     con.m_State = DbConState.AddColumns;
                     table.m_LoadState = EDbLoadState.Volatile;
                     break;
                  }
                  con.m_State = DbConState.SubscribeColumns;
                  con.m_ActWrapRef = DbExternal.Subscribe(table.m_LocalDb, table.GetIndex(), table.GetDbId());
                  break;
               case EDbLoadState.Volatile:
                  con.m_ActWrapRef = DbExternal.SelectAll(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_Map.m_Orders);
                  con.m_State = DbConState.ReplaceColumns;
                  break;
               case EDbLoadState.Partial:
               case EDbLoadState.Some:
                  // After UpdateArrays, m_NeedLoad false ends the command without a request.
                  con.m_Cmd.m_Map.UpdateArrays(table);
                  if (!con.m_Cmd.m_Map.m_NeedLoad)
                  {
                     table.m_Con = null;
                  }
                  else
                  {
                     con.m_ActWrapRef = DbExternal.SelectAll(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_Map.m_Orders);
                     con.m_State = DbConState.ReplaceColumns;
                  }
                  break;
               case EDbLoadState.External:
               case EDbLoadState.All:
                  table.m_Con = null;
                  break;
               }
            }
            break;
         case DbCmdType.NotifyModify:
            NotifyModify(table, cmd.m_NotifyList);
            break;
         case DbCmdType.NotifyDelete:
            NotifyDelete(table, cmd.m_NotifyList);
            break;
         case DbCmdType.ReadPk:
            {
               DbCon con = new DbCon();
               con.m_Cmd = cmd;
               table.m_Con = con;
               con.m_State = DbConState.ReadPk;
               // A key read only returns keys; ProcessCommandEvent hands the first one to the
               // request.
               con.m_ActWrapRef = DbExternal.ReadPk(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_PkCount);
            }
            break;


         }
      }


      private static void CommandDone (DbDataTable table)
      {
         CommandDone(table, null);
      }


      /// <summary>
      /// Finishes the running read, then pulls queued commands off the front one at a time.
      /// Commands that complete synchronously (m_Con left null) are reported at once. The loop
      /// stops at the first command that started a device request, and that command's completion
      /// re-enters here.
      /// </summary>
      private static void CommandDone (DbDataTable table, string error)
      {
         // Pokud po commandu byl load prerusen
         if (table.m_Con != null)
         {
            // The request is told of completion, with any error, before its connection is
            // released.
            if (table.m_Con.m_Cmd.m_Request != null)
            {
               table.m_Con.m_Cmd.m_Request.CommandDone(error);
            }
            table.m_Con = null;
         }
         // Vyholi po jednomu command dokud neni volna obsluha
         // V pripade pozadavku na load rusi vse dokud nenajde load
         while (table.m_Cmds.Count > 0)
         {
            DbCmd cmd = table.m_Cmds[0];
            table.m_Cmds.RemoveAt(0);
            // The next command starts right away; a read that needs the device stops the loop
            // until its reply arrives.
            ProcessCommand(table, cmd);
            if (table.m_Con == null)
            {
               if (cmd.m_Request != null)
               {
                  cmd.m_Request.CommandDone(null);
               }
            }
            else
            {
               break;
            }
         }
      }


      static bool CheckDoEventsInterval (int reqCount)
      {
         // Every 10th request checks the progress dialog for cancel and pumps messages. Cancel
         // switches to login and returns false.
         if (reqCount % m_DoEventsInterval == 0)
         {
            if (WrapperMain.m_Progress.Result == System.Windows.Forms.DialogResult.Cancel)
            {
               WrapperMain.SetMode(DbMode.Login);
               return false;
            }
            Application.DoEvents();
         }
         return true;
      }


      /// <summary>
      /// Routes a device reply to the table whose index is the user ref, and only when it answers
      /// that table's current request. An error ends the command with that error; otherwise the
      /// connection state decides how the bytes are merged and what follows.
      /// </summary>
      private static void ProcessCommandEvent ()
      {
         DbDataSet set = GetDataSet(DbExternal.m_LocalDb);
         if (set == null)
         {
            return;
         }

         if (DbExternal.m_UserRef < 0 || DbExternal.m_UserRef >= set.Tables.Count)
         {
            return;
         }

         DbDataTable table = (DbDataTable)set.Tables[DbExternal.m_UserRef];
         if (table.m_Con == null)
         {
            return;
         }
         DbCon con = table.m_Con;

         // A reply to an older request of the same table is ignored.
         if (con.m_ActWrapRef != DbExternal.m_Ref)
         {
            return;
         }

         if (DbExternal.m_Error != null)
         {
            // A NO_SUCH_KEY reply for a single-key read is remembered in m_EmptyKeys, so the same
            // empty key is not requested again while the table stays in Some state.
            if (DbExternal.m_Error == DbExternal.ErrNoSuchKey &&
                table.m_LoadState == EDbLoadState.Some &&
                table.m_Con != null &&
                table.m_Con.m_Cmd != null &&
                table.m_Con.m_Cmd.m_Pk != null)
            {
               string key = table.m_Con.m_Cmd.m_Pk.m_Def;
               if (!table.m_EmptyKeys.ContainsKey(key))
               {
                  table.m_EmptyKeys.Add(key, 0);
               }
            }

            CommandDone(table, DbExternal.m_Error);
            return;
         }

         switch (table.m_Con.m_State)
         {
         // The subscribe reply leads straight into the row select, and the table counts as Some
         // from here; an all-rows reply later raises it to All.
         case DbConState.SubscribeRows:
            Select(table, con, false);
            table.m_LoadState = EDbLoadState.Some;
            break;
         case DbConState.SubscribeColumns:
            // Column subscribe replies issue the column select, and the rows arrive in AddColumns.
            con.m_ActWrapRef = DbExternal.SelectAll(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_Map.m_Orders);
            con.m_State = DbConState.AddColumns;
            break;
         case DbConState.AddRowsAll:
            con.m_Cmd.m_Request.m_StartTime = DateTime.Now;
            if (table.m_LoadState != EDbLoadState.Volatile)
            {
               table.m_LoadState = EDbLoadState.All;
            }
            else
            {
               // Volatile tables never reach All. Each full read starts a new generation number
               // instead, and stale rows are purged against it.
               m_VolatileId++;
            }
            // A full read answers every key, so the remembered empty keys no longer apply.
            table.m_EmptyKeys.Clear();
            // pp 0 marks the rows as complete; the column reads below use 1 instead.
            AddRows(table, 0, null);
            CommandDone(table);
            break;
         case DbConState.AddRowsSome:
            table.m_LoadState = EDbLoadState.Some;
            if (DbExternal.m_Bytes != null && DbExternal.m_Bytes.Count != 0)
            {
               // Rows read by key keep the request's partial count as their __pp.
               AddRows(table, con.m_Cmd.m_Pk.m_PartialCount, null);
            }
            else
            {
               // An empty answer for a key is remembered in the same way as a NO_SUCH_KEY error.
               if (table.m_Con != null && table.m_Con.m_Cmd != null && table.m_Con.m_Cmd.m_Pk != null)
               {
                  string key = table.m_Con.m_Cmd.m_Pk.m_Def;
                  if (!table.m_EmptyKeys.ContainsKey(key))
                  {
                     table.m_EmptyKeys.Add(key, 0);
                  }
               }
            }
            CommandDone(table);
            break;
         case DbConState.ReplaceRowsAll:
            if (table.m_LoadState != EDbLoadState.Volatile)
            {
               table.m_LoadState = EDbLoadState.All;
            }
            else
            {
               m_VolatileId++;
            }
            table.m_EmptyKeys.Clear();
            ReplaceRows(table, DbExternal.m_Bytes, 0, null);
            // Do volatile tabulek se ridim i podle __volid
            if (table.m_DbTable.Volatile)
            {
               // Volatile tables are refreshed by generation. Every row received in this read was
               // stamped with the new m_VolatileId by ReplaceRows, so any row still carrying an
               // older id no longer exists on the device and is dropped.
               DataRow[] rows = table.Select("__volid<>" + m_VolatileId);
               if (rows != null && rows.Length != 0)
               {
                  foreach (DataRow row in rows)
                  {
                     row.Delete();
                  }
                  table.AcceptChanges();
               }
            }
            CommandDone(table);
            break;
         case DbConState.ReplaceRowsSome:
            ReplaceRows(table, DbExternal.m_Bytes, con.m_Cmd.m_Pk.m_PartialCount, null);
            // A key read that has filled the last partial row completes the table.
            if (table.m_LoadState == EDbLoadState.Partial)
            {
               if (table.Select("__pp=1",
                               "",
                               DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length == 0)
               {
                  table.m_LoadState = EDbLoadState.All;
                  table.m_EmptyKeys.Clear();
               }
            }
            CommandDone(table);
            break;
         case DbConState.AddColumns:
            // A column read turns the table Partial, and every new row gets __pp 1 because it
            // carries only the mapped columns.
            table.m_EmptyKeys.Clear();
            if (table.m_LoadState != EDbLoadState.Volatile)
            {
               table.m_LoadState = EDbLoadState.Partial;
               con.m_Cmd.m_Map.UpdatePresent(table);
            }
            AddRows(table, 1, con.m_Cmd.m_Map.m_Ids);
            CommandDone(table);
            break;
         case DbConState.ReplaceColumns:
            if (table.m_LoadState != EDbLoadState.Volatile)
            {
               // The Some-to-Partial conversion must be captured before m_LoadState is
               // overwritten. Rows loaded by key are then marked fully read (pp 0), while rows
               // about to arrive by column stay marked 1.
               bool convert_to_partial = table.m_LoadState == EDbLoadState.Some;
               table.m_LoadState = EDbLoadState.Partial;
               table.m_EmptyKeys.Clear();
               con.m_Cmd.m_Map.UpdatePresent(table);
               if (table.m_LoadState == EDbLoadState.Partial && convert_to_partial)
               {
                  SetPP(table, 0);
               }
            }
            ReplaceRows(table, DbExternal.m_Bytes, 1, con.m_Cmd.m_Map.m_Ids);
            // Once no row is still marked __pp=1, every column of every row is present, so the
            // table is promoted to All and the list of known-missing keys is no longer needed.
            if (table.m_LoadState == EDbLoadState.Partial)
            {
               if (table.Select("__pp=1",
                               "",
                               DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length == 0)
               {
                  table.m_LoadState = EDbLoadState.All;
                  table.m_EmptyKeys.Clear();
               }
            }
            CommandDone(table);
            break;
         case DbConState.ReadPk:
            // The first returned key and the requested count are stored on the request for its
            // owner.
            if (con.m_Cmd.m_Request != null)
            {
               if (DbExternal.m_Bytes != null && DbExternal.m_Bytes.Count > 0)
               {
                  con.m_Cmd.m_Request.m_Pk = DbExternal.m_Bytes[0];
                  con.m_Cmd.m_Request.m_PkCount = con.m_Cmd.m_PkCount;
               }
            }
            CommandDone(table);
            break;
         // No work is tied to these states here.
         case DbConState.NotifyModify:
            break;
         case DbConState.NotifyDelete:
            break;
         }
      }


      /// <summary>
      /// Issues the device read that matches the key scope and sets the state in which the reply
      /// will be handled; replace chooses ReplaceRows over AddRows for merging.
      /// </summary>
      private static void Select (DbDataTable table, DbCon con, bool replace)
      {
         switch (con.m_Cmd.m_Pk.m_Affect)
         {
         case EDbPkAffect.All:
            con.m_ActWrapRef = DbExternal.SelectAll(table.m_LocalDb, table.GetIndex(), table.GetDbId(), null);
            if (!replace)
            {
               con.m_State = DbConState.AddRowsAll;
            }
            else
            {
               con.m_State = DbConState.ReplaceRowsAll;
            }
            break;
         case EDbPkAffect.One:
            con.m_ActWrapRef = DbExternal.SelectKey(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_Pk.m_Bin);
            if (!replace)
            {
               con.m_State = DbConState.AddRowsSome;
            }
            else
            {
               con.m_State = DbConState.ReplaceRowsSome;
            }
            break;
         case EDbPkAffect.Some:
            con.m_ActWrapRef = DbExternal.SelectKeys(table.m_LocalDb, table.GetIndex(), table.GetDbId(), con.m_Cmd.m_Pk.m_Bin, con.m_Cmd.m_Pk.m_PartialCount);
            if (!replace)
            {
               con.m_State = DbConState.AddRowsSome;
            }
            else
            {
               con.m_State = DbConState.ReplaceRowsSome;
            }
            break;
         }
      }


      /// <summary>
      /// Adds each record of the current reply as an accepted row with __pp set to pp; map limits
      /// which columns are read.
      /// </summary>
      private static void AddRows (DbDataTable table, int pp, int[] map)
      {
         if (DbExternal.m_Bytes != null)
         {
            int pp_ind = table.Columns.IndexOf("__pp");
            // Rows inserted before the first read are in the table already: they are not added twice.
            bool held = table.Rows.Count != 0;
            foreach (var rec in DbExternal.m_Bytes)
            {
               // A fresh row per record is needed, because each one is added to the table.
               DataRow row = table.NewRow();
               Deserialize(row, rec, map);
               if (held && DbPrimaryKey.FindRow(row, true) != null)
                  continue;
               row[pp_ind] = pp;
               table.Rows.Add(row);
               // Accepted at once so received rows never count as unsaved edits.
               row.AcceptChanges();
            }
         }
      }


      /// <summary>
      /// Writes pp into __pp of every row without turning server data into user edits. Each row
      /// state needs its own sequence so that Original and Current keep their values apart from
      /// __pp.
      /// </summary>
      private static void SetPP (DbDataTable table, int pp)
      {
         int pp_ind = table.Columns.IndexOf("__pp");
         DataRow helper = null;
         int cols = table.Columns.Count;

         // __pp is read-only outside these merge routines and is unlocked only for the loop.
         table.Columns[pp_ind].ReadOnly = false;
         foreach (DataRow row in table.Rows)
         {
            switch (row.RowState)
            {
            case DataRowState.Unchanged:
               row[pp_ind] = pp;
               row.AcceptChanges();
               break;
            case DataRowState.Added:
               // An Added row has no Original version, so __pp is just set.
               row[pp_ind] = pp;
               break;
            // A Deleted row has no Current version to write to. It is restored, stamped and
            // accepted, then deleted again so the pending delete is kept.
            case DataRowState.Deleted:
               row.RejectChanges();
               row[pp_ind] = pp;
               row.AcceptChanges();
               row.Delete();
               break;
            // Modified rows cannot have __pp changed directly without losing which values were the
            // user's edits. The current values are parked in helper, the row is rolled back, __pp
            // is set and accepted as the new original, and then the edits are reapplied on top.
            case DataRowState.Modified:
               if (helper == null)
               {
                  // One helper row is reused for every Modified row and is never added to the
                  // table.
                  helper = table.NewRow();
               }
               helper.BeginEdit();
               for (int p = 0; p < cols; p++)
               {
                  helper[p] = row[p];
               }
               helper[pp_ind] = pp;
               helper.EndEdit();
               row.RejectChanges();
               row[pp_ind] = pp;
               row.AcceptChanges();
               row.BeginEdit();
               for (int p = 0; p < cols; p++)
               {
                  // Read-only columns are skipped when the edits are reapplied, since they cannot
                  // be written.
                  if (!table.Columns[p].ReadOnly)
                  {
                     row[p] = helper[p];
                  }
               }
               row.EndEdit();
               break;
            }
         }
         table.Columns[pp_ind].ReadOnly = true;
      }


      /// <summary>
      /// Merges received records into a table by primary key while keeping local edits. New keys
      /// become accepted rows, and existing rows are refreshed according to their state. pp is the
      /// __pp for new rows; map limits the merge to those columns.
      /// </summary>
      private static void ReplaceRows (DbDataTable table, List<byte[]> list, int pp, int[] map)
      {
         if (list == null)
         {
            return;
         }

         int pp_ind = table.Columns.IndexOf("__pp");
         int vol_ind = table.Columns.IndexOf("__volid");
         DataRow newRow;
         DataRow outRow = null;
         int cols = table.Columns.Count;
         // __pp is normally read-only and is unlocked only for the duration of this merge. The
         // finally-like reset at the end must run on every path that returns normally.
         table.Columns[pp_ind].ReadOnly = false;
         // One spare row is reused for deserialising. It is replaced with a fresh NewRow only
         // after it has been inserted into the table, because a row cannot be added twice.
         newRow = table.NewRow();
         newRow[pp_ind] = pp;
         if (vol_ind >= 0)
         {
            newRow[vol_ind] = m_VolatileId;
         }

         foreach (byte[] mem in list)
         {
            Deserialize(newRow, mem, map);
            // The key lookup uses the deserialised row, so the key columns must be part of every
            // record, mapped or not.
            DataRow row = DbPrimaryKey.FindRow(newRow, true);
            // Pokud je zaznam novy vlozim ho do tabulky
            if (row == null)
            {
               newRow[pp_ind] = pp;
               if (vol_ind >= 0)
               {
                  newRow[vol_ind] = m_VolatileId;
               }
               table.Rows.Add(newRow);
               newRow.AcceptChanges();
               newRow = table.NewRow();
               newRow[pp_ind] = pp;
               if (vol_ind >= 0)
               {
                  newRow[vol_ind] = m_VolatileId;
               }
            }
            // Pokud zaznam existuje je treba se podivat na jeho stav, a pouze pokud je 
            // v Unchanged, a nebo v Deleted se pouziva nova deserializovana hodnota,
            // v pripade Modified se za pomoci sady dat z m_Orders pouzija data z db,
            // v pripade Added se vklada newRow, protoze tam zrejme existuje newRow v Deleted
            else
            {
               switch (row.RowState)
               {
               case DataRowState.Unchanged:
               case DataRowState.Deleted:
                  {
                     // A Deleted row is restored temporarily so its Original values can be
                     // refreshed, then deleted again. This keeps the pending delete against the
                     // new server values.
                     bool was_deleted = row.RowState == DataRowState.Deleted;
                     if (was_deleted)
                     {
                        row.RejectChanges();
                     }
                     row.BeginEdit();
                     if (map == null)
                     {
                        for (int p = 0; p < cols; p++)
                        {
                           if (!table.Columns[p].ReadOnly && !row[p].Equals(newRow[p]))
                           {
                              row[p] = newRow[p];
                           }
                        }
                     }
                     else
                     {
                        foreach (int p in map)
                        {
                           if (p >= 0 && p < table.m_Types.Count)
                           {
                              DbBasicType ti = table.m_Types[p];
                              // A type may span several columns, from m_StartIndex up to but not
                              // including m_EndIndex.
                              for (int p1 = ti.m_StartIndex; p1 < ti.m_EndIndex; p1++)
                              {
                                 if (!table.Columns[p1].ReadOnly && !row[p1].Equals(newRow[p1]))
                                 {
                                    row[p1] = newRow[p1];
                                 }
                              }
                           }
                        }
                     }
                     // __pp is a partial-load marker. In Some state the lower partial count wins.
                     // In Partial state only a full read (pp 0) clears the marker; 1 is never
                     // written back over it.
                     if (table.m_LoadState == EDbLoadState.Some)
                     {
                        // __pp is held as a byte. For example, a row at __pp 3 read again with pp
                        // 1 drops to 1, while pp 5 leaves it at 3.
                        if (pp < (byte)row[pp_ind])
                        {
                           row[pp_ind] = pp;
                        }
                     }
                     else if (table.m_LoadState == EDbLoadState.Partial)
                     {
                        if (pp == 0)
                        {
                           row[pp_ind] = 0;
                        }
                     }
                     row.EndEdit();
                     row.AcceptChanges();
                     if (was_deleted)
                     {
                        row.Delete();
                     }
                  }
                  break;
               // The row has local edits. The server values become the new Original version, while
               // the user's edits stay on top as Current. outRow holds the user's values first.
               // Any column the user did not touch (it equals the rolled-back original) takes the
               // server value instead, so only real local edits survive.
               case DataRowState.Modified:
                  // Vytvorim out row
                  if (outRow == null)
                  {
                     outRow = table.NewRow();
                  }
                  // Nejprve nactu data do out row
                  for (int p = 0; p < cols; p++)
                  {
                     outRow[p] = row[p];
                  }
                  // Rolluji do original
                  row.RejectChanges();
                  // Pak nactu original
                  row.BeginEdit();
                  if (map == null)
                  {
                     for (int p = 0; p < cols; p++)
                     {
                        if (!table.Columns[p].ReadOnly)
                        {
                           // For example, the user changed a column from A to B while the server
                           // now sends C. After the rollback the row holds A and outRow B, so B is
                           // kept on top of C. A column the user left at A takes C in outRow.
                           if (row[p].Equals(outRow[p]))
                           {
                              outRow[p] = newRow[p];
                           }
                           if (!row[p].Equals(newRow[p]))
                           {
                              row[p] = newRow[p];
                           }
                        }
                     }
                  }
                  else
                  {
                     foreach (int p in map)
                     {
                        if (p >= 0 && p < table.m_Types.Count)
                        {
                           DbBasicType ti = table.m_Types[p];
                           for (int p1 = ti.m_StartIndex; p1 < ti.m_EndIndex; p1++)
                           {
                              if (!table.Columns[p1].ReadOnly)
                              {
                                 if (row[p1].Equals(outRow[p1]))
                                 {
                                    outRow[p1] = newRow[p1];
                                 }
                                 if (!row[p1].Equals(newRow[p1]))
                                 {
                                    row[p1] = newRow[p1];
                                 }
                              }
                           }
                        }
                     }
                  }
                  if (table.m_LoadState == EDbLoadState.Some)
                  {
                     if (pp < (byte)row[pp_ind])
                     {
                        row[pp_ind] = pp;
                     }
                  }
                  else if (table.m_LoadState == EDbLoadState.Partial)
                  {
                     if (pp == 0)
                     {
                        row[pp_ind] = 0;
                     }
                  }
                  // outRow carries the merged __pp, so reapplying it below does not undo the
                  // marker.
                  outRow[pp_ind] = row[pp_ind];
                  if (vol_ind >= 0)
                  {
                     outRow[vol_ind] = m_VolatileId;
                  }
                  row.EndEdit();
                  // AcceptChanges commits the server values as the new Original. The
                  // BeginEdit/EndEdit that follows reapplies outRow, so the row ends up Modified
                  // against the fresh baseline.
                  row.AcceptChanges();
                  row.BeginEdit();
                  for (int p = 0; p < cols; p++)
                  {
                     if (!table.Columns[p].ReadOnly)
                     {
                        row[p] = outRow[p];

                     }
                  }
                  row.EndEdit();
                  break;
               // A locally added row has the same key as a server row. The server copy is added
               // and then deleted, so it sits as a Deleted row with Original values. The local
               // Added row stays pending, and a later save can see that the key already exists on
               // the device.
               case DataRowState.Added:
                  // Pokud Added nechavam newRow v noReadLocks aby mohl byt vlozen pozdeji
                  newRow[pp_ind] = pp;
                  if (vol_ind >= 0)
                  {
                     newRow[vol_ind] = m_VolatileId;
                  }
                  table.Rows.Add(newRow);
                  newRow.AcceptChanges();
                  newRow.Delete();
                  newRow = table.NewRow();
                  newRow[pp_ind] = pp;
                  if (vol_ind >= 0)
                  {
                     newRow[vol_ind] = m_VolatileId;
                  }
                  break;
               }
            }
         }
         // __pp is locked again once the whole list has been merged.
         table.Columns[pp_ind].ReadOnly = true;
      }

      #endregion


      #region Lokalni DB

      /// <summary>
      /// Uklada DB do souboru.
      /// </summary>
      /// <param name="show_progress">Zobrazit prubeh.</param>
      /// <returns></returns>
      public static bool SaveDb (bool show_progress)
      {
         // Writes the stored copy and the change set to the database file with header fields,
         // scheme, data and changes in the order LoadDb reads them. Returns false and shows a
         // message on any failure.
         Stream stream = null;
         XmlWriter writer = null;
         bool ok = true;
         string message = "";

         try
         {
            if (show_progress)
            {
               WrapperMain.ShowProgress("WRAPPER_SAVING_DB", null, SAVE_STEPS);
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // The database is written to a .tmp file and then swapped over the real one, so a
            // failure in the middle never leaves a truncated db file.
            stream = new FileStream(m_StoredFilename + ".tmp", FileMode.Create);
            writer = XmlWriter.Create(stream, settings);

            writer.WriteStartElement("Database");


            // Ulozim loginNr
            writer.WriteStartElement("LogNr");
            writer.WriteValue(m_StoredLogNr);
            writer.WriteEndElement();

            // Ulozi GUID
            writer.WriteStartElement("Guid");
            // The GUID is written in its default string form, which the Guid constructor in LoadDb
            // reads back.
            writer.WriteValue(m_StoredGuid.ToString());
            writer.WriteEndElement();

            // Ulozi Trasakci
            writer.WriteStartElement("Transaction");
            // The pending transaction is part of the header, so a save during an unfinished put
            // keeps it.
            writer.WriteValue(m_StoredTransaction.ToString());
            writer.WriteEndElement();

            // Ulozi informaci o verzi
            string stringVersion = WrapperMain.GetStringVersion();
            writer.WriteStartElement("Version");
            writer.WriteValue(stringVersion);
            writer.WriteEndElement();

            // Ulozim verzi do actualni dtb
            WrapperMain.SetActDbVersion(stringVersion);

            WrapperMain.AddProgress(1);

            // Ulozim schema
            writer.WriteStartElement("Scheme");
            XmlSerializer ser;
            ser = new XmlSerializer(typeof(DbScheme));
            // The scheme is written with XmlSerializer and read back by DbScheme.CreateFromXML in
            // LoadDbScheme.
            ser.Serialize(writer, m_StoredScheme);
            writer.WriteEndElement();

            WrapperMain.AddProgress(1);

            // Ulozim data
            writer.WriteStartElement("Data");
            foreach (DbDataTable table in m_StoredDb.Tables)
            {
               // Empty tables get no element, and LoadDbData then leaves them empty.
               if (table.Rows == null || table.Rows.Count == 0)
               {
                  continue;
               }
               // Every stored row needs an int in __page, since the cast below reads it directly.
               int page = table.Columns.IndexOf("__page");

               writer.WriteStartElement(table.TableName);
               foreach (DataRow row in table.Rows)
               {
                  writer.WriteStartElement("r");
                  // Each data row is stored as "page,value,value,..." in m_Types order. LoadDbData
                  // splits it on commas and expects exactly m_Types.Count + 1 fields, so the type
                  // ToString values must not contain commas.
                  writer.WriteValue((int)row[page]);
                  foreach (DbBasicType bt in table.m_Types)
                  {
                     writer.WriteString(",");
                     writer.WriteString(bt.ToString(row));
                  }

                  writer.WriteEndElement();
               }
               writer.WriteEndElement();
            }
            writer.WriteEndElement();

            WrapperMain.AddProgress(1);

            // Ulozim changes
            writer.WriteStartElement("Changes");
            foreach (DbDataTable table in m_StoredChanges.Tables)
            {
               if (table.Rows == null || table.Rows.Count == 0)
               {
                  continue;
               }
               int __state = table.Columns.IndexOf("__state");
               int __tc = table.Columns.IndexOf("__tc");

               writer.WriteStartElement(table.TableName);

               foreach (DataRow row in table.Rows)
               {
                  writer.WriteStartElement("r");
                  // Change rows are stored as "state[,tc],values..." with state i, u or d. The tc
                  // field is present only for tables that have __tc, and LoadDbChanges computes
                  // its field offset from the same rule.
                  writer.WriteString(row[__state].ToString());
                  if (__tc != -1)
                  {
                     writer.WriteString(",");
                     writer.WriteString(row[__tc].ToString());
                  }

                  foreach (DbBasicType bt in table.m_Types)
                  {
                     writer.WriteString(",");
                     // A backslash marks a column that was not changed (DBNull) in a change row.
                     // LoadDbChanges skips it, and rejects it for primary-key columns.
                     if (bt.m_StartIndex < 0 || (row[bt.m_StartIndex].GetType() == typeof(System.DBNull)))
                     {
                        writer.WriteString("\\");
                     }
                     else
                     {
                        writer.WriteString(bt.ToString(row));
                     }
                  }

                  writer.WriteEndElement();
               }
               writer.WriteEndElement();
            }
            writer.WriteEndElement();

            WrapperMain.AddProgress(1);

            writer.WriteEndElement();
            writer.Close();
            writer = null;
            stream.Close();
            stream = null;

            File.Delete(m_StoredFilename);
            // The rename is retried five times, 100 ms apart, presumably for a file that is
            // briefly held open elsewhere. The last failure is rethrown and reported as a save
            // error. Note that the old file has already been deleted at this point.
            for (int p = 0; p < 5; p++)
            {
               System.Threading.Thread.Sleep(100);
               try
               {
                  File.Move(m_StoredFilename + ".tmp", m_StoredFilename);
                  break;
               }
               catch (Exception e)
               {
                  if (p == 4)
                  {
                     throw e;
                  }
               }
            }
         }
         catch (Exception e)
         {
            ok = false;
            message = e.Message;
         }
         finally
         {
            if (writer != null)
            {
               writer.Close();
            }
            if (stream != null)
            {
               stream.Close();
            }
         }

         if (show_progress)
         {
            WrapperMain.HideProgress();
         }

         // Failures are reported to the user here, so callers only need the return value.
         if (!ok)
         {
            string text;
            try
            {
               text = String.Format(National.GetText("WRAPPER_CANNOT_SAVE_DB"), m_StoredFilename, message);
            }
            catch
            {
               text = National.GetText("WRAPPER_CANNOT_SAVE_DB");
            }
            MessageBox.Show(text, National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
         }

         return ok;
      }


      /// <summary>
      /// Rewrites only the Transaction element of the existing file, so the pending transaction is
      /// on disk before the commit is sent. Any error, or a file without that element, returns
      /// false.
      /// </summary>
      public static bool SaveTranToDb ()
      {
         try
         {
            XmlDocument xDoc = new XmlDocument();
            // External entity resolution is turned off while the db file is loaded.
            xDoc.XmlResolver = null;
            xDoc.Load(m_StoredFilename);
            XmlNode db_node = xDoc.SelectSingleNode("Database");
            if (db_node == null)
            {
               return false;
            }
            db_node = db_node.SelectSingleNode("Transaction");
            if (db_node == null)
            {
               return false;
            }

            db_node.InnerText = m_StoredTransaction.ToString();

            // Written beside the file and swapped in, as SaveDb does.
            xDoc.Save(m_StoredFilename + ".tmp");
            File.Delete(m_StoredFilename);
            File.Move(m_StoredFilename + ".tmp", m_StoredFilename);
         }
         catch
         {
            return false;
         }
         return true;
      }


      /// <summary>
      /// Nacita ulozenou mezi-DB z textoveho souboru.
      /// </summary>
      /// <param name="text">Text zobrazeny v prubehu.</param>
      /// <param name="checkVersion">Kontrolovat verzi.</param>
      /// <returns></returns>
      public static bool LoadDb (string text, bool checkVersion)
      {
         // A missing file creates an empty database, writes it and returns true.
         FileInfo fileInfo = new FileInfo(m_StoredFilename);
         string storagePath = Path.GetFullPath(WrapperMain.m_ActDevice.m_Storage);
         string message = "";
         if (fileInfo.Exists)
         {
            WrapperMain.ShowProgress(text == null ? "WRAPPER_LOADING_DB" : text, null, LOAD_STEPS);
         }
         else
         {
            WrapperMain.ShowProgress(text == null ? "WRAPPER_CREATING_DB" : text, null, 1 + SAVE_STEPS);
            if (!CreateDb())
            {
               return false;
            }
            WrapperMain.AddProgress(1);
            // The save result is not checked; SaveDb shows its own error.
            SaveDb(false);
            WrapperMain.HideProgress();
            return true;
         }

         if (WrapperMain.m_ActDevice.m_AutoSave)
         {
            // Auto-save keeps a dated copy when db.xml is older than the period in hours. The name
            // comes from the file's last write time, for example "2019-03-05 14-07.xml", so one
            // copy is made per minute of modification at most. Other xml files older than the
            // delete period in days are removed, and db.xml itself is never removed.
            if ((DateTime.Now - fileInfo.LastWriteTime).TotalHours >= WrapperMain.m_ActDevice.m_AutoSavePeriod)
            {
               DateTime lastWriteTime = fileInfo.LastWriteTime;
               string fname = String.Format(@"{0}\{1:D4}-{2:D2}-{3:D2} {4:D2}-{5:D2}.xml",
                  storagePath, lastWriteTime.Year, lastWriteTime.Month, lastWriteTime.Day, lastWriteTime.Hour, lastWriteTime.Minute);
               File.Copy(m_StoredFilename, fname, true);
            }
            DirectoryInfo di = new DirectoryInfo(storagePath);
            // Dated copies share the .xml extension, so the same scan finds them. ToUpper makes
            // the match on the main file name case-insensitive.
            foreach (FileInfo file in di.GetFiles("*.xml"))
            {
               if (file.Name.ToUpper() == "DB.XML")
               {
                  continue;
               }
               // Days counts whole days, so a file 1.9 days old has Days 1.
               if ((DateTime.Now - file.LastWriteTime).Days >= WrapperMain.m_ActDevice.m_AutoSaveDeletePeriod)
               {
                  file.Delete();
               }
            }
         }

         WrapperMain.AddProgress(1);

         Stream stream = null;
         XmlReader reader = null;
         bool ok = true;
         try
         {
            XPathDocument doc;
            XPathNavigator nav;

            OpenXmlDb(m_StoredFilename, out stream, out reader, out doc, out nav);

            // The navigator expects the children in the exact order SaveDb writes them: LogNr,
            // Guid, Transaction, optional Version, Scheme, Data, Changes. MoveToNext only moves
            // forward, so reordering either side breaks loading.
            if (!nav.MoveToChild("Database", ""))
            {
               throw new SystemException("Cannot find 'Database' keyword");
            }

            // Cteni LogNr
            if (!nav.MoveToChild("LogNr", ""))
            {
               throw new SystemException("Cannot find 'LogNr' keyword");
            }
            // ValueAsInt throws on text that is not a number, which the catch below turns into a
            // load error.
            m_StoredLogNr = nav.ValueAsInt;

            // Cteni Guid
            if (!nav.MoveToNext("Guid", ""))
            {
               throw new SystemException("Cannot find 'Guid' keyword");
            }
            m_StoredGuid = new Guid(nav.Value);

            // Cteni Transakce
            if (!nav.MoveToNext("Transaction", ""))
            {
               throw new SystemException("Cannot find 'Transaction' keyword");
            }
            m_StoredTransaction = nav.ValueAsInt;

            // Cteni informace o verzi
            string nErrText = null;
            // A missing or different version is not fatal. When checkVersion is set the user is
            // asked whether to load anyway. Without it, loading proceeds silently.
            if (!nav.MoveToNext("Version", ""))
            {
               nErrText = National.GetText("WRAPPER_DB_VER_NOT_DETECTED");
            }
            else
            {
               string sVerPC = WrapperMain.GetStringVersion();
               string sVerDB = nav.Value;
               if (sVerPC != sVerDB)
               {
                  nErrText = String.Format(National.GetText("WRAPPER_DB_VER_NOT_AGREE_TEXT"), sVerPC, sVerDB);
               }
            }

            // V pripade, ze verze se lisi se ptam ci to presto muzem zkusit nacist data.
            // Budou-li prislusne sloupecky existovat a budou-li se rovnat jejich typy tak v pohode data nactu.
            if (checkVersion && nErrText != null)
            {
               if (SolveVersionDialog(nErrText))
               { 
                  // The version dialog hid the progress, so it is shown again and the auto-save
                  // step already done is added back.
                  WrapperMain.ShowProgress(text == null ? "WRAPPER_LOADING_DB" : text, null, LOAD_STEPS);
                  WrapperMain.AddProgress(1);
               }
               else
               {
                  // Declining returns before the catch, so no error message is shown; the finally
                  // still closes the file.
                  return false;
               }
            }

            WrapperMain.AddProgress(1);



            // Cteni schematu
            if (!nav.MoveToNext("Scheme", ""))
            {
               throw new SystemException("Cannot find 'Scheme' keyword");
            }
            LoadDbScheme(nav, ref m_StoredScheme, ref m_StoredDb);

            WrapperMain.AddProgress(1);


            if (!nav.MoveToNext("Data", ""))
            {
               throw new SystemException("Cannot find 'Data' keyword");
            }
            LoadDbData(nav, m_StoredScheme, m_StoredDb);

            WrapperMain.AddProgress(1);


            // Cteni changes
            m_StoredChanges = m_StoredScheme.CreateDataSet(DbDataSetType.Changes);
            if (!nav.MoveToNext("Changes", ""))
            {
               throw new SystemException("Cannot find 'Changes' keyword");
            }
            LoadDbChanges(nav, m_StoredChanges);

            WrapperMain.AddProgress(1);


            // Only a restore after a failed sync replays buffered device notifications into the
            // stored copy before the working copy is rebuilt from it.
            if (text == "WRAPPER_RESTORING_DB")
            {
               SyncApplyNotify(false);
            }

            // Which branch CreateActDb takes depends on m_State, which callers such as
            // CancelChanges set to Connected before reloading.
            CreateActDb(false, ref m_ActDb, ref m_ActScheme, m_StoredDb, m_StoredScheme);

            WrapperMain.AddProgress(1);


            // Aplikuji changes
            if (!ApplyChanges(m_ActDb, m_StoredChanges))
            {
               throw new SystemException("Cannot apply changes");
            }

            WrapperMain.AddProgress(1);

         }
         catch (Exception e)
         {
            ok = false;
            message = e.Message;
         }
         finally
         {
            if (reader != null)
            {
               reader.Close();
            }
            if (stream != null)
            {
               stream.Close();
            }
         }

         WrapperMain.HideProgress();

         // On failure the user may start over with an empty database. A login import offers only
         // OK, so it always returns false here.
         if (!ok)
         {
            string text1;
            try
            {
               text1 = String.Format(National.GetText(text == "WRAPPER_LOGIN_IMPORTING" ? "WRAPPER_LOGIN_IMPORT_ERROR" : "WRAPPER_CANNOT_READ_DB"), m_StoredFilename, message);
            }
            catch
            {
               text1 = String.Format(National.GetText(text == "WRAPPER_LOGIN_IMPORTING" ? "WRAPPER_LOGIN_IMPORT_ERROR" : "WRAPPER_CANNOT_READ_DB"), m_StoredFilename, message);
            }

            if (MessageBox.Show(text1, National.GetText("COMMON_APP_NAME"), text == "WRAPPER_LOGIN_IMPORTING" ? 
                                                                                   MessageBoxButtons.OK : MessageBoxButtons.YesNo,
                                                                                   MessageBoxIcon.Hand) == DialogResult.Yes)
            {
               WrapperMain.ShowProgress("WRAPPER_CREATING_DB", null, 1 + SAVE_STEPS);
               if (!CreateDb())
               {
                  return false;
               }
               WrapperMain.AddProgress(1);

               SaveDb(false);
               WrapperMain.HideProgress();
               return true;
            }
            else
            {
               return false;
            }
         }
         return true;
      }


      public static DbDataSet LoadDb ()
      {
         return null;
      }

      /// <summary>
      /// Ptani se uzivateli jestli to pri verzi dat
      /// </summary>
      /// <param name="text"></param>
      /// <returns></returns>
      static bool SolveVersionDialog(string text)
      {
         DbYesNoForm form = new DbYesNoForm(National.GetText("WRAPPER_DB_VER_NOT_AGREE_TITLE"), text, false, DbYesNoFormImage.None);
         WrapperMain.HideProgress();
         WrapperMain.MainForm.Focus();
         form.ShowDialog();
         return (form.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes);
      }


      /// <summary>
      /// Rebuilds the working set from the stored set. While connected and use_old is set, tables
      /// that the stored set lacks but that have Db storage are copied from the previous working
      /// set together with their load state. Otherwise such tables stay empty.
      /// </summary>
      public static void CreateActDb (bool use_old, ref DbDataSet ActDb, ref DbScheme ActScheme, DbDataSet StoredDb, DbScheme StoredScheme)
      {
         DbDataSet oldDb = null;
         if (m_State == DbState.Connected)
         {
            if (use_old)
            {
               oldDb = ActDb;
            }
            // Connected: the device scheme stays and the set is built as ActConnected.
            ActDb = ActScheme.CreateDataSet(DbDataSetType.ActConnected);
         }
         else
         {
            ActScheme = StoredScheme;
            // Offline: the working copy shares the stored scheme object.
            ActDb = ActScheme.CreateDataSet(DbDataSetType.Act);
         }

         foreach (DbDataTable table in ActDb.Tables)
         {
            DbDataTable streytable = StoredDb.FindTable(table.TableName);
            if (streytable == null)
            {
               if (oldDb == null)
               {
                  continue;
               }
               streytable = oldDb.FindTable(table.TableName);
               if (streytable == null || streytable.m_DbTable.Storage != EDbStorageType.Db)
               {
                  continue;
               }
               table.m_LoadState = streytable.m_LoadState;
               // The empty-key list is shared with the old table, not copied.
               table.m_EmptyKeys = streytable.m_EmptyKeys;
            }

            // BeginLoadData suspends notifications, index maintenance and constraints while rows
            // are copied.
            table.BeginLoadData();
            foreach (DataRow row in streytable.Rows)
            {
               DataRow newrow = table.NewRow();
               int cols = newrow.ItemArray.Length;
               // The working table has an extra __tc original column at the end. It is excluded
               // from the positional copy and filled from the stored tc, or 0 when the stored
               // table has none.
               if (table.m_TcOrigIndex >= 0)
               {
                  cols--;
                  if (streytable.m_TcIndex >= 0)
                  {
                     newrow[table.m_TcOrigIndex] = row[streytable.m_TcIndex];
                  }
                  else
                  {
                     newrow[table.m_TcOrigIndex] = 0;
                  }
               }
               // Columns are copied by position, so the working and stored layouts must match up
               // to the last column.
               for (int p = 0; p < cols; p++)
               {
                  newrow[p] = row[p];
               }
               if (table.m_TcOrigIndex != -1 && streytable.m_TcIndex != -1)
               {
                  newrow[table.m_TcOrigIndex] = row[streytable.m_TcIndex];
               }

               table.Rows.Add(newrow);
            }
            table.EndLoadData();
            // AcceptChanges makes the copied rows the baseline, so they do not count as edits.
            table.AcceptChanges();
         }
      }


      /// <summary>
      /// Aplikuje rozdily na data.
      /// </summary>
      /// <param name="set"></param>
      /// <param name="StoredChanges"></param>
      /// <returns></returns>
      public static bool ApplyChanges (DbDataSet set, DbDataSet StoredChanges)
      {
         // Replays recorded offline changes onto a data set by primary key. Any inconsistency
         // returns false and leaves the set partly updated: an insert whose key exists, a delete
         // or update of a missing row, or an unknown state. The final AcceptChanges makes the
         // result the new baseline.
         foreach (DbDataTable table in StoredChanges.Tables)
         {
            if (table.Rows.Count > 0)
            {
               int __state = table.Columns.IndexOf("__state");
               if (__state < 0)
               {
                  return false;
               }

               DbDataTable dbTable = set.FindTable(table.TableName);
               if (dbTable == null)
               {
                  return false;
               }

               dbTable.BeginLoadData();

               foreach (DataRow row in table.Rows)
               {
                  DataRow dbRow = null;
                  // Nalezeni dbRow podle pk
                  dbRow = DbPrimaryKey.FindRow(dbTable, row, false);

                  char state = (char)row[__state];
                  switch (state)
                  {
                  case 'i':
                     {
                        if (dbRow != null)
                        {
                           return false;
                        }
                        dbRow = dbTable.NewRow();
                        foreach (DbBasicType ti in dbTable.m_Types)
                        {
                           if (ti.m_StartIndex >= 0)
                           {
                              // Only types with a column range are copied; the others keep their
                              // defaults.
                              for (int p = ti.m_StartIndex; p < ti.m_EndIndex; p++)
                              {
                                 dbRow[p] = row[p];
                              }
                           }
                        }
                        dbTable.Rows.Add(dbRow);
                     }
                     break;
                  case 'd':
                     {
                        if (dbRow == null)
                        {
                           return false;
                        }
                        dbRow.Delete();
                     }
                     break;
                  case 'u':
                     {
                        if (dbRow == null)
                        {
                           return false;
                        }
                        // Key columns are skipped because the row was found by them.
                        foreach (DbBasicType ti in dbTable.m_Types)
                        {
                           if (ti.m_DbColumn.PrimaryKey || ti.m_StartIndex < 0)
                           {
                              continue;
                           }
                           for (int p = ti.m_StartIndex; p < ti.m_EndIndex; p++)
                           {
                              // Kdyz je NULL, tak to hlasi zmenu, takze to kontroluju
                              if (row[p].GetType() != typeof(System.DBNull))
                              {
                                 dbRow[p] = row[p];
                              }
                           }
                        }
                     }
                     break;
                  default:
                     return false;
                  }
               }
               dbTable.EndLoadData();
            }
         }
         set.AcceptChanges();
         return true;
      }

      /// <summary>
      /// Ulozi zmeny do StoredChanges a StoredDb.
      /// </summary>
      internal static void StoreChanges ()
      {
         // Folds every pending edit of m_ActDb into m_StoredChanges, merging with earlier change
         // rows of the same key, then accepts the working copy. An insert over a pending delete
         // becomes an update; a delete over a pending insert drops both; a delete over an update
         // keeps only the delete.
         foreach (DbDataTable table in m_StoredChanges.Tables)
         {
            int __state = table.Columns.IndexOf("__state");
            if (__state < 0)
            {
               continue;
            }
            // __state is normally read-only; it is unlocked per table and locked again at the end.
            table.Columns[__state].ReadOnly = false;

            DbDataTable odb = m_ActDb.FindTable(table.TableName);
            if (odb == null)
            {
               continue;
            }

            table.BeginLoadData();
            foreach (DataRow row in odb.Rows)
            {
               switch (row.RowState)
               {
               case DataRowState.Added:
                  {
                     DataRow ch = DbPrimaryKey.FindRow(table, row, false);
                     bool addch = false;
                     if (ch == null)
                     {
                        ch = table.NewRow();
                        DbPrimaryKey.CopyPk(ch, row, DataRowVersion.Current);
                        ch[__state] = 'i';
                        addch = true;
                     }
                     else
                     {
                        if ((char)ch[__state] == 'd')
                        {
                           ch[__state] = 'u';
                        }
                        else
                        {
                           // Any other combination means the change set and the working copy
                           // disagree, and the exception stops the fold.
                           throw new SystemException("Bad state in changes database");
                        }
                     }
                     // Pouziti currentu kvuli ulozeni uvodnich zmen
                     foreach (DbBasicType ti in table.m_Types)
                     {
                        if (ti.m_DbColumn.PrimaryKey || ti.m_StartIndex < 0)
                        {
                           continue;
                        }
                        for (int p = ti.m_StartIndex; p < ti.m_EndIndex; p++)
                        {
                           // For an insert every non-key column is copied, so the change row holds
                           // the full record.
                           ch[p] = row[p];
                        }
                     }
                     if (addch)
                     {
                        table.Rows.Add(ch);
                     }
                  }
                  break;
               case DataRowState.Deleted:
                  {
                     // A deleted row has no Current values, so it is restored long enough to read
                     // its key, then deleted again.
                     row.RejectChanges();
                     DataRow ch = DbPrimaryKey.FindRow(table, row, false);
                     if (ch == null)
                     {
                        ch = table.NewRow();
                        DbPrimaryKey.CopyPk(ch, row, DataRowVersion.Current);
                        ch[__state] = 'd';
                        table.Rows.Add(ch);
                     }
                     else
                     {
                        char state = (char)ch[__state];
                        if (state == 'u')
                        {
                           ch[__state] = 'd';
                           foreach (DbBasicType ti in table.m_Types)
                           {
                              if (ti.m_DbColumn.PrimaryKey || ti.m_StartIndex < 0)
                              {
                                 continue;
                              }
                              for (int p = ti.m_StartIndex; p < ti.m_EndIndex; p++)
                              {
                                 // A delete needs no values, so the update's values are cleared to
                                 // DBNull.
                                 ch[p] = DBNull.Value;
                              }
                           }
                        }
                        else if (state == 'i')
                        {
                           // Deleting the change row of a pending insert means nothing is ever
                           // sent for this key.
                           ch.Delete();
                        }
                        else
                        {
                           throw new SystemException("Bad state in changes database");
                        }
                     }
                     // The working row is deleted again, so the AcceptChanges below removes it.
                     row.Delete();
                  }
                  break;
               case DataRowState.Modified:
                  {
                     DataRow ch = DbPrimaryKey.FindRow(table, row, false);
                     bool addch = false;
                     if (ch == null)
                     {
                        ch = table.NewRow();
                        DbPrimaryKey.CopyPk(ch, row, DataRowVersion.Current);
                        // A new update row starts with a null tc so it does not claim a counter
                        // value it never read.
                        if (table.m_TcIndex != -1)
                        {
                           ch[table.m_TcIndex] = DBNull.Value;
                        }
                        ch[__state] = 'u';
                        addch = true;
                     }
                     else
                     {
                        char state = (char)ch[__state];
                        if (state != 'u' && state != 'i')
                        {
                           throw new SystemException("Bad state in changes database");
                        }
                     }
                     bool realmod = false;
                     for (int p = 0; p < table.m_Types.Count; p++)
                     {
                        DbBasicType ti = table.m_Types[p];
                        if (ti.m_DbColumn.PrimaryKey || ti.m_StartIndex < 0)
                        {
                           continue;
                        }
                        bool modified = false;
                        for (int p1 = ti.m_StartIndex; p1 < ti.m_EndIndex; p1++)
                        {
                           // A type counts as modified when any of its columns differs from its
                           // Original value.
                           if (!row[p1, DataRowVersion.Current].Equals(row[p1, DataRowVersion.Original]))
                           {
                              modified = true;
                              realmod = true;
                              break;
                           }
                        }
                        if (modified)
                        {
                           if (ti.m_DbColumn.Group != 0)
                           {
                              // Projedu indexy a vratim se k zacatku
                              int g = ti.m_DbColumn.Group;
                              // A modified column that belongs to a group (Group != 0) drags the
                              // whole group into the change row. The index p is walked back to the
                              // first column of the group, every member is copied, and p is left
                              // on the last member so the outer loop's p++ continues after the
                              // group. For example, with groups [0,5,5,5,0] and a change at index
                              // 2, p walks back to 0, steps forward to 1, copies 1..3 and is left
                              // at 3.
                              while (p > 0 && table.m_Types[p].m_DbColumn.Group == g)
                              {
                                 p--;
                              }
                              // When the walk stops at index 0 and column 0 is not in the group,
                              // step forward to the first real member. If column 0 is in the
                              // group, p stays at 0.
                              if (table.m_Types[p].m_DbColumn.Group != g)
                              {
                                 // posunu se o krok zpet
                                 p++;
                              }
                              
                              // Zpracuju vsechny skupiny
                              while (p < table.m_Types.Count && table.m_Types[p].m_DbColumn.Group == g)
                              {
                                 ti = table.m_Types[p];
                                 for (int p1 = ti.m_StartIndex; p1 < ti.m_EndIndex; p1++)
                                 {
                                    ch[p1] = row[p1];
                                 }
                                 p++;
                              }
                              // Vratim se o krok zpet
                              p--;
                           }
                           else
                           {
                              for (int p1 = ti.m_StartIndex; p1 < ti.m_EndIndex; p1++)
                              {
                                 ch[p1] = row[p1];
                              }
                           }
                        }
                     }
                     // A Modified row whose values all equal the originals adds no change row.
                     if (addch && realmod)
                     {
                        table.Rows.Add(ch);
                     }
                  }
                  break;

               }
            }
            table.EndLoadData();
            // Accepting makes the merged change rows the baseline, which SaveDb then writes.
            table.AcceptChanges();
            table.Columns[__state].ReadOnly = true;
         }

         m_ActDb.AcceptChanges();
      }


      /// <summary>
      /// Opens the file and builds an in-memory XPath document; callers must close the returned
      /// stream and reader.
      /// </summary>
      public static void OpenXmlDb (string FileName, out Stream DbStream, out XmlReader DbXmlReader, out XPathDocument XDoc, out XPathNavigator XNav)
      {
         // FileMode.Open throws when the file does not exist.
         DbStream = new FileStream(FileName, FileMode.Open);
         DbXmlReader = XmlReader.Create(DbStream);
         XDoc = new XPathDocument(DbXmlReader);
         XNav = XDoc.CreateNavigator();
      }


      /// <summary>
      /// Reads the Scheme element's child as a DbScheme and creates an empty Stored set from it.
      /// The navigator ends back on the Scheme element, ready for the next MoveToNext.
      /// </summary>
      public static void LoadDbScheme (XPathNavigator nav, ref DbScheme StoredScheme, ref DbDataSet StoredDb)
      {
         if (nav != null)
         {
            nav.MoveToFirstChild();
            StoredScheme = DbScheme.CreateFromXML(nav.ReadSubtree());
            StoredDb = StoredScheme.CreateDataSet(DbDataSetType.Stored);

            if (!nav.MoveToParent())
            {
               throw new SystemException("Cannot find parent");
            }
         }
      }


      /// <summary>
      /// Reads every table element under Data into StoredDb. Unknown tables, a missing __page,
      /// wrong field counts or values that do not parse throw. The navigator ends back on Data.
      /// </summary>
      public static void LoadDbData (XPathNavigator nav, DbScheme StoredScheme, DbDataSet StoredDb)
      {
         if (nav != null && nav.MoveToFirstChild())
         {
            do
            {
               // Vyhledam tabulku a page col
               DbDataTable table = StoredDb.FindTable(nav.Name);
               if (table == null)
               {
                  throw new SystemException("Cannot find table");
               }
               int page = table.Columns.IndexOf("__page");
               if (page < 0)
               {
                  throw new SystemException("Cannot find page");
               }

               // Nactu vsechny radky
               if (nav.MoveToChild("r", ""))
               {
                  do
                  {
                     // Nactu hodnoty radku a vytvorim split
                     string[] vals = nav.Value.Split(',');
                     // For example, a table with three types expects four fields: the page
                     // followed by three values.
                     if (vals.Length != table.m_Types.Count + 1)
                     {
                        throw new SystemException("Invalid data len");
                     }
                     // Vytvorim nove DataRow a rozparsuju hodnoty ulozene v promennych
                     DataRow row = table.NewRow();
                     row[page] = int.Parse(vals[0]);
                     for (int p = 0; p < table.m_Types.Count; p++)
                     {
                        if (!table.m_Types[p].Parse(row, vals[p + 1]))
                        {
                           throw new SystemException(String.Format("Type parsing error in {0}[{1}]", table.TableName, table.m_Types[p].m_DbColumn.Name));
                        }
                     }
                     table.Rows.Add(row);
                     // Accepted so the loaded rows are the baseline rather than new rows.
                     row.AcceptChanges();
                  }
                  while (nav.MoveToNext("r", ""));

                  // Vraceni se do parentu
                  if (!nav.MoveToParent())
                  {
                     throw new SystemException("Cannot move to parent");
                  }
               }
            }
            while (nav.MoveToNext());

            // Vraceni se do parentu
            if (!nav.MoveToParent())
            {
               throw new SystemException("Cannot move to parent");
            }
         }
      }


      /// <summary>
      /// Same pattern as LoadDbData for the Changes element, but rows carry a state and an optional
      /// tc, and a backslash field leaves its column DBNull.
      /// </summary>
      public static void LoadDbChanges (XPathNavigator nav, DbDataSet StoredChanges)
      {
         if (nav.MoveToFirstChild())
         {
            do
            {
               // Vyhledam tabulku
               DbDataTable table = StoredChanges.FindTable(nav.Name);
               if (table == null)
               {
                  throw new SystemException("Cannot find table in changes");
               }
               int __state = table.Columns.IndexOf("__state");
               int __tc = table.Columns.IndexOf("__tc");
               // Field offset is state plus optional tc. For example, a table with __tc and 3
               // types expects 5 fields, and values start at index 2.
               int diff = (__tc < 0 ? 0 : 1) + 1;
               int total = table.m_Types.Count + diff;
               if (__state < 0)
               {
                  throw new SystemException("Cannot find state");
               }

               // Nactu vsechny radky
               if (nav.MoveToChild("r", ""))
               {
                  do
                  {
                     // Nactu hodnoty radku a vytvorim split
                     string[] vals = nav.Value.Split(',');
                     if (vals.Length != total)
                     {
                        throw new SystemException("Invalid column count in changes");
                     }
                     // Vytvorim nove DataRow a rozparsuju hodnoty ulozene v promennych
                     DataRow row = table.NewRow();
                     // Only the first character of the state field is read.
                     char state = vals[0][0];
                     if (state != 'i' && state != 'u' && state != 'd')
                     {
                        throw new SystemException("Invalid operation");
                     }
                     row[__state] = state;
                     if (__tc >= 0)
                     {
                        row[__tc] = int.Parse(vals[1]);
                     }
                     for (int p = 0; p < table.m_Types.Count; p++)
                     {
                        if (vals[p + diff] == "\\")
                        {
                           if (table.m_Types[p].m_DbColumn.PrimaryKey)
                           {
                              throw new SystemException("Empty primary key");
                           }
                           continue;
                        }
                        if (!table.m_Types[p].Parse(row, vals[p + diff]))
                        {
                           throw new SystemException(String.Format("Type parsing error in changes in {0}[{1}]", table.TableName, table.m_Types[p].m_DbColumn.Name));
                        }
                     }
                     table.Rows.Add(row);
                     row.AcceptChanges();
                  }
                  while (nav.MoveToNext("r", ""));

                  // Vraceni se do parentu
                  if (!nav.MoveToParent())
                  {
                     throw new SystemException("Cannot move to parent");
                  }
               }
            }
            while (nav.MoveToNext());

            // Vraceni se do parentu
            if (!nav.MoveToParent())
            {
               throw new SystemException("Cannot move to parent");
            }
         }
      }


      /// <summary>
      /// Builds an empty, never-synced database from the local scheme: log number -1 and the stored
      /// GUID reset. Nothing is written to disk; callers run SaveDb.
      /// </summary>
      public static bool CreateDb ()
      {
         try
         {
            DbExternal.ReadLocalScheme(false);
            m_ActScheme = DbScheme.CreateFromWrapper(false);
            m_StoredScheme = m_ActScheme.CreateStoredScheme();
            // The working copy is built from the stored scheme so both share one layout.
            m_ActDb = m_StoredScheme.CreateDataSet(DbDataSetType.Act);
            m_StoredDb = m_StoredScheme.CreateDataSet(DbDataSetType.Stored);
            m_StoredChanges = m_StoredScheme.CreateDataSet(DbDataSetType.Changes);
            m_StoredLogNr = -1;
            m_StoredGuid = Guid.Empty;

            return true;
         }
         catch (Exception e)
         {
            string text;
            try
            {
               text = String.Format(National.GetText("WRAPPER_CANNOT_CREATE_DB"), e.Message);
            }
            catch
            {
               text = National.GetText("WRAPPER_CANNOT_CREATE_DB");
            }
            WrapperMain.HideProgress();
            MessageBox.Show(text, National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
         }
      }

      /// <summary>
      /// Reads scheme, data and changes of a database file into the given references and applies
      /// the changes to the data. It skips the header elements, uses none of the static state, and
      /// returns false with message set on any failure.
      /// </summary>
      public static bool LoadDataSet (String FileName, ref DbScheme Scheme, ref DbDataSet Db, out string message)
      {
         Stream stream = null;
         XmlReader reader = null;
         bool ok = true;
         message = "";
         try
         {
            XPathDocument doc;
            XPathNavigator nav;

            OpenXmlDb(FileName, out stream, out reader, out doc, out nav);

            if (!nav.MoveToChild("Database", ""))
            {
               throw new SystemException("Cannot find 'Database' keyword");
            }


            // Cteni schematu
            if (!nav.MoveToChild("Scheme", ""))
            {
               throw new SystemException("Cannot find 'Scheme' keyword");
            }
            LoadDbScheme(nav, ref Scheme, ref Db);

            if (!nav.MoveToNext("Data", ""))
            {
               throw new SystemException("Cannot find 'Data' keyword");
            }
            LoadDbData(nav, Scheme, Db);

            // The offline changes the file keeps beside its data belong to the database it holds.
            DbDataSet changes = Scheme.CreateDataSet(DbDataSetType.Changes);
            if (!nav.MoveToNext("Changes", ""))
            {
               throw new SystemException("Cannot find 'Changes' keyword");
            }
            LoadDbChanges(nav, changes);
            if (!ApplyChanges(Db, changes))
            {
               throw new SystemException("Cannot apply changes");
            }
         }
         catch (Exception e)
         {
            ok = false;
            message = e.Message;
         }
         finally
         {
            if (reader != null)
            {
               reader.Close();
            }
            if (stream != null)
            {
               stream.Close();
            }
         }

         return ok;
      }


      /// <summary>
      /// restore lokalni DB a nastaveni nakonec mode
      /// </summary>
      /// <returns></returns>
      private static bool RestoreDb ()
      {
         if (LoadDb("WRAPPER_RESTORING_DB", true))
         {
            DbReady(true);
            return true;
         }

         return false;
      }

      #endregion


      #region Online gettery a settery

      /// <summary>
      /// Returns false when the last device reply carried no error. Otherwise it hides the
      /// progress, recovers and returns true, so callers abandon their step. collision=true, used
      /// by the put phases, lets the user choose how to go on; otherwise the file is reloaded and
      /// the error is shown in the save form or as a fatal error.
      /// </summary>
      private static bool HandleError (bool collision)
      {
         if (DbExternal.m_Error != null)
         {
            WrapperMain.HideProgress();
            if (collision)
            {
               DbChooseSyncType selectForm = new DbChooseSyncType();
               selectForm.m_Changes = DbChooseSyncTypeChanges.DiscardChanges;
               selectForm.m_IsRestore = m_SaveEnabled;
               selectForm.m_Error = DbExternal.m_Error;
               selectForm.m_Text = "WRAPPER_CHOOSE_SYNC_COLLISION";
               DbSyncType new_type = DbSyncType.Canceled;
               if (selectForm.ShowDialog(WrapperMain.MainForm) == DialogResult.Cancel)
               {
                  new_type = DbSyncType.Canceled;
               }
               else
               {
                  new_type = selectForm.m_SyncType;
               }

               switch (new_type)
               {
               case DbSyncType.Restore:
                  // Collision recovery reloads the file first, so the chosen sync starts from the
                  // last saved state. Changes discards the local change set before syncing.
                  m_State = DbState.Connected;
                  RestoreDb();
                  RestoreStart(m_SyncSaving);
                  break;
               case DbSyncType.Backup:
                  BackupStart(m_SyncSaving);
                  break;
               case DbSyncType.Changes:
                  m_State = DbState.Connected;
                  RestoreDb();
                  m_StoredChanges.Clear();
                  m_StoredChanges.AcceptChanges();
                  // Committed notification batches are dropped, while the batch still being
                  // gathered is kept.
                  SyncClearNotify(false);
                  // The emptied change set is written before the new sync starts.
                  SaveDb(true);
                  ChangesStart(m_SyncSaving);
                  break;
               case DbSyncType.Canceled:
                  if (m_SyncSaving)
                  {
                     m_State = DbState.Connected;
                     RestoreDb();
                     // A save waiting on the form is released as finished.
                     if (WrapperMain.m_DbSaveForm.Visible)
                     {
                        WrapperMain.m_DbSaveForm.DialogResult = DialogResult.OK;
                     }
                  }
                  else
                  {
                     m_State = DbState.NotConnected;
                     RestoreDb();
                     WrapperMain.CancelCommunication();
                  }
                  break;
               }
            }
            else
            {
               if (m_SyncSaving)
               {
                  m_State = DbState.Connected;
                  RestoreDb();
                  // During a save the error is added to the save form's list, and the form is not
                  // closed here.
                  String s = National.GetText("WRAPPER_FATAL_ERROR") + DbExternal.m_Error;
                  WrapperMain.m_DbSaveForm.listBox1.Items.Add(s);
               }
               else
               {
                  String error = DbExternal.m_Error;
                  m_State = DbState.NotConnected;
                  RestoreDb();
                  WrapperMain.FatalDbError(error);
               }
            }
            return true;
         }
         return false;
      }
      
      #endregion


      #region Backup

      /// <summary>
      /// Starts a backup: the device sends its whole database page by page into a fresh stored
      /// copy. The reply is matched by user ref -4 in BackupEvent.
      /// </summary>
      private static void BackupStart (bool saving)
      {
         m_State = DbState.BackupBegin;
         m_SyncSaving = saving;
         DbExternal.SyncBegin(-4, EDbSyncType.Backup, !saving, null, -1);
         WrapperMain.ShowProgress("WRAPPER_SYNC_BACKUP", "COMMON_CANCEL", 0);
      }

      /// <summary>
      /// Backup state machine. The begin reply creates the stored set, each record indication fills
      /// one page, and the end reply makes the stored set current, saves it and reports ready.
      /// </summary>
      private static void BackupEvent ()
      {
         switch (m_State)
         {
         case DbState.BackupBegin:
            if (DbExternal.m_Event == EDbEvent.Command && DbExternal.m_UserRef == -4)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }
               m_SyncPages = DbExternal.m_NumPages;
               m_SyncTran = DbExternal.m_Tran;

               // Vytvorim si lokalni DB
               m_StoredScheme = m_ActScheme.CreateStoredScheme();
               m_StoredDb = m_StoredScheme.CreateDataSet(DbDataSetType.Stored);
               m_StoredChanges = m_StoredScheme.CreateDataSet(DbDataSetType.Changes);
               m_StoredLogNr = DbExternal.m_LastLogNr;
               m_StoredGuid = DbExternal.m_Guid;

               m_StoredTransaction = -1;
               // The bar counts pages, and each indication adds one.
               WrapperMain.InitProgress(m_SyncPages);

               if (m_SyncPages > 0)
               {
                  m_State = DbState.BackupInd;
               }
               else
               {
                  m_State = DbState.BackupEnd;
                  DbExternal.SyncEnd(-5, m_SyncTran);
               }
            }
            break;
         case DbState.BackupInd:
            if (m_State == DbState.BackupInd &&
                DbExternal.m_Event == EDbEvent.SyncIndRecords &&
                m_SyncTran == DbExternal.m_Tran)
            {
               WrapperMain.AddProgress(1);

               // Each indication is acknowledged before its rows are stored.
               DbExternal.SyncDataResp(m_SyncTran);
               // Ulouzim data do m_StoredDb
               DbDataTable table = m_ActScheme.GetTableById(DbExternal.m_Ref, m_StoredDb);
               if (table != null && DbExternal.m_Bytes != null)
               {
                  int __page = table.Columns.IndexOf("__page");
                  foreach (byte[] rec in DbExternal.m_Bytes)
                  {
                     DataRow row = table.NewRow();
                     Deserialize(row, rec, null);

                     // Rows are stamped with the page they came in, which later get phases compare
                     // against.
                     row[__page] = DbExternal.m_LastPage;
                     table.Rows.Add(row);
                  }
               }

               m_SyncPages--;
               if (m_SyncPages <= 0)
               {
                  m_State = DbState.BackupEnd;
                  DbExternal.SyncEnd(-5, m_SyncTran);
               }
            }
            break;
         case DbState.BackupEnd:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_Tran == m_SyncTran &&
                DbExternal.m_UserRef == -5)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               // Nastavim pipojeni a aplikuji notify
               m_State = DbState.Connected;

               // Notifications buffered during the transfer are applied to the new stored copy.
               SyncApplyNotify(false);
               SyncClearNotify(false);
               m_StoredDb.AcceptChanges();

               // The state is Connected here, so CreateActDb keeps the device scheme.
               CreateActDb(false, ref m_ActDb, ref m_ActScheme, m_StoredDb, m_StoredScheme);
               
               WrapperMain.HideProgress();
               SaveDb(true);
               DbReady(false);
               if (m_SyncSaving)
               {
                  if (WrapperMain.m_DbSaveForm.Visible)
                  {
                     WrapperMain.m_DbSaveForm.DialogResult = DialogResult.OK;
                  }
                  m_OfflineSaveOk = true;
               }
            }
            break;
         }
      }

      #endregion


      #region Restore

      /// <summary>
      /// Sends the stored database to the device. Pending changes are applied to the stored copy
      /// and cleared first, and every row's page is reset so that the device's answers can fill
      /// them in.
      /// </summary>
      private static void RestoreStart (bool saving)
      {
         // Spocitam velikost prenasenych dat pro prubeh
         int progval = 0;
         foreach (DbDataTable table in m_StoredDb.Tables)
         {
            if (table.m_DbTable.ReadOnly)
            {
               continue;
            }

            // The progress total matches what AddProgress receives later: record bytes while
            // sending, plus key size and 4 bytes of tc per row while keys come back.
            progval += table.Rows.Count * table.m_DbTable.RecordSize;
            progval += table.Rows.Count * table.m_PkSize;
            if (table.m_TcIndex >= 0)
            {
               progval += table.Rows.Count * 4;
            }
         }

         m_SyncSaving = saving;
         // The offline edits are merged into the stored copy, so the device receives them as part
         // of the full set.
         ApplyChanges(m_StoredDb, m_StoredChanges);
         m_StoredChanges.Clear();
         m_StoredChanges.AcceptChanges();
         m_StoredTransaction = -1;

         // Zapipsu informaci o prenesenych zaznamech
         foreach (DbDataTable table in m_StoredDb.Tables)
         {
            if (table.m_DbTable.ReadOnly)
            {
               continue;
            }
            int page = table.Columns.IndexOf("__page");
            if (page >= 0)
            {
               table.Columns[page].ReadOnly = false;
               foreach (DataRow row in table.Rows)
               {
                  // Every page is reset to -1. The device then reports a page for each key it
                  // stored, and any row still at -1 when the sync ends fails the restore.
                  row[page] = -1;
               }
               table.Columns[page].ReadOnly = true;
            }
         }
         m_State = DbState.RestoreBegin;
         // The reply is matched by user ref -6 in RestoreEvent, which starts sending.
         DbExternal.SyncBegin(-6, EDbSyncType.RestoreAndHoldOn, !saving, null, -1);
         WrapperMain.ShowProgress("WRAPPER_SYNC_RESTORE", "COMMON_CANCEL", progval);

      }

      /// <summary>
      /// Sends the next batch of stored rows, continuing from the saved cursor. When nothing is
      /// left it commits, and the commit reply carries the page count of the key indications that
      /// follow.
      /// </summary>
      private static void RestoreSendNextMsg ()
      {
         if (m_SyncActTab < m_StoredDb.Tables.Count)
         {
            for (; ; )
            {
               int progval = 0;
               // Projedu vsechny zaznamy od actTab a actRow dokud neprojedu vsechny
               // nebo jich nebude pres 5000 bytu
               DbDataTable table = (DbDataTable)m_StoredDb.Tables[m_SyncActTab];
               bool req_send = false;
               // Read-only tables are never sent.
               if (table.m_DbTable.ReadOnly)
               {
                  m_SyncActTab++;
                  if (m_SyncActTab >= m_StoredDb.Tables.Count)
                  {
                     break;
                  }
                  continue;
               }

               // V pripade ze v tab je co posilat inicializuji data
               if (m_SyncActRow < table.Rows.Count)
               {
                  DbExternal.SyncDataReqInit(m_SyncTran, table.m_DbTable.Id);
                  req_send = true;
               }

               // Restore sends the whole stored set in batches of roughly 5000 bytes of
               // RecordSize. The current table and row persist in m_SyncActTab/m_SyncActRow
               // between replies.
               while (m_SyncActRow < table.Rows.Count && progval < 5000)
               {
                  DbExternal.SyncDataReqAddRec(Serialize(table.Rows[m_SyncActRow], null));
                  m_SyncActRow++;
                  // For example, with RecordSize 1200 a batch takes five rows: after four rows the
                  // count is 4800, still below 5000, so a fifth is added.
                  progval += table.m_DbTable.RecordSize;
               }

               // A table with no rows sends nothing, and the cursor moves on to the next table.
               if (m_SyncActRow >= table.Rows.Count)
               {
                  m_SyncActRow = 0;
                  m_SyncActTab++;
               }

               if (req_send)
               {
                  WrapperMain.AddProgress(progval);
                  DbExternal.SyncDataReqSend(-7);
                  return;
               }

               if (m_SyncActTab >= m_StoredDb.Tables.Count)
               {
                  break;
               }
            }
         }

         // Uz neni co posilat, posilam Commit a koncim
         m_State = DbState.RestoreCommit;
         DbExternal.SyncCommit(-8, m_SyncTran, false);
      }

      private static void RestoreEvent ()
      {
         switch (m_State)
         {
         case DbState.RestoreBegin:
            if (DbExternal.m_Event == EDbEvent.Command && DbExternal.m_UserRef == -6)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               m_SyncTran = DbExternal.m_Tran;
               // The cursor starts at the first row of the first table.
               m_State = DbState.RestoreReq;
               m_SyncActTab = 0;
               m_SyncActRow = 0;
               RestoreSendNextMsg();
            }
            break;
         case DbState.RestoreReq:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -7 &&
                m_SyncTran == DbExternal.m_Tran)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               RestoreSendNextMsg();

            }
            break;
         case DbState.RestoreCommit:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -8 &&
                m_SyncTran == DbExternal.m_Tran)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               // The commit reply gives the number of key indication pages and the device's new
               // identity.
               m_SyncPages = DbExternal.m_NumPages;
               m_StoredLogNr = DbExternal.m_LastLogNr;
               m_StoredGuid = DbExternal.m_Guid;

               if (m_SyncPages > 0)
               {
                  m_State = DbState.RestoreInd;
               }
               else
               {
                  m_State = DbState.RestoreEnd;
                  DbExternal.SyncEnd(-10, m_SyncTran);
               }
            }
            break;
         case DbState.RestoreInd:
            // Each indication lists the keys the device stored on one page, and matching stored
            // rows take that page number.
            if (DbExternal.m_Event == EDbEvent.SyncIndKeys ||
                DbExternal.m_Event == EDbEvent.SyncIndRowKeys)
            {
               if (m_SyncTran == DbExternal.m_Tran)
               {
                  DbExternal.SyncDataResp(m_SyncTran);
                  // Ulouzim data do m_StoredDb
                  DbDataTable table = m_ActScheme.GetTableById(DbExternal.m_Ref, m_StoredDb);
                  if (table != null && DbExternal.m_Bytes != null)
                  {
                     int s = table.m_PkSize;
                     if (table.m_TcIndex >= 0)
                     {
                        s += 4;
                     }
                     int page = table.Columns.IndexOf("__page");
                     if (page >= 0)
                     {
                        table.Columns[page].ReadOnly = false;
                        int p = 0;
                        DataRow fnd = table.NewRow();
                        while (p < DbExternal.m_Bytes.Count)
                        {
                           // Progress grows by key size plus tc for each key, which matches
                           // RestoreStart's estimate.
                           WrapperMain.AddProgress(s);
                           if (DbExternal.m_Event == EDbEvent.SyncIndKeys)
                           {
                              // A key that cannot be read is skipped, with its progress already
                              // counted.
                              if (!DbPrimaryKey.DeserializeKey(fnd, DbExternal.m_Bytes[p++], null))
                              {
                                 continue;
                              }
                           }
                           else
                           {
                              // Row-key events carry pairs of key and tc. An odd trailing element
                              // is dropped.
                              if (p + 1 >= DbExternal.m_Bytes.Count)
                              {
                                 break;
                              }
                              if (!DbPrimaryKey.DeserializeKey(fnd, DbExternal.m_Bytes[p++], DbExternal.m_Bytes[p++]))
                              {
                                 continue;
                              }
                           }
                           DataRow orow = DbPrimaryKey.FindRow(fnd, false);
                           if (orow != null)
                           {
                              orow[page] = DbExternal.m_LastPage;
                           }
                        }
                        table.Columns[page].ReadOnly = true;
                     }
                  }

                  m_SyncPages--;
                  if (m_SyncPages <= 0)
                  {
                     m_State = DbState.RestoreEnd;
                     DbExternal.SyncEnd(-10, m_SyncTran);
                  }
               }
            }
            break;
         case DbState.RestoreEnd:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -10 &&
                DbExternal.m_Tran == m_SyncTran)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               foreach (DbDataTable table in m_StoredDb.Tables)
               {
                  if (table.m_DbTable.ReadOnly)
                  {
                     continue;
                  }

                  int page = table.Columns.IndexOf("__page");
                  if (page >= 0)
                  {
                     foreach (DataRow row in table.Rows)
                     {
                        if (((int)row[page]) < 0)
                        {
                           DbExternal.m_Error = "Not all records pages info recieved";
                           HandleError(false);
                           return;
                        }
                     }
                  }
               }

               // Nastavim pipojeni a aplikuji notify
               m_State = DbState.Connected;
               SyncApplyNotify(false);
               SyncClearNotify(false);
               m_StoredDb.AcceptChanges();

               CreateActDb(false, ref m_ActDb, ref m_ActScheme, m_StoredDb, m_StoredScheme);

               WrapperMain.HideProgress();
               SaveDb(true);
               DbReady(false);

               if (m_SyncSaving)
               {
                  if (WrapperMain.m_DbSaveForm.Visible)
                  {
                     WrapperMain.m_DbSaveForm.DialogResult = DialogResult.OK;
                  }
                  m_OfflineSaveOk = true;
               }
            }
            break;
         }
      }
      #endregion


      #region Changes

      /// <summary>
      /// Begins a changes sync: first get the device's changes since the stored log number, then
      /// put the local changes. Stored rows are grouped by page first so that pages the device
      /// resends can be purged.
      /// </summary>
      private static void ChangesStart (bool saving)
      {
         // Reached again from PutEnd after a put, so a second get picks up its result under a
         // different label.
         if (m_State == DbState.PutEnd)
         {
            m_NextProgressString = "WRAPPER_SYNC_CHANGES_BACK";
         }
         else
         {
            m_NextProgressString = "WRAPPER_SYNC_CHANGES";
         }
         // Link rows are kept only for a sync started from a save.
         if (!saving)
         {
            m_NulRows = null;
         }

         m_SyncSaving = saving;

         // Nastavim PageInfo
         m_SyncPageRecords = new Dictionary<int, SyncPageInfo>();
         foreach (DbDataTable table in m_StoredDb.Tables)
         {
            if (table.m_DbTable.ReadOnly)
            {
               continue;
            }
            int page = table.Columns.IndexOf("__page");
            if (page >= 0)
            {
               int cpage = -1;
               SyncPageInfo cpi = null;
               foreach (DataRow row in table.Rows)
               {
                  // Rows of one page are usually adjacent, so the last page's list is reused
                  // before the dictionary is searched.
                  int rpage = (int)row[page];
                  if (rpage == cpage && cpi != null)
                  {
                     cpi.m_Rows.Add(row);
                  }
                  else
                  {
                     cpage = rpage;
                     if (m_SyncPageRecords.TryGetValue(cpage, out cpi))
                     {
                        cpi.m_Rows.Add(row);
                     }
                     else
                     {
                        cpi = new SyncPageInfo();
                        cpi.m_Rows = new List<DataRow>();
                        cpi.m_Rows.Add(row);
                        cpi.m_Modified = false;
                        cpi.m_Page = cpage;
                        m_SyncPageRecords.Add(cpage, cpi);
                     }
                  }
               }
               table.Columns[page].ReadOnly = true;
            }
         }

         // An unfinished put from an earlier session is resolved first. A nonzero m_CommonInt
         // means it committed, so the local change set is dropped.
         if (m_StoredTransaction != -1)
         {
            WrapperMain.AddStatus("WRAPPER_FINISHING_LAST");
            m_State = DbState.GetTranState;
            // The reply is matched by user ref -11 and the stored transaction in GetEvent.
            DbExternal.SyncTranState(-11, m_StoredTransaction);
         }
         else
         {
            ChangesStartInt();
         }
      }

      /// <summary>
      /// Sizes the progress and sends the get request; the reply arrives in GetBegin with user ref
      /// -12.
      /// </summary>
      private static void ChangesStartInt ()
      {
         m_ChangesRowsCount = 0;
         foreach (DbDataTable table in m_StoredChanges.Tables)
         {
            if (table.m_DbTable.ReadOnly)
            {
               continue;
            }
            // Each change row is counted twice for the progress bar, which covers both get and put
            // phases.
            m_ChangesRowsCount += (table.Rows.Count * 2);
         }
         
         WrapperMain.ShowProgress(m_NextProgressString, "COMMON_CANCEL", 0);
         
         m_State = DbState.GetBegin;
         // The sync asks for changes since the stored GUID and log number. The flag is true only
         // when nothing will be sent back and no save is running; it is passed as the first
         // boolean of SyncBegin.
         DbExternal.SyncBegin(-12, EDbSyncType.GetChanges, !m_SyncSaving && !(m_ChangesRowsCount > 0), m_StoredGuid.ToByteArray(), m_StoredLogNr);
      }

      /// <summary>
      /// Get-phase state machine. It resolves a pending transaction, receives changed pages, merges
      /// them into the stored copy and the change set, then either finishes, when there is nothing
      /// to send, or starts the put.
      /// </summary>
      private static void GetEvent ()
      {
         switch (m_State)
         {
         case DbState.GetTranState:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -11 &&
                DbExternal.m_Tran == m_StoredTransaction)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               m_StoredTransaction = -1;
               if (DbExternal.m_CommonInt != 0)
               {
                  m_StoredDb.AcceptChanges();
                  m_StoredChanges.Clear();
                  m_StoredChanges.AcceptChanges();
               }
               // The cleared transaction is written before the get starts, whatever the outcome.
               SaveDb(true);
               ChangesStartInt();
            }
            break;

         case DbState.GetBegin:
            if (DbExternal.m_Event == EDbEvent.Command && DbExternal.m_UserRef == -12)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               m_SyncTran = DbExternal.m_Tran;
               m_SyncPages = DbExternal.m_NumPages;
               m_StoredLogNr = DbExternal.m_LastLogNr;
               // The bar covers received pages, both change passes and any link rows.
               WrapperMain.InitProgress(m_SyncPages + m_ChangesRowsCount + (ReferenceEquals(m_NulRows, null) ? 0 : m_NulRows.Count));

               if (m_SyncPages > 0)
               {
                  m_State = DbState.GetInd;
               }
               else
               {
                  m_State = DbState.GetEnd;
                  DbExternal.SyncEnd(-13, m_SyncTran);
               }
            }
            break;

         case DbState.GetInd:
            if (DbExternal.m_Event == EDbEvent.SyncIndRecords &&
                m_SyncTran == DbExternal.m_Tran)
            {
               WrapperMain.AddProgress(1);

               DbExternal.SyncDataResp(m_SyncTran);

               // Vlozeni informace o tom ze daný record je zmenny
               SyncPageInfo pi;
               // Any page the device reports as changed is marked. At the end every row still
               // listed on a marked page was not resent, so it no longer exists on the device and
               // is deleted together with its change row.
               if (m_SyncPageRecords.TryGetValue(DbExternal.m_LastPage, out pi))
               {
                  pi.m_Modified = true;
               }



               // m_Ref is the table id; a negative value carries no table.
               DbDataTable stored = null;
               DbDataTable changes = null;
               if (DbExternal.m_Ref >= 0)
               {
                  stored = m_StoredScheme.GetTableById(DbExternal.m_Ref, m_StoredDb);
                  changes = m_StoredScheme.GetTableById(DbExternal.m_Ref, m_StoredChanges);
               }

               // Ulouzim data do m_StoredDb a ziskam z nich promazmi v m_StortedChanges
               if (changes != null && stored != null && DbExternal.m_Bytes != null)
               {
                  int page = stored.Columns.IndexOf("__page");
                  if (page >= 0)
                  {
                     foreach (byte[] rec in DbExternal.m_Bytes)
                     {
                        DataRow row = stored.NewRow();
                        Deserialize(row, rec, null);
                        row[page] = DbExternal.m_LastPage;

                        // A resent row replaces the stored copy. It is removed from its old page
                        // list so the end-of-get purge does not delete the new copy's key.
                        DataRow orow = DbPrimaryKey.FindRow(row, false);
                        if (orow != null)
                        {
                           int opage = (int)orow[page];
                           // The page list is reused when the old row is on the same page and
                           // looked up otherwise.
                           if (pi == null || pi.m_Page != opage)
                           {
                              m_SyncPageRecords.TryGetValue(opage, out pi);
                           }
                           if (pi != null)
                           {
                              pi.m_Rows.Remove(orow);
                           }
                           // Pokud existuje, oznacim ho jako uz neexistujici
                           orow.Delete();
                           stored.Rows.Add(row);
                        }
                        else
                        {
                           stored.Rows.Add(row);
                           // A new key that has a local change row: the device now has this key.
                           DataRow chrow = DbPrimaryKey.FindRow(changes, row, false);
                           if (chrow != null)
                           {
                              bool set_mod = true;
                              // A local change for a row the device now has normally becomes an
                              // update. The exception is a key in the auto-fill range at or above
                              // AutoFillBase, which the client allocated itself for a new insert,
                              // so it stays an insert.
                              if (stored.m_PkAuto)
                              {
                                 // The last key column holds the auto-filled value that is
                                 // compared against AutoFillBase.
                                 int p = stored.m_PkOffset + stored.m_PkCount - 1;
                                 if ((decimal)chrow[p] >= (decimal)stored.m_DbTable.Columns[p].AutoFillBase)
                                 {
                                    set_mod = false;
                                 }
                              }
                              else if (stored.m_PkAutoRefTable != null)
                              {
                                 // For tables keyed by another table's auto key, the parent's
                                 // change row decides: when the parent key is client-allocated and
                                 // still a pending insert, this row stays an insert too.
                                 DbDataTable ptable = changes.m_PkAutoRefTable;
                                 // Vytvorim si referencni radek
                                 DataRow prow = ptable.NewRow();
                                 for (int p = 0; p < ptable.m_PkCount; p++)
                                 {
                                    prow[p + ptable.m_PkStartIndex] = chrow[p + stored.m_PkStartIndex];
                                 }
                                 if (ptable.m_TcIndex > 0 && changes.m_TcIndex > 0)
                                 {
                                    prow[ptable.m_TcIndex] = chrow[changes.m_TcIndex];
                                 }
                                 if (ptable.m_TcOrigIndex > 0 && changes.m_TcOrigIndex > 0)
                                 {
                                    prow[ptable.m_TcOrigIndex] = chrow[changes.m_TcOrigIndex];
                                 }
                                 prow = DbPrimaryKey.FindRow(prow, false);
                                 if (prow != null)
                                 {
                                    int p = ptable.m_PkOffset + ptable.m_PkCount - 1;
                                    if ((decimal)prow[p] >= (decimal)ptable.m_DbTable.Columns[p].AutoFillBase)
                                    {
                                       int ststate = ptable.Columns.IndexOf("__state");
                                       set_mod = !(ststate >= 0 && (char)prow[ststate] == 'i');
                                    }
                                 }
                              }

                              // Upravim stav
                              if (set_mod)
                              {
                                 int statechcol = changes.Columns.IndexOf("__state");
                                 if (statechcol >= 0)
                                 {
                                    changes.Columns[statechcol].ReadOnly = false;
                                    chrow[statechcol] = 'u';
                                    changes.Columns[statechcol].ReadOnly = true;
                                 }
                              }
                           }
                        }
                     }
                  }
               }



               // The last page triggers the purge of rows left on resent pages.
               m_SyncPages--;
               if (m_SyncPages <= 0)
               {
                  // Vyhodim vsechny nepotrebne radky
                  foreach (KeyValuePair<int, SyncPageInfo> pair in m_SyncPageRecords)
                  {
                     if (pair.Value.m_Modified)
                     {
                        foreach (DataRow row in pair.Value.m_Rows)
                        {
                           changes = m_StoredChanges.FindTable(row.Table.TableName);
                           if (changes != null)
                           {
                              DataRow ch = DbPrimaryKey.FindRow(changes, row, false);
                              if (ch != null)
                              {
                                 ch.Delete();
                              }
                           }
                           row.Delete();
                        }
                     }
                  }
                  m_SyncPageRecords = null;

                  m_State = DbState.GetEnd;
                  DbExternal.SyncEnd(-13, m_SyncTran);
               }
            }
            break;

         case DbState.GetEnd:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_Tran == m_SyncTran &&
                DbExternal.m_UserRef == -13)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               // Nastavim pipojeni a aplikuji notify
               if (m_ChangesRowsCount <= 0 && m_NulRows == null)
               {
                  m_State = DbState.Connected;

                  SyncApplyNotify(false);
                  SyncClearNotify(false);
                  m_StoredDb.AcceptChanges();
                  m_StoredChanges.AcceptChanges();

                  // m_SyncSaving as use_old keeps tables that were loaded on demand into the
                  // previous working copy across a save.
                  CreateActDb(m_SyncSaving, ref m_ActDb, ref m_ActScheme, m_StoredDb, m_StoredScheme);

                  if (!ApplyChanges(m_ActDb, m_StoredChanges))
                  {
                     DbExternal.m_Error = "Not all records pages info recieved";
                     HandleError(false);
                     return;
                  }

                  WrapperMain.HideProgress();
                  SaveDb(true);
                  DbReady(false);

                  if (m_SyncSaving)
                  {
                     if (WrapperMain.m_DbSaveForm.Visible)
                     {
                        WrapperMain.m_DbSaveForm.DialogResult = DialogResult.OK;
                     }
                     m_OfflineSaveOk = true;
                  }
               }
               else
               {
                  // The state changes made during the get become the baseline before they are
                  // sent.
                  m_StoredChanges.AcceptChanges();
                  PutStart();
               }
            }
            break;
         }
      }


      /// <summary>
      /// Cancelling before or between requests only reloads the file. During a transfer the device
      /// transaction is ended first. While the transaction is locked nothing is done, because the
      /// commit outcome must be resolved by the transaction check.
      /// </summary>
      public static void CancelChanges ()
      {
         switch (m_State)
         {
         case DbState.GetBegin:
         case DbState.GetEnd:
         case DbState.PutBegin:
         case DbState.PutEnd:
            // Navrat do puvodniho stavu
            m_State = DbState.Connected;
            RestoreDb();
            break;
         case DbState.GetInd:
         case DbState.PutReq:
         case DbState.PutNul:
         case DbState.PutCommit:
            DbExternal.SyncEnd(-13, m_SyncTran);
            m_State = DbState.Connected;
            RestoreDb();
            break;
         case DbState.PutLockTran:
            break;
         }
      }

      #endregion


      #region Put

      /// <summary>
      /// The put uses the GUID and log number that the get just updated.
      /// </summary>
      private static void PutStart ()
      {
         m_State = DbState.PutBegin;
         DbExternal.SyncBegin(-14, EDbSyncType.PutChanges, false, m_StoredGuid.ToByteArray(), m_StoredLogNr);
      }

      /// <summary>
      /// Sends the next batch of change rows as insert, delete or update requests. When all are
      /// sent, link rows follow during a save, and then the transaction is locked.
      /// </summary>
      private static void PutSendNextMsg ()
      {
         if (m_SyncActTab < m_StoredChanges.Tables.Count)
         {
            for (; ; )
            {
               int progval = 0;
               // Projedu vsechny zaznamy od actTab a actRow dokud neprojedu vsechny
               // nebo jich nebude pres 5000 bytu
               DbDataTable table = (DbDataTable)m_StoredChanges.Tables[m_SyncActTab];
               bool req_send = false;
               if (table.m_DbTable.ReadOnly)
               {
                  m_SyncActTab++;
                  // Loop bounds compare against m_StoredDb's table count while indexing
                  // m_StoredChanges. Both sets come from the same stored scheme.
                  if (m_SyncActTab >= m_StoredDb.Tables.Count)
                  {
                     break;
                  }
                  continue;
               }

               // V pripade ze v tab je co posilat inicializuji data
               if (m_SyncActRow < table.Rows.Count)
               {
                  DbExternal.SyncDataReqInit(m_SyncTran, table.m_DbTable.Id);
                  req_send = true;
               }

               // Requests are batched until about 5000 bytes by estimated size. Each batch ends
               // with one send, and the reply with the same user ref drives the next batch.
               while (m_SyncActRow < table.Rows.Count && progval < 5000)
               {
                  DataRow row = table.Rows[m_SyncActRow];
                  switch ((char)row["__state"])
                  {
                  case 'i':
                     {
                        progval += table.m_DbTable.RecordSize;
                        DbExternal.SyncDataReqAddInsert(Serialize(row, null));
                     }
                     break;
                  case 'd':
                     {
                        int tc = -1;
                        byte[] pk = DbPrimaryKey.SerializeKey(row);
                        progval += table.m_PkSize;
                        if (table.m_TcOrigIndex != -1)
                        {
                           progval += 4;
                           // The tc comes from the original tc column, stored as decimal and sent
                           // as int; it is -1 when the table has none.
                           tc = (int)((decimal)row[table.m_TcOrigIndex]);
                        }
                        DbExternal.SyncDataReqAddDelete(pk, tc);
                     }
                     break;
                  case 'u':
                     {
                        int tc = -1;
                        byte[] pk = DbPrimaryKey.SerializeKey(row);
                        progval += table.m_PkSize;
                        if (table.m_TcOrigIndex != -1)
                        {
                           progval += 4;
                           tc = (int)((decimal)row[table.m_TcOrigIndex]);
                        }

                        // Only columns that carry values (non-null) go into an update. An update
                        // with no such columns sends nothing for that row.
                        DbMap map = new DbMap(row, false);

                        if (map.m_Ids.Length != 0)
                        {
                           byte[] dt = Serialize(row, map.m_Ids);
                           // Progress counts the record bytes plus four per column order. For
                           // example, two mapped columns writing 6 bytes add 6 + 8 = 14.
                           progval += dt.Length;
                           progval += (map.m_Orders.Length * 4);

                           DbExternal.SyncDataReqAddUpdate(tc, pk, map.m_Orders, dt);
                        }
                     }
                     break;
                  }
                  m_SyncActRow++;
               }

               if (m_SyncActRow >= table.Rows.Count)
               {
                  m_SyncActRow = 0;
                  m_SyncActTab++;
               }

               if (req_send)
               {
                  WrapperMain.AddProgress(progval);
                  DbExternal.SyncDataReqSend(-15);
                  return;
               }

               if (m_SyncActTab >= m_StoredDb.Tables.Count)
               {
                  break;
               }
            }
         }
         // Link rows are sent only during a save and only when there are any.
         if (m_SyncSaving && m_NulRows != null)
         {
            m_State = DbState.PutNul;
            m_SyncActRow = 0;
            PutSendNextNulMsg();
         }
         else
         {
            m_State = DbState.PutLockTran;
            DbExternal.SyncLock(-16, m_SyncTran);
         }
      }

      /// <summary>
      /// Sends one link item per reply; the reply carrying m_ActRef continues the chain. After the
      /// last item the list is dropped and the transaction locked.
      /// </summary>
      private static void PutSendNextNulMsg ()
      {
         if (m_SyncActRow < m_NulRows.Count)
         {
            m_ActRef = m_NulRows[m_SyncActRow].SendReq(m_SyncTran);

            m_SyncActRow++;
            WrapperMain.AddProgress(1);
         }
         else
         {
            m_NulRows = null;
            m_State = DbState.PutLockTran;
            DbExternal.SyncLock(-16, m_SyncTran);
         }
      }

      /// <summary>
      /// Put-phase state machine. Device errors here count as collisions and offer the choice
      /// dialog, and the device transaction is then ended with -19.
      /// </summary>
      private static void PutEvent ()
      {
         switch (m_State)
         {
         case DbState.PutBegin:
            if (DbExternal.m_Event == EDbEvent.Command && DbExternal.m_UserRef == -14)
            {
               bool bError = HandleError(false);
               if (bError)
               {
                  break;
               }

               m_SyncTran = DbExternal.m_Tran;
               m_State = DbState.PutReq;
               m_SyncActTab = 0;
               m_SyncActRow = 0;
               PutSendNextMsg();
            }
            break;
         case DbState.PutReq:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -15 &&
                m_SyncTran == DbExternal.m_Tran)
            {
               bool bError = HandleError(true);
               if (bError)
               {
                  DbExternal.SyncEnd(-19, m_SyncTran);
                  break;
               }

               PutSendNextMsg();
            }
            break;
         case DbState.PutNul:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_Ref == m_ActRef &&
                DbExternal.m_UserRef == -1 &&
                DbExternal.m_Tran == m_SyncTran)
            {
               bool bError = HandleError(true);
               if (bError)
               {
                  DbExternal.SyncEnd(-19, m_SyncTran);
                  break;
               }

               PutSendNextNulMsg();
            }
            break;
         case DbState.PutLockTran:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -16 &&
                m_SyncTran == DbExternal.m_Tran)
            {
               // The transaction number is written to the file before commit. If the program stops
               // between commit and reply, the next ChangesStart asks the device for the
               // transaction state and either accepts or keeps the local changes.
               m_StoredTransaction = m_SyncTran;
               if (!SaveTranToDb())
               {
                  DbExternal.m_Error = "Cannot save db transaction";
                  HandleError(false);
                  DbExternal.SyncEnd(-19, m_SyncTran);
                  break;
               }

               m_State = DbState.PutCommit;
               // Committing follows the transaction write, so the file always names a transaction
               // whose outcome may be unknown.
               DbExternal.SyncCommit(-17, m_SyncTran, true);
            }
            break;
         case DbState.PutCommit:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -17 &&
                m_SyncTran == DbExternal.m_Tran)
            {
               // The pending transaction is cleared before error handling. On error the cleared
               // value is written back with SaveTranToDb.
               m_StoredTransaction = -1;
               bool bError = HandleError(true);
               if (bError)
               {
                  SaveTranToDb();
                  DbExternal.SyncEnd(-19, m_SyncTran);
                  break;
               }

               m_State = DbState.PutEnd;
               DbExternal.SyncEnd(-19, m_SyncTran);
               // Committed: the change set is emptied and the file saved, and the get started from
               // PutEnd brings the committed rows into the stored copy.
               m_StoredDb.AcceptChanges();
               m_StoredChanges.Clear();
               m_StoredChanges.AcceptChanges();
               SaveDb(true);
            }
            break;

         case DbState.PutEnd:
            if (DbExternal.m_Event == EDbEvent.Command &&
                DbExternal.m_UserRef == -19 &&
                DbExternal.m_Tran == m_SyncTran)
            {
               bool bError = HandleError(true);
               if (bError)
               {
                  break;
               }

               // A second changes sync follows; with an empty change set it ends after the get.
               ChangesStart(m_SyncSaving);
            }
            break;
         }
      }

      /// <summary>
      /// Collects DbSaveItem entries for the rows of writable Db-storage tables in the working
      /// copy; Create returns null for rows that need none.
      /// </summary>
      private static void PutPrepareLinks ()
      {
         m_NulRows = new List<DbSaveItem>();

         foreach (DbDataTable dbTable in m_ActDb.Tables)
         {
            if (dbTable.m_DbTable.ReadOnly || dbTable.m_DbTable.Storage != EDbStorageType.Db)
            {
               continue;
            }

            foreach (DataRow row in dbTable.Rows)
            {
               DbSaveItem item = DbSaveItem.Create(row);
               if (item != null)
               {
                  m_NulRows.Add(item);
               }
            }
         }

         // An empty list becomes null, and later code treats null as "no link rows to send".
         if (m_NulRows.Count == 0)
         {
            m_NulRows = null;
         }
      }

      #endregion


      #region Notify

      /// <summary>
      /// Buffers a notification record until the commit indication. Records are collected in every
      /// state except NotConnected, including during syncs.
      /// </summary>
      private static void SyncNotifyInd ()
      {
         if (m_State == DbState.NotConnected)
         {
            return;
         }
         if (m_NotifyAct == null)
         {
            m_NotifyAct = new DbSyncNotify();
            m_NotifyAct.m_Records = new List<DbSyncNotifyRecord>();
         }
         DbSyncNotifyRecord rec = new DbSyncNotifyRecord();
         rec.m_Event = DbExternal.m_Event;
         rec.m_PageNr = DbExternal.m_LastPage;
         rec.m_Table = DbExternal.m_Ref;
         rec.m_Bytes = DbExternal.m_Bytes;
         // m_HasTc decides whether the delete handlers read keys in key-and-tc pairs.
         rec.m_HasTc = DbExternal.m_CommonInt != 0;
         m_NotifyAct.m_Records.Add(rec);
      }

      /// <summary>
      /// Files the gathered batch under the commit's log number and, when connected, applies every
      /// batch that is next in order to both copies.
      /// </summary>
      private static void SyncCommitInd ()
      {
         if (m_NotifyAct == null)
         {
            return;
         }
         if (m_NotifyList == null)
         {
            m_NotifyList = new Dictionary<int, DbSyncNotify>();
         }
         // Pokud jsou stejna informace, tak druha neukladam
         if (!m_NotifyList.ContainsKey(DbExternal.m_LastLogNr))
         {
            m_NotifyAct.m_LogNr = DbExternal.m_LastLogNr;
            m_NotifyList.Add(m_NotifyAct.m_LogNr, m_NotifyAct);
         }
         m_NotifyAct = null;
         if (m_State == DbState.Connected)
         {
            SyncApplyNotify(true);
         }
      }

      /// <summary>
      /// false keeps the batch still being gathered; true drops it too.
      /// </summary>
      private static void SyncClearNotify (bool clear_all)
      {
         m_NotifyList = null;
         if (clear_all)
         {
            m_NotifyAct = null;
         }
      }

      /// <summary>
      /// apply_act false updates only the stored copy, which is used before the working copy is
      /// rebuilt from it.
      /// </summary>
      private static void SyncApplyNotify (bool apply_act)
      {
         if (m_NotifyList == null)
         {
            return;
         }
         while (true)
         {
            DbSyncNotify not;
            // Notifications are applied strictly in log order starting at m_StoredLogNr+1. Any gap
            // stops the loop, and later entries wait in the list until the missing number arrives
            // or the list is cleared.
            if (!m_NotifyList.TryGetValue(m_StoredLogNr + 1, out not))
            {
               // For example, with m_StoredLogNr 10 and batches 11, 12 and 14, the loop applies 11
               // and 12, stops at 13, and leaves 14 waiting.
               break;
            }
            foreach (DbSyncNotifyRecord rec in not.m_Records)
            {
               // Smazu stored tam, kde to je, upravy budou az za chvili
               if (rec.m_Event == EDbEvent.SyncNotifyDelete)
               {
                  SyncNotifyDeleteStored(rec);
               }
               else
               {
                  SyncNotifyModifyStored(rec);
               }

               // Smazu i z act db a ostatnich tabulek
               if (apply_act)
               {
                  if (rec.m_Event == EDbEvent.SyncNotifyDelete)
                  {
                     SyncNotifyDeleteAct(rec);
                  }
                  else
                  {
                     SyncNotifyModifyAct(rec);
                  }
               }
            }
            m_StoredLogNr++;
         }
      }

      /// <summary>
      /// Removes a key from the stored copy and from the change set, accepting at once so no
      /// pending delete is left behind.
      /// </summary>
      private static void SyncNotifyDeleteStoredOne (DbDataTable tab_ch, DataRow row)
      {
         DataRow srow = DbPrimaryKey.FindRow(row, true);
         if (srow != null)
         {
            srow.Delete();
            srow.AcceptChanges();
         }
         if (tab_ch != null)
         {
            srow = DbPrimaryKey.FindRow(tab_ch, row, true);
            if (srow != null)
            {
               srow.Delete();
               srow.AcceptChanges();
            }
         }
      }

      private static void SyncNotifyDeleteStored (DbSyncNotifyRecord rec)
      {
         if (rec.m_Bytes == null)
         {
            return;
         }
         DbDataTable table = m_StoredScheme.GetTableById(rec.m_Table, m_StoredDb);
         if (table == null)
         {
            return;
         }
         DbDataTable table_ch = null;
         if (m_StoredChanges != null)
         {
            table_ch = m_StoredScheme.GetTableById(rec.m_Table, m_StoredChanges);
         }
         // Records whose tc presence does not match the table layout are ignored rather than
         // misparsed.
         if (table.m_TcIndex == -1 && rec.m_HasTc)
         {
            return;
         }
         else if (table.m_TcIndex != -1 && !rec.m_HasTc)
         {
            return;
         }

         // One scratch row is reused for every key and is never added.
         DataRow row = table.NewRow();

         if (rec.m_HasTc)
         {
            // With tc, each key is followed by its tc, so the list must have an even length.
            if ((rec.m_Bytes.Count % 2) != 0)
            {
               return;
            }
            for (int p = 0; p < rec.m_Bytes.Count; p += 2)
            {
               DbPrimaryKey.DeserializeKey(row, rec.m_Bytes[p], rec.m_Bytes[p + 1]);
               SyncNotifyDeleteStoredOne(table_ch, row);
            }
         }
         else
         {
            foreach (byte[] rec1 in rec.m_Bytes)
            {
               DbPrimaryKey.DeserializeKey(row, rec1, null);
               SyncNotifyDeleteStoredOne(table_ch, row);
            }
         }
      }

      /// <summary>
      /// Upserts notified records into the stored copy, stamping the page and accepting at once;
      /// change rows are left untouched.
      /// </summary>
      private static void SyncNotifyModifyStored (DbSyncNotifyRecord rec)
      {
         if (rec.m_Bytes == null)
         {
            return;
         }
         DbDataTable table = m_StoredScheme.GetTableById(rec.m_Table, m_StoredDb);
         if (table == null)
         {
            return;
         }
         int cols = table.Columns.Count;
         int pp = table.Columns.IndexOf("__page");
         // __page is unlocked so received rows can be stamped with the page of the notification.
         table.Columns[pp].ReadOnly = false;
         DataRow row = table.NewRow();
         row[pp] = rec.m_PageNr;

         foreach (byte[] rec1 in rec.m_Bytes)
         {
            Deserialize(row, rec1, null);
            DataRow orow = DbPrimaryKey.FindRow(row, true);
            if (orow == null)
            {
               table.Rows.Add(row);
               row.AcceptChanges();
               // A fresh scratch row is needed once the previous one has been added.
               row = table.NewRow();
               row[pp] = rec.m_PageNr;
            }
            else
            {
               orow.BeginEdit();
               for (int p = 0; p < cols; p++)
               {
                  // __page is unlocked here, so it is copied as well.
                  if (!table.Columns[p].ReadOnly && !orow[p].Equals(row[p]))
                  {
                     orow[p] = row[p];
                  }
               }
               orow.EndEdit();
               orow.AcceptChanges();
            }
         }

         table.Columns[pp].ReadOnly = true;
      }

      /// <summary>
      /// Added rows are left alone, as in NotifyDelete.
      /// </summary>
      private static void SyncNotifyDeleteActOne (DataRow row)
      {
         DataRow orow = DbPrimaryKey.FindRow(row, true);
         if (orow == null)
         {
            return;
         }
         switch (orow.RowState)
         {
         case DataRowState.Unchanged:
         case DataRowState.Modified:
            orow.Delete();
            orow.AcceptChanges();
            break;
         case DataRowState.Deleted:
            orow.AcceptChanges();
            break;
         }
      }

      /// <summary>
      /// Same key decoding as SyncNotifyDeleteStored, applied to the working copy with row-state
      /// handling.
      /// </summary>
      private static void SyncNotifyDeleteAct (DbSyncNotifyRecord rec)
      {
         if (rec.m_Bytes == null)
         {
            return;
         }
         DbDataTable table = m_ActScheme.GetTableById(rec.m_Table, m_ActDb);
         if (table == null)
         {
            return;
         }
         if (table.m_TcIndex == -1 && rec.m_HasTc)
         {
            return;
         }
         else if (table.m_TcIndex != -1 && !rec.m_HasTc)
         {
            return;
         }

         DataRow row = table.NewRow();

         if (rec.m_HasTc)
         {
            int p;
            if ((rec.m_Bytes.Count % 2) != 0)
            {
               return;
            }
            for (p = 0; p < rec.m_Bytes.Count; p += 2)
            {
               DbPrimaryKey.DeserializeKey(row, rec.m_Bytes[p], rec.m_Bytes[p + 1]);
               SyncNotifyDeleteActOne(row);
            }
         }
         else
         {
            foreach (byte[] rec1 in rec.m_Bytes)
            {
               DbPrimaryKey.DeserializeKey(row, rec1, null);
               SyncNotifyDeleteActOne(row);
            }
         }
      }

      /// <summary>
      /// Working-copy version of the notified upsert: Unchanged and Deleted rows take the server
      /// values, and Modified rows keep the user's edits.
      /// </summary>
      private static void SyncNotifyModifyAct (DbSyncNotifyRecord rec)
      {
         if (rec.m_Bytes == null)
         {
            return;
         }
         DbDataTable table = m_ActScheme.GetTableById(rec.m_Table, m_ActDb);
         if (table == null)
         {
            return;
         }
         DataRow row;
         DataRow outRow = null;
         int cols = table.Columns.Count;
         row = table.NewRow();

         foreach (byte[] rec1 in rec.m_Bytes)
         {
            Deserialize(row, rec1, null);
            DataRow orow = DbPrimaryKey.FindRow(row, true);
            if (orow == null)
            {
               table.Rows.Add(row);
               row.AcceptChanges();
               row = table.NewRow();
            }
            else
            {
               switch (orow.RowState)
               {
               case DataRowState.Unchanged:
               case DataRowState.Deleted:
                  bool wasDel = orow.RowState == DataRowState.Deleted;
                  if (wasDel)
                  {
                     orow.RejectChanges();
                  }
                  orow.BeginEdit();
                  for (int p = 0; p < cols; p++)
                  {
                     if (!table.Columns[p].ReadOnly && !orow[p].Equals(row[p]))
                     {
                        orow[p] = row[p];
                     }
                  }
                  orow.EndEdit();
                  orow.AcceptChanges();
                  if (wasDel)
                  {
                     orow.Delete();
                  }
                  break;
               // Same merge as ReplaceRows: the server values become Original and the user's edits
               // stay current.
               case DataRowState.Modified:
                  // Vytvorim out row
                  if (outRow == null)
                  {
                     outRow = table.NewRow();
                  }
                  // Nejprve nactu data do out row
                  for (int p = 0; p < cols; p++)
                  {
                     outRow[p] = orow[p];
                  }
                  // Rolluji do original
                  orow.RejectChanges();
                  // Pak nactu original
                  orow.BeginEdit();
                  for (int p = 0; p < cols; p++)
                  {
                     if (!table.Columns[p].ReadOnly)
                     {
                        if (orow[p].Equals(outRow[p]))
                        {
                           outRow[p] = row[p];
                        }
                        if (!orow[p].Equals(row[p]))
                        {
                           orow[p] = row[p];
                        }
                     }
                  }
                  orow.EndEdit();
                  orow.AcceptChanges();
                  orow.BeginEdit();
                  for (int p = 0; p < cols; p++)
                  {
                     if (!table.Columns[p].ReadOnly)
                     {
                        orow[p] = outRow[p];
                     }
                  }
                  orow.EndEdit();
                  break;
               // Same as ReplaceRows: the server row is kept as Deleted next to the local Added
               // row.
               case DataRowState.Added:
                  // Pokud Added, tak kopiruji do nove row, aby to bylo zapsano az do DB
                  table.Rows.Add(row);
                  row.AcceptChanges();
                  row.Delete();
                  row = table.NewRow();
                  break;
               }
            }
         }
      }

      #endregion


      #region Lokalni

      /// <summary>
      /// Porovnava 2 schemata DB.
      /// </summary>
      /// <param name="StoredScheme"></param>
      /// <param name="ActScheme"></param>
      /// <returns></returns>
      internal static DbSchemeDiff CompareSchemes (DbScheme StoredScheme, DbScheme ActScheme)
      {
         // Pridam tabulky z ulozeneho schematu
         Dictionary<String, Int32> tables = new Dictionary<string, int>();
         foreach (DbTable table in StoredScheme.Tables)
         {
            // Dictionary.Add throws on a duplicate name in the stored scheme.
            tables.Add(table.Name, 0);
         }

         foreach (DbTable table in ActScheme.Tables)
         {
            // Every table name in the current scheme is removed from the set, whatever its
            // storage. Whatever remains exists only in the stored scheme.
            tables.Remove(table.Name);

            if (table.Storage != EDbStorageType.Cfg)
            {
               continue;
            }
            DbTable stable;
            if (!StoredScheme.TablesNames.TryGetValue(table.Name, out stable))
            {
               return DbSchemeDiff.Incompatible;
            }

            if (stable.RecordSize != table.RecordSize)
            {
               return DbSchemeDiff.Incompatible;
            }

            if (stable.Columns.Count != table.Columns.Count)
            {
               return DbSchemeDiff.Incompatible;
            }

            for (int p = 0; p < stable.Columns.Count; p++)
            {
               // Columns are compared pairwise by position with their own Equals.
               if (!stable.Columns[p].Equals(table.Columns[p]))
               {
                  return DbSchemeDiff.Incompatible;
               }

               // Pokud sloupec neni bitove pole, nekontroluju dal
               if (stable.Columns[p].Format != EDbExternalColumnFormat.BitField)
               {
                  continue;
               }

               DbBitField fields, sfields;
               if (!StoredScheme.BitFieldsIds.TryGetValue((uint)stable.Columns[p].FormatParam, out sfields))
               {
                  return DbSchemeDiff.Incompatible;
               }

               if (!ActScheme.BitFieldsIds.TryGetValue((uint)table.Columns[p].FormatParam, out fields))
               {
                  return DbSchemeDiff.Incompatible;
               }

               if (fields.Items.Count != sfields.Items.Count)
               {
                  return DbSchemeDiff.Incompatible;
               }

               for (int q = 0; q < fields.Items.Count; q++)
               {
                  if(fields.Items[q].Name != sfields.Items[q].Name)
                  {
                     return DbSchemeDiff.Incompatible;
                  }

                  if(fields.Items[q].Lsb != sfields.Items[q].Lsb)
                  {
                     return DbSchemeDiff.Incompatible;
                  }

                  if(fields.Items[q].NumBits != sfields.Items[q].NumBits)
                  {
                     return DbSchemeDiff.Incompatible;
                  }

                  // Enum ids may differ; only whether an enum is attached must match.
                  if (fields.Items[q].Enum == 0 && sfields.Items[q].Enum != 0)
                  {
                     return DbSchemeDiff.Incompatible;
                  }

                  if (fields.Items[q].Enum != 0 && sfields.Items[q].Enum == 0)
                  {
                     return DbSchemeDiff.Incompatible;
                  }

               }
            }
         }

         // Pokud je neco navic v ulozenem schematu tak to selze
         if (tables.Count > 0)
         {
            return DbSchemeDiff.Incompatible;
         }
         return DbSchemeDiff.Same;
      }


      internal static bool ConvertSchemes (bool changes)
      {
         return false;
      }

      #endregion


      /// <summary>
      /// One device page of stored rows; m_Modified is set when the get phase receives that page
      /// again.
      /// </summary>
      private class SyncPageInfo
      {
         public List<DataRow> m_Rows;
         public bool m_Modified;
         public int m_Page;
      }
   }
}
