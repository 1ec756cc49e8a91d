/*
 * Builds a split panel with the playlist's files on the left and the device storage browser on the
 * right, then Init binds each side to its own database parameter. The file list reads the files
 * table filtered by the provided PlayListId and sorted by Priority, so reordering is done by
 * changing Priority values. The storage view gets a wildcard filter built from
 * AdminConsts.supportedExtensions, so only files of those types can be picked.
 */
using System.Windows.Forms;
using AdminAPI.Cdri;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// WinForms properties of a playlist: its files (listView1, in priority order, through
    /// AssignMP3PlayList) beside the device's file storage (cdriFileView1, through AssignFileView),
    /// from which files are added to the playlist.
    /// </summary>
    public class MP3PlayListProp : DbBasicView
    {
        public ListView listView1;
        public CdriFileView cdriFileView1;
        public SkinnedBackground skinnedBackground1;
        private SplitContainer m_Split;

        public MP3PlayListProp()
        {
            m_Split = new SplitContainer();
            m_Split.Dock = DockStyle.Fill;
            listView1 = new ListView();
            listView1.Dock = DockStyle.Fill;
            listView1.View = View.List;
            listView1.Name = "listView1";
            cdriFileView1 = new CdriFileView();
            cdriFileView1.Dock = DockStyle.Fill;
            cdriFileView1.Name = "cdriFileView1";
            m_Split.Panel1.Controls.Add(listView1);
            m_Split.Panel2.Controls.Add(cdriFileView1);
            Controls.Add(m_Split);
            skinnedBackground1 = new SkinnedBackground();
            skinnedBackground1.DoomedControl = this;
        }

        public override void Init()
        {
            base.Init();
            // Only the rows of the playlist given by the PlayListId parameter are read, and they
            // are sorted by Priority so the list shows play order.
            int files = AddNeededPar("ELLELIX_SEST_PLAY_LISTS_FILES", "", "", "PlayListId=Par(PlayListId)", "Priority");
            AddAssign(new AssignMP3PlayList(this, listView1, files));
            int storage = AddNeededPar("FS_PHYSICAL_STORAGE", "", "");
            // The extensions are joined into a wildcard pattern. For example, { "mp3" } gives
            // "*.mp3", and { "mp3", "wav" } gives "*.mp3;*.wav".
            AddAssign(new AssignFileView(this, cdriFileView1, storage, "*." + string.Join(";*.", AdminConsts.supportedExtensions)));
        }
    }
}
