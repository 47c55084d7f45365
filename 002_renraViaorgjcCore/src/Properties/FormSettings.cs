/*
 * The inbox explorer's saved layout: column order and widths (List, DisplayIndex then Width for
 * each column), window size and location, and the splitter's orientation and distance. The
 * defaults are the designer's own values.
 */
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace renraVia.org.jcCore.Properties
{
    /// <summary>
    /// Values are kept per user and read or written by name through the base indexer; the getters
    /// unbox, so a stored value of another type throws InvalidCastException. Changes stay in memory
    /// until Save is called on the instance.
    /// </summary>
    internal sealed class FormSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// The one instance is made when the class is first used; Synchronized makes its access
        /// from several threads take turns.
        /// </summary>
        private static FormSettings defaultInstance = (FormSettings)Synchronized(new FormSettings());

        public static FormSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// List has no default value, so it reads as null until a list has been stored; the caller
        /// must allow for that.
        /// </summary>
        [UserScopedSetting]
        public ArrayList List
        {
            get { return (ArrayList)this["List"]; }
            set { this["List"] = value; }
        }

        /// <summary>
        /// The Size converter turns "1094, 632" into width 1094 and height 632, the same default as
        /// NewMailFormClientSize.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1094, 632")]
        public Size NewMailFormSize
        {
            get { return (Size)this["NewMailFormSize"]; }
            set { this["NewMailFormSize"] = value; }
        }

        /// <summary>
        /// "0, 0" places the window at the screen's top left corner until a location is stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point NewMailFormLocation
        {
            get { return (Point)this["NewMailFormLocation"]; }
            set { this["NewMailFormLocation"] = value; }
        }

        /// <summary>
        /// The text is parsed as the name of an Orientation member.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Vertical")]
        public Orientation NewMailSpliterOrientation
        {
            get { return (Orientation)this["NewMailSpliterOrientation"]; }
            set { this["NewMailSpliterOrientation"] = value; }
        }

        /// <summary>
        /// The distance is in pixels, measured along the orientation above.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("619")]
        public int NewMailSpliterDistance
        {
            get { return (int)this["NewMailSpliterDistance"]; }
            set { this["NewMailSpliterDistance"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1094, 632")]
        public Size NewMailFormClientSize
        {
            get { return (Size)this["NewMailFormClientSize"]; }
            set { this["NewMailFormClientSize"] = value; }
        }
    }
}
