using System.Drawing;

namespace ZaldeDex.Scheduler
{
    public class DistinctColorPicker
    {
        /// <summary>
        /// Both counters are static and shared by every caller in the process.
        /// </summary>
        static int offset = 0; //pocatecni offset pro vybirani barvy (tzn. system sam muze volit barvu, v zavislosti na tom, jake barvy jiz byly pouzity u zdroju)
        static int actualI = 0;

        private static int[] colors = new int[] { 0x0247FE, 0x0392CE, 0x66B032, 0xD0EA2B, 0xFEFE33, 0xFABC02, 0xFB9902, 0xFD5308, 0xFE2712, 0xA7194B, 0x8601AF, 0x3D01A4 };
        
        private static int[] permutation = new int[] {0, 3, 6, 9, 1, 4, 7, 10, 2, 5, 8, 11 } ;
        private static int count = colors.Length;
        
        public static Color GetColor()
        {
            // For example, with offset 2 the third call has actualI 2, so i is 4, permutation[4]
            // is 1, and colors[1] is returned. The permutation steps through the table three
            // entries at a time, so consecutive colours are spread across the list.
            int i = (actualI++ + offset) % count;

            // Forces full alpha. unchecked is needed because 0xff000000 does not fit in a signed
            // int.
            int r = colors[permutation[i]] | unchecked((int)0xff000000);
            
            return Color.FromArgb(r);
        }

        /// <summary>
        /// The offset is kept. Only the call counter restarts.
        /// </summary>
        public static void Reset() {
            actualI = 0;
        }

        public static void SetOffset(int offset)
        {
            DistinctColorPicker.offset = offset;
        }
    }
}
