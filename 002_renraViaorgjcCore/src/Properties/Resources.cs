/*
 * The images the inbox explorer's toolbar and menus name. The art is a blank placeholder: each
 * property returns a new transparent 16x16 bitmap.
 */
using System.Drawing;

namespace renraVia.org.jcCore.Properties
{
    /// <summary>
    /// Every image property goes through Blank, so nothing is cached: each read makes a separate
    /// Bitmap, and two reads of one property give two objects that compare unequal by reference.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// new Bitmap(16, 16) uses the 32 bit ARGB format with every pixel zero, which makes the
        /// whole image transparent.
        /// </summary>
        private static Bitmap Blank
        {
            get { return new Bitmap(16, 16); }
        }

        /// <summary>
        /// From here on the properties differ only in their names; none of them can be told from
        /// another by its picture, and adding an image means adding one more line of this form.
        /// </summary>
        internal static Bitmap console_network { get { return Blank; } }
        internal static Bitmap data_information { get { return Blank; } }
        internal static Bitmap delete2 { get { return Blank; } }
        internal static Bitmap document_pulse { get { return Blank; } }
        internal static Bitmap exit { get { return Blank; } }
        internal static Bitmap first_aid { get { return Blank; } }
        internal static Bitmap flag_red { get { return Blank; } }
        internal static Bitmap gears { get { return Blank; } }
        internal static Bitmap gears_preferences { get { return Blank; } }
        internal static Bitmap graduation_hat1 { get { return Blank; } }
        internal static Bitmap home { get { return Blank; } }
        internal static Bitmap id_card_delete { get { return Blank; } }
        /// <summary>
        /// id_card_delete2 and id_card_delete give equal blank images, as do mail2_view1 and
        /// mail2_view below, though each read is a new object.
        /// </summary>
        internal static Bitmap id_card_delete2 { get { return Blank; } }
        internal static Bitmap id_card_ok { get { return Blank; } }
        internal static Bitmap line_chart { get { return Blank; } }
        internal static Bitmap mail1 { get { return Blank; } }
        internal static Bitmap mail2_view { get { return Blank; } }
        internal static Bitmap mail2_view1 { get { return Blank; } }
        internal static Bitmap mail_delete2 { get { return Blank; } }
        internal static Bitmap mail_earth { get { return Blank; } }
        internal static Bitmap mail_exchange { get { return Blank; } }
        internal static Bitmap mail_forward { get { return Blank; } }
        internal static Bitmap mail_out { get { return Blank; } }
        internal static Bitmap mail_write { get { return Blank; } }
        internal static Bitmap scroll_refresh { get { return Blank; } }
        internal static Bitmap server_new { get { return Blank; } }
        internal static Bitmap toolbox { get { return Blank; } }
        internal static Bitmap window { get { return Blank; } }
        internal static Bitmap window_new { get { return Blank; } }
        internal static Bitmap window_split_hor { get { return Blank; } }
        internal static Bitmap window_split_ver { get { return Blank; } }
        internal static Bitmap wrench { get { return Blank; } }
    }
}
