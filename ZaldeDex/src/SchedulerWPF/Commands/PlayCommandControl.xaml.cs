/*
 * Editor for the PLAY command. Init takes ActionId and the Action entity from the parent, asks for
 * the playlist-file, generated-view-file and session-source tables, and gives their parameter
 * indices to a PlayCommandSource. UI events are forwarded to that source, which holds all the
 * logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public partial class PlayCommandControl : DbWpfView
    {
        private PlayCommandSource m_source;

        public PlayCommandControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();
            // The source reads "Action" in DbDataChanged, so it must be provided here before data
            // arrives.
            AddProvidedParFromParent("ActionId", "Action");
            int playlistPar = AddNeededPar(ELLELIX_SEST_PLAY_LISTS_FILES.TableName);
            int generatedViewFilesPar = AddNeededPar(ELLELIX_SEST_GEN_VIEW_FILES.TableName);
            int sessionsSourcesPar = AddNeededPar(ELLELIX_SEST_SESSIONS_SOURCES.TableName);

            m_source = new PlayCommandSource(this);
            // The three indices are passed in the order Init expects: playlist, generated view,
            // sessions sources.
            m_source.Init(playlistPar, generatedViewFilesPar, sessionsSourcesPar);
            AddSource(m_source);
        }

        private void chbPlayFromFile_Checked(object sender, RoutedEventArgs e)
        {
            // Checking and unchecking both reset the selection to the first list entry.
            m_source.StartFromBeginning();
        }

        private void chbPlayFromFile_Unchecked(object sender, RoutedEventArgs e)
        {
            m_source.StartFromBeginning();
        }

        private void cmbFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the chosen file id back to the action entity.
            m_source.SelectFile();
        }
    }
}
