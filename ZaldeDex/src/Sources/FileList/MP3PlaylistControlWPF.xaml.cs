/*
 * Code-behind for a WPF playlist editor view that shows a playlist's files in a ListView and
 * forwards toolbar commands to an MP3PlaylistSource. Init registers three data requests (onboard
 * storages, the playlist row, and the playlist's files ordered by priority), then hands their
 * handles to the source, which does the actual work. Each routed command has a CanExecute/Executed
 * pair; the move commands depend on the source's loaded state, so the source's data-changed event
 * forces WPF to re-query them. Selection changes in the list are mirrored onto the items' own
 * IsSelected flags.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using AdminAPI;
using AdminAPI.Helpers;
using CommonUtils;
using CommonAppAPI;
using System.Collections.Generic;
using WPFToolkit.Extended.Controls;
using ZaldeDex.Entities;
using Wrapper;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// Interaction logic for MP3PlaylistControlWPF.xaml
    /// </summary>
    public partial class MP3PlaylistControlWPF : DbWpfView
    {
        private MP3PlaylistSource m_source;       
        
        public MP3PlaylistControlWPF()
        {
            // The named columns and tooltips only exist after InitializeComponent, so Localize
            // must run after it.
            InitializeComponent();
            Localize();
        }
       
        void Localize()
        {
            gvcPriority.Header = National.GetText("MP3_PLAYLIST_FILE_PRIORITY");
            gvcDuration.Header = National.GetText("MP3_PLAYLIST_FILE_DURATION");
            gvcFilename.Header = National.GetText("MP3_PLAYLIST_FILE_FILENAME");

            ttAddFiles.Content = National.GetText("PLAYLIST_ADD_FILES");
            ttRemoveFiles.Content = National.GetText("PLAYLIST_REMOVE_FILES");
            ttRemovePlaylist.Content = National.GetText("PLAYLIST_REMOVE_PLAYLIST");
            ttUp.Content = National.GetText("PLAYLIST_MOVE_FILE_UP");
            ttDown.Content = National.GetText("PLAYLIST_MOVE_FILE_DOWN");
            ttAddUrl.Content = National.GetText("PLAYLIST_ADD_URL");
        }        

        public override void Init()
        {
            base.Init();
            // Requests the onboard physical storages: four columns, filtered to the ONBOARD type
            // and a fixed location value, with no parameter and no ordering.
            int onboardStoragesPar = AddNeededPar(Constants.FS_PHYSICAL_STORAGE.TableName, string.Empty,
                Constants.BasicTable.Join(Constants.FS_PHYSICAL_STORAGE.Key_Type.ColumnName, 
                Constants.FS_PHYSICAL_STORAGE.Key_Location.ColumnName,
                Constants.FS_PHYSICAL_STORAGE.Name.ColumnName,
                Constants.FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnName),
                string.Format("{0}='{1}' AND {2}={3}", 
                Constants.FS_PHYSICAL_STORAGE.Key_Type.ColumnName,
                Constants.FS_PHYSICAL_STORAGE.Key_Type.ValueType.ONBOARD, 
                Constants.FS_PHYSICAL_STORAGE.Key_Location.ColumnName,
                4),
                string.Empty);

            // One parameter placeholder is shared by the next two requests, so the playlist row
            // and its files are both keyed by the same playlist id.
            string playListIdPar = Constants.BasicTable.CreatePar("PlayListId");                                                      
            int playlistsPar = AddNeededPar(Constants.ELLELIX_SEST_PLAY_LISTS.TableName, playListIdPar,
                string.Empty,
                string.Format("{0}={1}",
                Constants.ELLELIX_SEST_PLAY_LISTS.PlayListId.ColumnName,
                playListIdPar),
                string.Empty);

            // Files are requested in ascending priority, so they arrive in playlist order.
            int playlistFilesPar = AddNeededPar(Constants.ELLELIX_SEST_PLAY_LISTS_FILES.TableName, string.Empty,
                Constants.BasicTable.Join(Constants.ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName,
                Constants.ELLELIX_SEST_PLAY_LISTS_FILES.FileId.ColumnName,
                Constants.ELLELIX_SEST_PLAY_LISTS_FILES.Priority.ColumnName,
                Constants.ELLELIX_SEST_PLAY_LISTS_FILES.pFileName.ColumnName,
                Constants.ELLELIX_SEST_PLAY_LISTS_FILES.Duration.ColumnName),
                string.Format("{0}={1}",
                Constants.ELLELIX_SEST_PLAY_LISTS_FILES.PlayListId.ColumnName,
                playListIdPar),
                Constants.BasicTable.PriorityASC);
                
            // The source is built against this view and gets its handles only after all three
            // requests have been registered; the handler is attached before the source is added to
            // the view.
            m_source = new MP3PlaylistSource(this);
            m_source.InitializeControls(gvcFilename);
            m_source.Init(onboardStoragesPar, playlistsPar, playlistFilesPar);
            m_source.DbDataChangedEvent += m_source_DbDataChangedEvent;              
            AddSource(m_source);  
        } 
               

        #region Command handlers
        private void CommandBindingRemovePlaylistFilesCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void CommandBindingRemovePlaylistFilesCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.RemoveSelectedFiles();
        }

        private void CommandBindingInsertFilesCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void CommandBindingInsertFilesCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.AddFiles();
        }

        private void CommandBindingMoveFilesUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // m_source is null until Init has run, so the check keeps CanExecute from throwing.
            // Moving is offered only once the source reports it is loaded and has files.
            e.CanExecute = (m_source != null && m_source.Loaded() && m_source.HasPlaylistFiles());
            e.Handled = true;
        }
        private void CommandBindingMoveFilesUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.MoveUp();
        }

        private void CommandBindingMoveFilesDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_source != null && m_source.Loaded() && m_source.HasPlaylistFiles());
            e.Handled = true;
        }
        private void CommandBindingMoveFilesDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.MoveDown();
        }

        private void CommandBindingRemovePlaylistCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void CommandBindingRemovePlaylistCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.RemovePlaylist();
        }

        private void CommandBindingInsertDirectoryCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        
        private void CommandBindingInsertDirectoryCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.AddDirectory();
        }

        private void CommandBindingAddUrlCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void CommandBindingAddUrlCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_source.AddUrl();
        }

        #endregion

        #region Toolbar buttons commands
        /// <summary>
        /// Static, so every instance of this view shares one command object of each kind.
        /// </summary>
        public static RoutedCommand RemovePlaylistFilesCommand = new RoutedCommand();
        public static RoutedCommand InsertFilesCommand = new RoutedCommand();
        public static RoutedCommand InsertDirectoryCommand = new RoutedCommand();
        public static RoutedCommand MoveFilesUpCommand = new RoutedCommand();
        public static RoutedCommand MoveFilesDownCommand = new RoutedCommand();
        public static RoutedCommand RemovePlaylistCommand = new RoutedCommand();
        public static RoutedCommand AddUrlCommand = new RoutedCommand();
        #endregion

        /// <summary>
        /// Help method that sets IsSelected on the items of a non-generic list via reflection.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="isSelected"></param>
        void SetIsSelected(IList items, bool isSelected)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            // The property is looked up once, on the first item's type, and then set on every item
            // in the list. Items without a bool IsSelected are left alone.
            System.Reflection.PropertyInfo pi = items[0].GetType().GetProperty("IsSelected",
                typeof(bool));
            if (pi == null)
            {// IsSelected isn't found
                return;
            }

            foreach (var item in items)
            {
                pi.SetValue(item, isSelected, null);
            }
        }

        private void lvFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For example, moving the selection from item A to item B gives AddedItems [B] and
            // RemovedItems [A], so B becomes true and A becomes false.
            SetIsSelected(e.AddedItems, true);
            SetIsSelected(e.RemovedItems, false);
        }

        /// <summary>
        /// Sets focus to the ListView even when right mouse button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvFiles_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only focus changes; the event is not marked handled, so the right-click still
            // reaches the list.
            lvFiles.Focus();            
        }

        void m_source_DbDataChangedEvent()
        {
            // WPF re-queries CanExecute only on its own triggers, so without this call the move
            // buttons would keep a stale enabled state after the data loads or changes.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
