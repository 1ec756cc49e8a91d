/*
 * Backs a WPF playlist editor. It registers three data views (playlist, physical storage and
 * playlist files) and turns their rows into an MP3PlaylistData object that serves as the view's
 * DataContext. User actions go to the database as named DbXmlExecutor calls. Init must run first,
 * and InitializeControls must supply the file-name column before any playlist-file data arrives.
 * DbDataChanged reloads only the parts each change touches and then raises DbDataChangedEvent.
 * Reordering rewrites Priority on the in-memory items and rebuilds the list, while file, URL and
 * playlist changes all need a PlayListId provided by the parent view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using AdminAPI.Cdri;
using CommonUtils.Tasks;
using ZaldeDex.Common;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Wrapper;
using WrapperSP;

namespace ZaldeDex.Sources.FileList
{
    public class MP3PlaylistSource : DbWpfCommonSource
    {
        /// <summary>
        /// Names under which Init registers the data views; GetDataView looks them up by the same
        /// strings.
        /// </summary>
        public const string PhysicalStorageParameter = "PhysicalStorage";
        public const string PlaylistParameter = "Playlist";
        public const string PlaylistsFilesParameter = "PlaylistsFiles";

        /// <summary>
        /// Stays null until InitializeStorage sees a storage row; AddFiles passes it as the
        /// dialog's storage root either way.
        /// </summary>
        private CdriStorageAddr m_storageAddress = null;

        /// <summary>
        /// Created once and never reassigned. The view binds to it, so reloads change its contents
        /// rather than the reference.
        /// </summary>
        private MP3PlaylistData m_data = new MP3PlaylistData();
        public MP3PlaylistSource(DbWpfView view)
            : base(view)
        {
            ((System.Windows.FrameworkElement)m_View).DataContext = m_data;
        }

        private void InitializeDialog()
        {
            CreateFilter();
        }        

        private GridViewColumn m_filenameColumn;
        /// <summary>
        /// Must be called before any playlist-file data arrives, because Initialize resizes this
        /// column.
        /// </summary>
        public void InitializeControls(GridViewColumn filenameColumn)
        {
            m_filenameColumn = filenameColumn;
        }

        public void Init(
            int physicalStoragePar,
            int playListPar,
            int playListFilesPar)
        {
            Init();

            AddDataView(playListPar, PlaylistParameter, true,
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS.pName.ColumnName, ELLELIX_SEST_PLAY_LISTS.pName.ColumnType)
                );

            AddDataView(physicalStoragePar, PhysicalStorageParameter, true,
                new DbAssignColumn(FS_PHYSICAL_STORAGE.Name.ColumnName, FS_PHYSICAL_STORAGE.Name.ColumnType),
                new DbAssignColumn(FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnName, FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnType)
                );

            AddDataView(playListFilesPar, PlaylistsFilesParameter, true,
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnType),
                new DbAssignColumn(ELLELIX_SEST_PLAY_LISTS_FILES.Duration.ColumnName, ELLELIX_SEST_PLAY_LISTS_FILES.Duration.ColumnType)
                );
            // Cleared so that Loaded reports false until the next DbDataChanged completes a
            // reload.
            m_DbLoaded = false;
        }

        public event Action DbDataChangedEvent;
        private bool m_DbLoaded;
        /// <summary>
        /// A null event reloads the name, the files and the storage. A change to a playlist row
        /// refreshes only the name, and an Add on a playlist-file row only copies its duration.
        /// Both of those return early, so neither sets m_DbLoaded nor raises DbDataChangedEvent.
        /// Any other change reloads the file list.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            if (e == null)
            {
                InitializePlaylistInfo();
                Initialize();
                InitializeStorage();
            }
            else
            {
                if (e.m_Row.Table.TableName == ELLELIX_SEST_PLAY_LISTS.TableName)
                {
                    InitializePlaylistInfo();
                    return;
                }
                else if (e.m_Row.Table.TableName == ELLELIX_SEST_PLAY_LISTS_FILES.TableName && e.m_Type == SetDataEventType.Add)
                {
                    UpdateFile(new ELLELIX_SEST_PLAY_LISTS_FILES_Entity(e.m_Row));
                    return;
                }
                else
                {
                    Initialize();
                }
            }
            m_DbLoaded = true;
            if (DbDataChangedEvent != null)
            {
                DbDataChangedEvent();
            }
        }

        protected override void Exit()
        {
        }

        private void UpdateFile(ELLELIX_SEST_PLAY_LISTS_FILES_Entity playlistFile)
        {
            // Matches by FileId and copies only Duration. When no item matches, the change is
            // dropped.
            MP3PlaylistFileItemData file = (m_data.PlaylistFiles.FirstOrDefault(
                (file_) =>
                {
                    return (file_.FileId == playlistFile.FileId);
                }
                ) as MP3PlaylistFileItemData);
            if (file != null)
            {
                file.Duration = playlistFile.Duration;
            }
        }

        private void InitializeStorage()
        {
            DataView sourceStorages = GetDataView(PhysicalStorageParameter);

            // The first storage row is enough; with no rows, the previous address is kept.
            if (sourceStorages != null && sourceStorages.Count > 0)
            {
                DataRow phyStorage = sourceStorages[0].Row;
                m_storageAddress = new CdriStorageAddr(string.Empty, 4m);
            }
        }

        private void InitializePlaylistInfo()
        {
            DataView sourceDataView = GetDataView(PlaylistParameter);
            // Needs exactly one playlist row; zero rows or several rows blank the name.
            if (sourceDataView != null && sourceDataView.Count == 1)
            {
                DataRow dataRow = sourceDataView[0].Row;
                ELLELIX_SEST_PLAY_LISTS_Entity playlist = new ELLELIX_SEST_PLAY_LISTS_Entity(dataRow);
                m_data.PlaylistName = playlist.Name;
            }
            else
            {
                m_data.PlaylistName = string.Empty;
            }
        }

        private void Initialize()
        {
            DataView sourceDataView = GetDataView(PlaylistsFilesParameter);

            // Clears and recreates every item, so the old item objects and their selection are
            // gone afterwards. Callers that need a selection must set it again, as MoveUp and
            // MoveDown do.
            if (sourceDataView != null)
            {
                List<ELLELIX_SEST_PLAY_LISTS_FILES_Entity> files = ELLELIX_SEST_PLAY_LISTS_FILES_Entity.GetAll(sourceDataView);
                m_data.PlaylistFiles.Clear();
                foreach (var file in files)
                {
                    MP3PlaylistFileItemData fileItemData = new MP3PlaylistFileItemData(file);
                    m_data.PlaylistFiles.Add(fileItemData);
                }
                UpdateFilenameColumnWidth();
            }
        }

        private void UpdateFilenameColumnWidth()
        {
            // A GridViewColumn with Width NaN sizes itself to its content. Setting the measured
            // width and then NaN again changes the property twice, which makes the column measure
            // the new rows. Assigning NaN while it is already NaN would change nothing.
            if (double.IsNaN(m_filenameColumn.Width))
            {
                m_filenameColumn.Width = m_filenameColumn.ActualWidth;
            }
            m_filenameColumn.Width = double.NaN;
        }

        public void RemoveSelectedFiles()
        {
            // A missing parent value becomes -1, which stops the call; the same guard protects
            // every database action below.
            decimal playlistId = (decimal?)m_View.GetProvidedParFromParent("PlayListId") ?? decimal.MinusOne;
            if (playlistId == decimal.MinusOne)
            {
                return;
            }
            DbXmlArray files = new DbXmlArray();
            foreach (MP3PlaylistFileItemData file in m_data.PlaylistFiles)
            {
                if (file.IsSelected)
                {
                    files.Add(file.FileId);
                }
            }
            // Nothing is sent when no item is selected.
            if (files.Length == 0)
            {
                return;
            }
            DbXmlExecutor.Execute("DeleteMP3Array", null, playlistId, files, false);
        }

        private void SelectFiles(int startIndex, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Positions past the end are skipped, so a count that runs beyond the list is cut
                // short.
                if (startIndex + i < m_data.PlaylistFiles.Count)
                {
                    m_data.PlaylistFiles[startIndex + i].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Builds one filter item per entry in AdminConsts.supportedExtensions. An entry x gives
        /// the string id MP3_PLAYLIST_FILE_EXTENSION_ followed by x upper-cased, and the pattern
        /// *.x.
        /// </summary>
        private List<CdriFileDialog.FileFilterItem> CreateFilter()
        {
            List<CdriFileDialog.FileFilterItem> filter = new List<CdriFileDialog.FileFilterItem>();
            StringBuilder description = new StringBuilder();
            description.Append("All|");
            for (int i = 0; i < AdminConsts.supportedExtensions.Length; i++)
            {
                string value = AdminConsts.supportedExtensions[i];
                description.AppendFormat("*.{0}", value);
                if (i < AdminConsts.supportedExtensions.Length - 1)
                {
                    description.Append(";");
                }
            }
            for (int i = 0; i < AdminConsts.supportedExtensions.Length; i++)
            {
                description.Append("|");
                description.AppendFormat("(*.{0})|*.{0}", AdminConsts.supportedExtensions[i]);
                string value = AdminConsts.supportedExtensions[i];
                string avaliableStringId = string.Format("{0}{1}", "MP3_PLAYLIST_FILE_EXTENSION_", value.ToUpper());
                filter.Add(new CdriFileDialog.FileFilterItem(avaliableStringId, string.Format("*.{0}", value)));
            }
            return filter;
        }

        /// <summary>
        /// Moves the selected items up, gathered into one block. The range runs from one before the
        /// first selected item to the last selected one. Within it, selected items take the lowest
        /// priorities in their old order and the others follow, each priority being its range
        /// position plus the list's lowest priority. Example: with priorities 1 to 5 and items 2
        /// and 3 selected, the range is 1..3. Items 2 and 3 get 2 and 3, item 1 gets 4, and
        /// positions 1 and 2 are reselected.
        /// </summary>
        public void MoveUp()
        {
            List<int> indicesForSelectedItems = new List<int>();
            List<int> indicesForNotSelectedItems = new List<int>();

            MP3PlaylistFileItemData firstSelected = m_data.PlaylistFiles.FirstOrDefault((playlistFile) => playlistFile.IsSelected);
            MP3PlaylistFileItemData lastSelected = m_data.PlaylistFiles.LastOrDefault((playlistFile) => playlistFile.IsSelected);

            if (m_data.PlaylistFiles.Count == 0)
            {
                return;
            }
            decimal minPriority = m_data.PlaylistFiles.Min((f) => f.Priority);

            if (firstSelected == null || lastSelected == null)
            {
                return;
            }

            int firstSelectedIndex = m_data.PlaylistFiles.IndexOf(firstSelected);
            int lastSelectedIndex = m_data.PlaylistFiles.IndexOf(lastSelected);

            // When the first selected item is already at the top, the range starts there, so the
            // block only gathers.
            if (firstSelectedIndex > 0)
            {
                firstSelectedIndex -= 1;
            }

            List<MP3PlaylistFileItemData> tempSelected = new List<MP3PlaylistFileItemData>();
            List<MP3PlaylistFileItemData> tempNotSelected = new List<MP3PlaylistFileItemData>();

            for (int i = firstSelectedIndex; i <= lastSelectedIndex; ++i)
            {
                if (m_data.PlaylistFiles[i].IsSelected)
                {
                    indicesForSelectedItems.Add(i);
                    tempSelected.Add(m_data.PlaylistFiles[i]);
                }
                else
                {
                    indicesForNotSelectedItems.Add(i);
                    tempNotSelected.Add(m_data.PlaylistFiles[i]);
                }
            }

            for (int i = 0; i < indicesForSelectedItems.Count; ++i)
            {
                m_data.PlaylistFiles[indicesForSelectedItems[i]].Priority = firstSelectedIndex + i + minPriority;
            }

            for (int i = 0; i < indicesForNotSelectedItems.Count; ++i)
            {
                m_data.PlaylistFiles[indicesForNotSelectedItems[i]].Priority = firstSelectedIndex + indicesForSelectedItems.Count + i + minPriority;
            }

            // The rebuild drops the selection, so the moved block is reselected afterwards.
            Initialize();
            // Select movedi.UP
            SelectFiles(firstSelectedIndex, indicesForSelectedItems.Count);
        }

        /// <summary>
        /// Mirror of MoveUp. The range extends one past the last selected item, the non-selected
        /// items in it take the lowest priorities, and the selected block follows. Example: with
        /// priorities 1 to 5 and items 1 and 2 selected, the range is 1..3. Item 3 gets 2, items 1
        /// and 2 get 3 and 4, and positions 2 and 3 are reselected.
        /// </summary>
        public void MoveDown()
        {
            List<int> indicesForSelectedItems = new List<int>();
            List<int> indicesForNotSelectedItems = new List<int>();

            MP3PlaylistFileItemData firstSelected = m_data.PlaylistFiles.FirstOrDefault((playlistFile) => playlistFile.IsSelected);
            MP3PlaylistFileItemData lastSelected = m_data.PlaylistFiles.LastOrDefault((playlistFile) => playlistFile.IsSelected);

            if (m_data.PlaylistFiles.Count == 0)
            {
                return;
            }
            decimal minPriority = m_data.PlaylistFiles.Min((f) => f.Priority);

            if (firstSelected == null || lastSelected == null)
            {
                return;
            }

            int firstSelectedIndex = m_data.PlaylistFiles.IndexOf(firstSelected);
            int lastSelectedIndex = m_data.PlaylistFiles.IndexOf(lastSelected);

            // When the last selected item is already at the end, the range is not extended and the
            // block only gathers.
            if (lastSelectedIndex < m_data.PlaylistFiles.Count - 1)
            {
                ++lastSelectedIndex;
            }

            for (int i = firstSelectedIndex; i <= lastSelectedIndex; ++i)
            {
                if (m_data.PlaylistFiles[i].IsSelected)
                {
                    indicesForSelectedItems.Add(i);
                }
                else
                {
                    indicesForNotSelectedItems.Add(i);
                }
            }

            for (int i = 0; i < indicesForSelectedItems.Count; ++i)
            {
                m_data.PlaylistFiles[indicesForSelectedItems[i]].Priority = firstSelectedIndex + indicesForNotSelectedItems.Count + i + minPriority;
            }

            for (int i = 0; i < indicesForNotSelectedItems.Count; ++i)
            {
                m_data.PlaylistFiles[indicesForNotSelectedItems[i]].Priority = firstSelectedIndex + i + minPriority;
            }

            Initialize();
            // Select movedi.DOWN
            SelectFiles(firstSelectedIndex + indicesForNotSelectedItems.Count, indicesForSelectedItems.Count);
        }

        /// <summary>
        /// Lets the user pick files, starting in the user's Music folder, and inserts them into the
        /// parent's playlist with InsertMP3Array. The playlist id is checked only after the dialog
        /// closes with OK, so without an id the picked files are dropped without notice.
        /// </summary>
        public void AddFiles()
        {
            CdriFileDialog fileDialog = new CdriFileDialog();
            fileDialog.FileFilter = CreateFilter();
            fileDialog.AddStorageRoot(m_storageAddress as CdriAddr);
            fileDialog.FileFilter = CreateFilter();
            fileDialog.CheckSelection = false;

            fileDialog.DefaultPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

            if (fileDialog.ShowOpenFileDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LinkedList<string> fileStringList = fileDialog.SelectedFullFileNames;


                decimal playlistId = (decimal?)m_View.GetProvidedParFromParent("PlayListId") ?? decimal.MinusOne;
                if (playlistId == decimal.MinusOne)
                {
                    return;
                }
                DbXmlArray fileStringArray = new DbXmlArray(fileStringList.Count);

                foreach (string s in fileStringList)
                {
                    // Each single quote is doubled, as in an SQL string literal, so it's becomes
                    // it''s.
                    fileStringArray.Add(s.Replace("'", "''"));
                }

                DbXmlExecutor.Execute("InsertMP3Array", null, playlistId, fileStringArray, false);
            }    
        }

        public void AddDirectory()
        {
        }

        private void GetFilesInDirectory(string directory, ref List<string> files)
        {
            foreach (string filter in AdminConsts.supportedExtensions)
            {
                files.AddRange(Directory.GetFiles(directory, string.Format("*.{0}", filter)));
            }
        }

        private void GetFiles(string directory, ref List<string> files)
        {
            string[] newDirectories = Directory.GetDirectories(directory);
            GetFilesInDirectory(directory, ref files);
            foreach (string newDirectory in newDirectories)
            {
                GetFiles(newDirectory, ref files);
            }
        }

        /// <summary>
        /// Sends a one-element id array to DeletePlaylistsArray; unlike the file calls, no trailing
        /// false is passed.
        /// </summary>
        public void RemovePlaylist()
        {
            decimal playlistId = (decimal?)m_View.GetProvidedParFromParent("PlayListId") ?? decimal.MinusOne;
            if (playlistId == decimal.MinusOne)
            {
                return;
            }
            DbXmlArray playlists = new DbXmlArray();
            playlists.Add(playlistId);

            DbXmlExecutor.Execute("DeletePlaylistsArray", null, playlists);
        }

        /// <summary>
        /// True once DbDataChanged has finished a full or file-list reload since the last Init.
        /// </summary>
        public bool Loaded()
        {
            return m_DbLoaded;
        }

        public bool HasPlaylistFiles()
        {
            if (m_data == null) return false;
            return (m_data.PlaylistFiles.Count > 0);
        }

        /// <summary>
        /// Shows a task dialog and, on OK, sends its ReturnText together with the playlist id to
        /// InsertURL.
        /// </summary>
        public void AddUrl()
        {
            BasicTaskDialog dialog = new BasicTaskDialog((System.Drawing.Image)null, true, true, "PLAYLIST_ADD_URL_TEXT", "COMMON_APP_NAME", "PLAYLIST_ADD_URL", null, "COMMON_ADD", "COMMON_CANCEL");
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                decimal playlistId = (decimal?)m_View.GetProvidedParFromParent("PlayListId") ?? decimal.MinusOne;
                if (playlistId == decimal.MinusOne)
                {
                    return;
                }
                DbXmlExecutor.Execute("InsertURL", null, playlistId, dialog.ReturnText, false);
            }
        }
    }
}
