using System.Windows.Forms;
using Wrapper;

namespace ZaldeDex.Sources.FileList {
    public partial class MP3PlaylistControl : Wrapper.NetSpkBasicView {
        public MP3PlaylistControl() {
            InitializeComponent();
            AddChildView( mP3PlaylistControlWPF1 );
        }

        public override void Init() {
            base.Init();
            // Selects one playlist's files with the lowest Priority first. PlayListId is filled
            // from the parent through Par(PlayListId).
            int selector = AddNeededPar(
                "ELLELIX_SEST_PLAY_LISTS_FILES", // таблица для выборки данных
                "",                     // дочерняя таблица (if any)
                "PlayListId,FileId,Priority,pFileName", // информация, выводимая в ListView 
                "PlayListId=Par(PlayListId)",   // условие селекта
                "Priority ASC"              // сортировка 
            );

            // Bound with the selector returned above, so it must be created after AddNeededPar.
            AssignMP3PlayList a = new AssignMP3PlayList(
                this,               // контрол, который мы привязываем
                new ListView(),     // фиктивный ListView 
                selector            // селектор (полученный выше)
            );
            AddAssign( a );


            AddProvidedParFromParent( new string[] { "PlayListId" } );
        }
    }
}
