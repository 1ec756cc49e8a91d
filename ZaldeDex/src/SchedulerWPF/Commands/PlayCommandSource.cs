/*
 * Fills and syncs the file list for a PLAY command. Init registers three data views. When data
 * changes, DbDataChanged finds the action's session source, loads its files from the playlist or
 * generated-view table, and rebuilds m_data.Files with a "from beginning" entry first. The view's
 * events then call StartFromBeginning or SelectFile, which write the chosen file id back to the
 * shared m_sequenceAction.
 */
using System;
using System.Data;
using System.IO;
using CommonUtils;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class PlayCommandSource : DbWpfCommonSource
    {
        /// <summary>
        /// Keys for GetDataView; each must match the name given to AddDataView in the Init helpers.
        /// </summary>
        public const string PlaylistFilesParameter = "PlaylistFiles";
        public const string GeneratedViewFilesParameter = "GeneratedViewFiles";
        public const string SessionsSourcesParameter = "SessionsSources";

        /// <summary>
        /// Set on each DbDataChanged from the parent's "Action". Stays null until then, and
        /// SelectFile does nothing while it is null.
        /// </summary>
        private ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity m_sequenceAction;
        private PlayCommandData m_data = new PlayCommandData();
        
        public PlayCommandSource(DbWpfView view)
            : base(view)
        {
            // The view binds directly to m_data, so property changes there update the controls.
            m_View.DataContext = m_data;
        }

        public void Init(int playlistPar, int generatedViewFilesPar, int sessionsSourcesPar)
        {
            base.Init();

            // The order matches the parameter indices the control obtained from AddNeededPar.
            InitializePlaylistFiles(playlistPar);
            InitializeGeneratedViewFiles(generatedViewFilesPar);
            InitializeSessionsSources(sessionsSourcesPar);
        }

        private void InitializePlaylistFiles(int playlistPar)
        {
            AddDataView(playlistPar, PlaylistFilesParameter, false,
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.FileId.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.FileId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnType)
                );
        }

        private void InitializeGeneratedViewFiles(int generatedViewFilesPar)
        {
            // Unlike the other two views, this one passes true for the third argument.
            AddDataView(generatedViewFilesPar, GeneratedViewFilesParameter, true,
                new DbAssignColumn(ELLELIX_SEST_GEN_VIEW_FILES.pDescription.ColumnName, ELLELIX_SEST_GEN_VIEW_FILES.pDescription.ColumnType),
				new DbAssignColumn(ELLELIX_SEST_GEN_VIEW_FILES.Duration.ColumnName, ELLELIX_SEST_GEN_VIEW_FILES.Duration.ColumnType)
                );
        }

        private void InitializeSessionsSources(int sessionsSourcesPar)
        {
            AddDataView(sessionsSourcesPar, SessionsSourcesParameter, false,
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.SourceId.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES.Id.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnType)
                );
        }

        public void StartFromBeginning()
        {
            // After DbDataChanged, index 0 is always the "from beginning" entry. Before any data
            // the list is empty and nothing happens.
            if (m_data.Files.Count > 0)
            {
                m_data.SelectedFile = m_data.Files[0];
            }
        }

        public void SelectFile()
        {
            if (m_sequenceAction != null && m_data.SelectedFile != null)
            {
                // Picking the first entry stores NoFileId (-1) as the selected file.
                m_sequenceAction.SelectedFileId = m_data.SelectedFile.FileId;
            }
        }

        #region IWpfDataView

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView sessionsSources = GetDataView(SessionsSourcesParameter);
            DataView playlistFiles = GetDataView(PlaylistFilesParameter);
            DataView generatedViewFiles = GetDataView(GeneratedViewFilesParameter);

            // Re-read on every data change, so edits always go to the current parent action.
            m_sequenceAction = m_View.GetProvidedParFromParent("Action") as ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity;

            if (m_sequenceAction != null)
            {
                // A CmdPar3 of -1 disables the editor.
                m_data.IsEnabled = m_sequenceAction.CmdPar3 != -1m;

                // Builds a filter such as "SessionId=5 AND SourceId=7" from the action's own
                // values.
                DataRow[] foundSessionsSource = sessionsSources.Table.Select(string.Format("{0}={1} AND {2}={3}",
                    ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnName, m_sequenceAction.SessionId,
                    ELLELIX_SEST_SESSIONS_SOURCES.SourceId.ColumnName, m_sequenceAction.SourceId
                    ));
                // Zero or several matches leave Files and the selection unchanged from the last
                // refresh.
                if (foundSessionsSource.Length == 1)
                {
                    ELLELIX_SEST_SESSIONS_SOURCES_Entity currSessionsSources = new ELLELIX_SEST_SESSIONS_SOURCES_Entity(foundSessionsSource[0]);
                    // This Id is used as the GenViewId or PlayListId filter value, depending on
                    // the source type.
                    decimal filesContainerId = currSessionsSources.Id;

                    DataRow[] foundFiles;

                    if (currSessionsSources.Type == ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.GEN_VIEW)
                    {
                        foundFiles = generatedViewFiles.Table.Select(string.Format("{0}={1}",
                            ELLELIX_SEST_GEN_VIEW_FILES.GenViewId.ColumnName, filesContainerId));
                    }
                    else
                    {
                        // Playlist files are sorted by ascending priority; generated-view files
                        // keep the table order.
                        foundFiles = playlistFiles.Table.Select(
                            string.Format("{0}={1}", ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName, filesContainerId),
                            ELLELIX_SEST_PLAY_LISTS_FILES.PriorityASC);
                    }

                    // The header text is the localized string in upper case inside asterisks, with
                    // NoFileId so SelectFile stores -1 for it.
                    FileData fromBeginningItem = new FileData()
                    {
                        FileId = FileData.NoFileId,
                        Text = string.Format("*** {0} ***", National.GetText("SCHED_ACTION_PLAY_FROMBEGININGITEM").ToUpper())
                    };

                    // Defaults to the header unless a real file matches the stored SelectedFileId.
                    FileData selectedFile = fromBeginningItem;

                    // Cleared and rebuilt on each refresh, so the list always mirrors the current
                    // rows.
                    m_data.Files.Clear();
                    m_data.Files.Add(fromBeginningItem);
                    if (foundFiles.Length != 0)
                    {
                        foreach (DataRow fileDr in foundFiles)
                        {
                            FileData newFile = new FileData();
                            // Only the table name tells the two row kinds apart, because
                            // foundFiles comes from one table or the other.
                            if (fileDr.Table.TableName == ELLELIX_SEST_PLAY_LISTS_FILES.TableName)
                            {
                                ELLELIX_SEST_PLAY_LISTS_FILES_Entity playListFile = new ELLELIX_SEST_PLAY_LISTS_FILES_Entity(fileDr);
                                newFile.FileId = playListFile.FileId;
                                // "" is passed as the fallback. Only the file name is shown, so
                                // "C:\media\intro.mp4" displays as "intro.mp4".
                                string filePath = Common.Utils.GetValueFromDBObject(playListFile.FileName, "");
                                newFile.Text = Path.GetFileName(filePath);
                            }
                            else
                            {
                                ELLELIX_SEST_GEN_VIEW_FILES_Entity genViewFile = new ELLELIX_SEST_GEN_VIEW_FILES_Entity(fileDr);
                                // Generated-view entries use GenViewFileId and their description
                                // as the text.
                                newFile.FileId = genViewFile.GenViewFileId;
                                newFile.Text = genViewFile.Description;
                            }
                            // If several rows share the id, the last one wins. For example,
                            // SelectedFileId 42 selects the row with FileId 42.
                            if (newFile.FileId == m_sequenceAction.SelectedFileId)
                            {
                                selectedFile = newFile;
                            }
                            m_data.Files.Add(newFile);
                        }
                    }
                    // Set after the list is complete, so the bound selection always refers to an
                    // item already in Files.
                    m_data.SelectedFile = selectedFile;
                }
            }
		}
		
        /// <summary>
        /// The source holds no resources, so there is nothing to release.
        /// </summary>
        protected override void Exit()
        {
            
        }

        #endregion
    }
}
