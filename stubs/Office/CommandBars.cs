// Stand-in for Microsoft Office's shared library (office.dll, Microsoft.Office.Core): command bars
// whose controls are WinForms tool strip items (the stand-in Outlook explorer docks the strips), and
// the language settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Microsoft.Office.Interop.Outlook")]

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }
    public enum MsoButtonStyle { msoButtonCaption = 2, msoButtonIconAndCaption = 3 }
    public enum MsoAppLanguageID { msoLanguageIDInstall = 1 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>
    /// get_LanguageID gives the Windows installed UI culture, not the language Office itself was
    /// installed with.
    /// </summary>
    public class LanguageSettings
    {
        /// <summary>The language the machine was installed with, as a locale id.</summary>
        public int get_LanguageID(MsoAppLanguageID Id) { return CultureInfo.InstalledUICulture.LCID; }
    }

    public class CommandBars
    {
        private readonly List<CommandBar> _bars;
        internal CommandBars(params CommandBar[] bars) { _bars = new List<CommandBar>(bars); }

        public CommandBar this[object Index]
        {
            get { return _bars.Find(b => b.Name == Convert.ToString(Index)) ?? throw new ArgumentException("No command bar named " + Index); }
        }
    }

    public class CommandBar
    {
        internal readonly string Name;
        internal readonly ToolStrip Strip;
        private readonly CommandBarControls _controls;

        internal CommandBar(string name, ToolStrip strip)
        {
            Name = name;
            Strip = strip;
            _controls = new CommandBarControls(strip.Items, strip is MenuStrip);
        }

        public CommandBarControls Controls { get { return _controls; } }

        /// <summary>First control matching every argument that is given (not Missing); null if none.</summary>
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
        {
            return _controls.Find(Type, Id, Tag, Visible is bool && (bool)Visible, Recursive is bool && (bool)Recursive);
        }

        /// <summary>Back to the built-in layout: every added control goes, in popups too.</summary>
        public void Reset() { _controls.Reset(); }
    }

    public class CommandBarControls
    {
        private readonly ToolStripItemCollection _items;
        private readonly bool _menu;
        private readonly List<CommandBarControl> _list = new List<CommandBarControl>();

        internal CommandBarControls(ToolStripItemCollection items, bool menu) { _items = items; _menu = menu; }

        /// <summary>By 1-based position or by caption (ignoring '&amp;'); throws when absent.</summary>
        public CommandBarControl this[object Index]
        {
            get
            {
                if (Index is int) return _list[(int)Index - 1];
                string caption = Convert.ToString(Index).Replace("&", "");
                foreach (CommandBarControl c in _list)
                    if (c.Caption.Replace("&", "") == caption) return c;
                throw new ArgumentException("No control with caption " + Index);
            }
        }

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            // Parameter and Temporary are ignored, and an Id gives a blank user control rather
            // than that built-in control. Any type but a popup becomes a button, where Office also
            // offers edit boxes, drop-downs and combo boxes.
            MsoControlType type = Given(Type) ? (MsoControlType)Type : MsoControlType.msoControlButton;
            int before = Given(Before) ? Convert.ToInt32(Before) : _list.Count + 1;
            return Insert(type, Given(Id) ? Convert.ToInt32(Id) : 1, "", false, before);
        }

        internal CommandBarControl Insert(MsoControlType type, int id, string caption, bool builtIn, int before)
        {
            CommandBarControl c;
            if (type == MsoControlType.msoControlPopup)
                c = new CommandBarPopup(new ToolStripMenuItem(caption));
            else
                c = new CommandBarButton(_menu ? (ToolStripItem)new ToolStripMenuItem(caption) : new ToolStripButton(caption));
            c.Type = type;
            c.Id = id;
            c.BuiltIn = builtIn;
            c.Owner = this;
            int at = Math.Max(0, Math.Min(before - 1, _list.Count));
            _list.Insert(at, c);
            _items.Insert(at, c.Item);
            return c;
        }

        internal void Remove(CommandBarControl c) { _list.Remove(c); _items.Remove(c.Item); }

        /// <summary>
        /// Built-in controls that were deleted are not restored here, unlike Office's Reset.
        /// </summary>
        internal void Reset()
        {
            foreach (CommandBarControl c in _list.ToArray())
            {
                if (!c.BuiltIn) c.Delete(Missing.Value);
                else if (c is CommandBarPopup) ((CommandBarPopup)c).Controls.Reset();
            }
        }

        internal CommandBarControl Find(object type, object id, object tag, bool visible, bool recursive)
        {
            foreach (CommandBarControl c in _list)
            {
                if ((!Given(type) || (MsoControlType)type == c.Type) && (!Given(id) || Convert.ToInt32(id) == c.Id)
                    && (!Given(tag) || Equals(tag, c.Tag)) && (!visible || c.Visible))
                    return c;
                if (recursive && c is CommandBarPopup)
                {
                    CommandBarControl found = ((CommandBarPopup)c).Controls.Find(type, id, tag, visible, true);
                    if (found != null) return found;
                }
            }
            return null;
        }

        private static bool Given(object arg) { return arg != null && !(arg is Missing); }
    }

    public class CommandBarControl
    {
        internal readonly ToolStripItem Item;
        internal CommandBarControls Owner;
        internal MsoControlType Type;
        internal int Id;
        internal bool BuiltIn;

        internal CommandBarControl(ToolStripItem item) { Item = item; }

        public string Caption { get { return Item.Text; } set { Item.Text = value; } }
        public string Tag { get; set; }
        public bool Visible { get { return Item.Available; } set { Item.Available = value; } }
        public bool Enabled { get { return Item.Enabled; } set { Item.Enabled = value; } }
        public void Delete(object Temporary) { Owner.Remove(this); }
    }

    public class CommandBarButton : CommandBarControl
    {
        private MsoButtonStyle _style = MsoButtonStyle.msoButtonCaption;

        internal CommandBarButton(ToolStripItem item) : base(item)
        {
            item.DisplayStyle = ToolStripItemDisplayStyle.Text;
            item.Click += delegate
            {
                // CancelDefault is ignored: these buttons have no default action to cancel.
                bool cancel = false;
                _CommandBarButtonEvents_ClickEventHandler click = Click;
                if (click != null) click(this, ref cancel);
            };
        }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public MsoButtonStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                // Any style but icon-and-caption shows text only, so an icon-only style does not
                // show the image alone as it would in Office.
                Item.DisplayStyle = value == MsoButtonStyle.msoButtonIconAndCaption
                    ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
            }
        }

        /// <summary>Number of a built-in face; there is no face library here, so the button keeps its image.</summary>
        public int FaceId { get; set; }

        /// <summary>The button's image goes to the clipboard (nothing happens without one).</summary>
        public void CopyFace()
        {
            if (Item.Image != null) Clipboard.SetImage(Item.Image);
        }

        /// <summary>The clipboard's image becomes the button's image.</summary>
        public void PasteFace()
        {
            if (Clipboard.ContainsImage()) Item.Image = Clipboard.GetImage();
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        private readonly CommandBarControls _controls;

        internal CommandBarPopup(ToolStripMenuItem item) : base(item)
        {
            _controls = new CommandBarControls(item.DropDownItems, true);
        }

        public CommandBarControls Controls { get { return _controls; } }
    }
}
