// Stand-in for the commercial Windows Forms editor library that SymbolLookupControl is built on.
// A plain Windows Forms replacement written from the control's calls: only the members it uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum HorzAlignment { Default, Near }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class SuperToolTip
    {
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
        }
    }
}

namespace DevExpress.Utils.Menu
{
    public interface IDXMenuManager
    {
    }

    public class DXMenuItem
    {
        internal readonly string Caption;
        internal readonly EventHandler Click;
        public object Tag { get; set; }

        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            Click = click;
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        public bool Checked { get; set; }

        public DXMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged) : base(caption, checkedChanged)
        {
            Checked = check;
        }
    }

    public class DXPopupMenu
    {
        public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();

        /// <summary>
        /// Opens a context menu of the items at pt, in the control's coordinates. Clicking a check
        /// item flips it and calls its handler with the item as sender. The manager is not used.
        /// </summary>
        public void Show(IDXMenuManager manager, Control control, Point pt)
        {
            var menu = new ContextMenuStrip();
            foreach (var item in Items)
            {
                var check = item as DXMenuCheckItem;
                var menuItem = new ToolStripMenuItem(item.Caption) { Checked = check != null && check.Checked };
                menuItem.Click += (s, e) =>
                {
                    if (check != null)
                    {
                        check.Checked = !check.Checked;
                    }
                    item.Click?.Invoke(item, e);
                };
                menu.Items.Add(menuItem);
            }
            menu.Show(control, pt);
        }
    }
}
