/*
 * Supplies the control panel's named bitmaps through static read-only properties. Each property is
 * one call to a shared helper that makes a fully transparent bitmap of a fixed size and tags it
 * with the property's name. Because every read builds a new Bitmap, two reads of the same property
 * never return the same object. Each caller gets an image of its own, and disposing it does not
 * affect other callers. The pixel size comes only from the numbers passed in each property, never
 * from the property's name.
 */
using System.Drawing;

namespace ZaldeDex.Properties
{
    /// <summary>
    /// The control panel's images. The image files are not part of the sources, so each image is
    /// a blank (transparent) placeholder of its size, made anew on every read like a resource.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Builds a width x height bitmap and clears it to transparent. For example, Image("key",
        /// 16, 16) gives a 16 x 16 bitmap whose Tag is "key".
        /// </summary>
        private static Bitmap Image(string name, int width, int height)
        {
            // A Bitmap made from a width and height alone uses 32-bit ARGB pixels, so the
            // transparent clear below keeps its alpha.
            Bitmap image = new Bitmap(width, height);
            // The using block disposes only the Graphics. The bitmap itself is returned to the
            // caller.
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.Transparent);
            // The name is kept in Tag, so callers can tell these otherwise identical blank images
            // apart.
            image.Tag = name;
            return image;
        }

        /// <summary>
        /// Both arrow images are 16 x 16.
        /// </summary>
        internal static Bitmap DoubleArrowLeft { get { return Image("DoubleArrowLeft", 16, 16); } }
        internal static Bitmap DoubleArrowRight { get { return Image("DoubleArrowRight", 16, 16); } }
        /// <summary>
        /// The _16 images, together with their _over_ and _HO_ counterparts, are all 16 x 16. Each
        /// counterpart is a separate bitmap.
        /// </summary>
        internal static Bitmap Mute_16 { get { return Image("Mute_16", 16, 16); } }
        internal static Bitmap Mute_over_16 { get { return Image("Mute_over_16", 16, 16); } }
        internal static Bitmap PlaylistNext_16 { get { return Image("PlaylistNext_16", 16, 16); } }
        internal static Bitmap PlaylistNext_HO_16 { get { return Image("PlaylistNext_HO_16", 16, 16); } }
        internal static Bitmap PlaylistNoRepeat_16 { get { return Image("PlaylistNoRepeat_16", 16, 16); } }
        internal static Bitmap PlaylistNoRepeat_HO_16 { get { return Image("PlaylistNoRepeat_HO_16", 16, 16); } }
        internal static Bitmap PlaylistOrdered_16 { get { return Image("PlaylistOrdered_16", 16, 16); } }
        internal static Bitmap PlaylistOrdered_HO_16 { get { return Image("PlaylistOrdered_HO_16", 16, 16); } }
        internal static Bitmap PlaylistPause_16 { get { return Image("PlaylistPause_16", 16, 16); } }
        internal static Bitmap PlaylistPause_HO_16 { get { return Image("PlaylistPause_HO_16", 16, 16); } }
        internal static Bitmap PlaylistPlay_16 { get { return Image("PlaylistPlay_16", 16, 16); } }
        internal static Bitmap PlaylistPlay_HO_16 { get { return Image("PlaylistPlay_HO_16", 16, 16); } }
        internal static Bitmap PlaylistPrev_16 { get { return Image("PlaylistPrev_16", 16, 16); } }
        internal static Bitmap PlaylistPrev_HO_16 { get { return Image("PlaylistPrev_HO_16", 16, 16); } }
        internal static Bitmap PlaylistRepeat_16 { get { return Image("PlaylistRepeat_16", 16, 16); } }
        internal static Bitmap PlaylistRepeat_HO_16 { get { return Image("PlaylistRepeat_HO_16", 16, 16); } }
        internal static Bitmap PlaylistShuffle_16 { get { return Image("PlaylistShuffle_16", 16, 16); } }
        internal static Bitmap PlaylistShuffle_HO_16 { get { return Image("PlaylistShuffle_HO_16", 16, 16); } }
        internal static Bitmap PlaylistStop_16 { get { return Image("PlaylistStop_16", 16, 16); } }
        internal static Bitmap PlaylistStop_HO_16 { get { return Image("PlaylistStop_HO_16", 16, 16); } }
        /// <summary>
        /// The _32 session images and their _dark counterparts are all 32 x 32.
        /// </summary>
        internal static Bitmap SessionActivate_32 { get { return Image("SessionActivate_32", 32, 32); } }
        internal static Bitmap SessionActivate_dark_32 { get { return Image("SessionActivate_dark_32", 32, 32); } }
        internal static Bitmap SessionDeactivate_32 { get { return Image("SessionDeactivate_32", 32, 32); } }
        internal static Bitmap SessionDeactivate_dark_32 { get { return Image("SessionDeactivate_dark_32", 32, 32); } }
        /// <summary>
        /// SessionDelete has no size suffix and is 16 x 16, unlike the 32-pixel session images
        /// around it.
        /// </summary>
        internal static Bitmap SessionDelete { get { return Image("SessionDelete", 16, 16); } }
        internal static Bitmap SessionListeningIn_OFF_32 { get { return Image("SessionListeningIn_OFF_32", 32, 32); } }
        internal static Bitmap SessionListeningIn_OFF_dark_32 { get { return Image("SessionListeningIn_OFF_dark_32", 32, 32); } }
        internal static Bitmap SessionListeningIn_ON_32 { get { return Image("SessionListeningIn_ON_32", 32, 32); } }
        internal static Bitmap SessionListeningIn_ON_dark_32 { get { return Image("SessionListeningIn_ON_dark_32", 32, 32); } }
        /// <summary>
        /// The trash, mute and unmute images here are 16 x 16.
        /// </summary>
        internal static Bitmap Trash_16 { get { return Image("Trash_16", 16, 16); } }
        internal static Bitmap Trash_over_16 { get { return Image("Trash_over_16", 16, 16); } }
        internal static Bitmap Unmute_16 { get { return Image("Unmute_16", 16, 16); } }
        internal static Bitmap Unmute_over_16 { get { return Image("Unmute_over_16", 16, 16); } }
        /// <summary>
        /// The lower-case names from here down keep the sizes given in code: 16, 32 or 64.
        /// </summary>
        internal static Bitmap bulb_off { get { return Image("bulb_off", 16, 16); } }
        internal static Bitmap bulb_on { get { return Image("bulb_on", 16, 16); } }
        internal static Bitmap context_add { get { return Image("context_add", 16, 16); } }
        internal static Bitmap context_add_group { get { return Image("context_add_group", 16, 16); } }
        internal static Bitmap context_create { get { return Image("context_create", 16, 16); } }
        internal static Bitmap context_delete { get { return Image("context_delete", 16, 16); } }
        internal static Bitmap context_delete_group { get { return Image("context_delete_group", 16, 16); } }
        internal static Bitmap context_rename { get { return Image("context_rename", 16, 16); } }
        /// <summary>
        /// All four groupbox images are 64 x 64.
        /// </summary>
        internal static Bitmap groupbox1 { get { return Image("groupbox1", 64, 64); } }
        internal static Bitmap groupbox1_focused { get { return Image("groupbox1_focused", 64, 64); } }
        internal static Bitmap groupbox1_void { get { return Image("groupbox1_void", 64, 64); } }
        internal static Bitmap groupbox3 { get { return Image("groupbox3", 64, 64); } }
        /// <summary>
        /// key is 16 x 16.
        /// </summary>
        internal static Bitmap key { get { return Image("key", 16, 16); } }
        /// <summary>
        /// Both main menu images are 32 x 32.
        /// </summary>
        internal static Bitmap main_menu_sources { get { return Image("main_menu_sources", 32, 32); } }
        internal static Bitmap main_menu_speakers { get { return Image("main_menu_speakers", 32, 32); } }
        internal static Bitmap mute { get { return Image("mute", 16, 16); } }
        internal static Bitmap mute_dark { get { return Image("mute_dark", 16, 16); } }
        internal static Bitmap play_list_small_dark { get { return Image("play_list_small_dark", 16, 16); } }
        /// <summary>
        /// The slider backgrounds are 64 x 64, while the knots below are 16 x 16.
        /// </summary>
        internal static Bitmap pot_balance_slider_bg_horizontal { get { return Image("pot_balance_slider_bg_horizontal", 64, 64); } }
        internal static Bitmap pot_progress_slider_bg { get { return Image("pot_progress_slider_bg", 64, 64); } }
        internal static Bitmap pot_slider_bg { get { return Image("pot_slider_bg", 64, 64); } }
        internal static Bitmap pot_slider_knot { get { return Image("pot_slider_knot", 16, 16); } }
        internal static Bitmap pot_slider_knot_small_horizontal { get { return Image("pot_slider_knot_small_horizontal", 16, 16); } }
        /// <summary>
        /// progress_vertical and the three session pot backgrounds are 64 x 64.
        /// </summary>
        internal static Bitmap progress_vertical { get { return Image("progress_vertical", 64, 64); } }
        internal static Bitmap session_master_pot_bg { get { return Image("session_master_pot_bg", 64, 64); } }
        internal static Bitmap session_pot_bg { get { return Image("session_pot_bg", 64, 64); } }
        internal static Bitmap session_pot_focused_bg { get { return Image("session_pot_focused_bg", 64, 64); } }
        /// <summary>
        /// The remaining images are all 16 x 16.
        /// </summary>
        internal static Bitmap unmute { get { return Image("unmute", 16, 16); } }
        internal static Bitmap unmute_dark { get { return Image("unmute_dark", 16, 16); } }
        internal static Bitmap virtual_input_small_dark { get { return Image("virtual_input_small_dark", 16, 16); } }
        internal static Bitmap virtual_input_user_small_dark { get { return Image("virtual_input_user_small_dark", 16, 16); } }
    }
}
