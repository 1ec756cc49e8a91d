/*
 * Process-wide entry point for creating sessions and their local hardware destination.
 * CreateSession picks an unused default name and runs the InsertSession task. On completion it
 * checks the save, raises SessionCreated with the new id, and then allows the next creation.
 * m_ignoreAction makes calls that arrive while an insert is in flight return at once.
 */
using System;

using CommonUtils;
using ZaldeDex.Sessions.EventArg;
using ZaldeDex.Common;
using Wrapper;

namespace ZaldeDex.Sessions {   
    public class SessionManager {
        private static SessionManager s_instance;
        private bool m_ignoreAction;

        public delegate void SessionCreatedDelegate(object sender, SessionEventArgs e);
        public event SessionCreatedDelegate SessionCreated;

        static SessionManager() {            
        }

        private SessionManager() {
        }

        /// <summary>
        /// Created on first access. The constructor is private, so this is the only instance.
        /// </summary>
        public static SessionManager Instance {
            get {
                if (s_instance == null) {
                    s_instance = new SessionManager();
                }
                return s_instance;
            }
        }
        
        public void CreateSession(DbAccessor accessor) {
            if (m_ignoreAction) {
                return;
            }
            // The guard is raised only when work will start, so a null accessor does nothing and
            // leaves it clear.
            m_ignoreAction = accessor != null;
            if (accessor != null) {                
                // Picks the first counted variant of the localized "NEW_SESSION" text that is not
                // already used in the pName column of ELLELIX_SEST_SESSIONS, so default names stay
                // unique.
                Common.Utils.GetFirstUsableCounteredName(
                    accessor
                    , National.GetText("NEW_SESSION")
                    , "ELLELIX_SEST_SESSIONS"
                    , "pName"
                    , delegate(string newSessionName) {
                        DbXmlExecutor.Execute(
                            "InsertSession"
                            , delegate(DbXmlTask task) {
                                // Cleared only after OnInsertSessionDone returns, so
                                // SessionCreated handlers still see a creation in progress and
                                // their own CreateSession calls return at once.
                                OnInsertSessionDone(task);
                                m_ignoreAction = false;
                            }
                            , new object[] { 
                                                newSessionName
                                                , (decimal)1
                                                , (decimal)0
                                                , AdminMain.m_localSettings.m_listeningInHwId
                                                , false
                                                , (decimal)500  //iCuePointMetaCount
                                            }
                        );
                    }
                );
            }
        }

        private void OnInsertSessionDone(DbXmlTask task) {
                        
            decimal sessionId = (decimal)task.GetVar("InsertSessionRetID", true);            
            // A failed save check throws instead of raising SessionCreated.
            if (!DbMain.CheckSaved(false, false, null)) {
                throw new Exception("Something went wrong while creating a session!");
            }

            OnSessionCreated(new SessionEventArgs(sessionId));
        }

        protected void OnSessionCreated(SessionEventArgs e) {
            // With no subscribers, the new session id is dropped.
            if (SessionCreated != null) {
                SessionCreated(this, e);
            }
        }


        public void CreateHWSessionDestination(decimal sessionId, DbAccessor accessor) {
            // The accessor is only checked for null. The destination is a LOCAL_HW entry for the
            // session, using the local listening hardware id from settings.
            if (accessor != null) {
                DbXmlExecutor.Execute(
                    "InsertDestinationToSession"
                    , CreateHWSessionDestinationDone
                    , new object[]{
                        sessionId
                        , AdminMain.m_localSettings.m_listeningInHwId
                        , (string)"LOCAL_HW"
                        , false
                        , false
                    });
            }
        }

        private void CreateHWSessionDestinationDone(DbXmlTask task) {
            // The result of the save check is ignored here.
            DbMain.CheckSaved(false, false, (WrapperBoolDel)null);
        }
    }
}
