// Stand-in for the commercial Windows Forms editor library that SymbolLookupControl is built on.
// A plain Windows Forms replacement written from the control's calls: only the members it uses.
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }

    public enum ImageLocation { Default, MiddleCenter }

    public enum PopupCloseMode { Normal, Cancel }

    /// <summary>
    /// A text box with one small button per editor button, and a drop-down grid of the view's
    /// rows, shown on the form under the editor. Text typed by the user opens the drop-down when
    /// ImmediatePopup is set; Enter with the drop-down shut commits the text.
    /// </summary>
    public class GridLookUpEdit : UserControl
    {
        readonly TextBox _text = new TextBox();
        readonly Label _prompt = new Label { ForeColor = SystemColors.GrayText, BackColor = SystemColors.Window, TextAlign = ContentAlignment.MiddleLeft };
        readonly ToolTip _toolTip = new ToolTip();
        internal readonly GridControl Popup;
        object _editValue;
        DataRowView _selected;
        bool _settingText;

        public event EventHandler<ClosedEventArgs> Closed;
        public event EventHandler<ChangingEventArgs> EditValueChanging;
        public event EventHandler<CustomDisplayTextEventArgs> CustomDisplayText;
        public event EventHandler<ProcessNewValueEventArgs> ProcessNewValue;
        public event CancelEventHandler QueryCloseUp;
        public event ButtonPressedEventHandler ButtonPressed;

        public GridLookUpEdit()
        {
            Popup = new GridControl(this);
            Properties = new RepositoryItemGridLookUpEdit(this);
            Properties.Buttons.Changed += CreateButtons;
            Controls.Add(_text);
            Controls.Add(_prompt);
            _prompt.BringToFront();
            _prompt.Click += (s, e) => _text.Focus();
            _text.TextChanged += Text_TextChanged;
            _text.KeyDown += Text_KeyDown;
            _text.GotFocus += (s, e) => { UpdatePrompt(); OnGotFocus(e); };
            _text.LostFocus += (s, e) => { UpdatePrompt(); ClosePopup(PopupCloseMode.Cancel); };
        }

        public RepositoryItemGridLookUpEdit Properties { get; }

        public override string Text
        {
            get { return _text.Text; }
            set { SetText(value); }
        }

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                _editValue = value;
                var e = new CustomDisplayTextEventArgs(value);
                CustomDisplayText?.Invoke(this, e);
                SetText(e.DisplayText);
            }
        }

        public int SelectionStart
        {
            get { return _text.SelectionStart; }
            set { _text.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return _text.SelectionLength; }
            set { _text.SelectionLength = value; }
        }

        bool IsPopupOpen => Popup.Parent != null;

        internal int ButtonsWidth => Properties.Buttons.Where(b => b.Visible).Sum(b => b.Control.Width);

        public object GetSelectedDataRow()
        {
            return _selected;
        }

        public BaseEditViewInfo GetViewInfo()
        {
            return new ButtonEditViewInfo();
        }

        public void ShowPopup()
        {
            var form = FindForm();
            if (IsPopupOpen || form == null)
            {
                return;
            }
            OnPopupOpening();
            Properties.View.RefreshRows();
            var e = new CancelEventArgs();
            Properties.RaiseQueryPopUp(e);
            if (e.Cancel)
            {
                return;
            }
            var size = Properties.PopupFormMinSize;
            var location = form.PointToClient(PointToScreen(new Point(0, Height)));
            int width = Math.Min(Math.Max(Math.Max(Width, size.Width), 480), form.ClientSize.Width - location.X);
            Popup.Bounds = new Rectangle(location, new Size(width, Math.Max(size.Height, 200)));
            form.Controls.Add(Popup);
            Popup.BringToFront();
        }

        /// <summary>
        /// Called when the drop-down is about to open, before QueryPopUp.
        /// </summary>
        protected virtual void OnPopupOpening()
        {
        }

        /// <summary>
        /// Called after each change of the text that the user typed.
        /// </summary>
        protected virtual void OnTextTyped()
        {
        }

        /// <summary>
        /// Whether the drop-down lists this row of the data source.
        /// </summary>
        protected internal virtual bool IsRowListed(DataRowView row)
        {
            return true;
        }

        internal void ChooseRow(int rowHandle)
        {
            _selected = Properties.View.Rows[rowHandle];
            EditValue = _selected[Properties.DisplayMember];
            ClosePopup(PopupCloseMode.Normal);
        }

        void ClosePopup(PopupCloseMode mode)
        {
            if (!IsPopupOpen)
            {
                return;
            }
            var e = new CancelEventArgs();
            QueryCloseUp?.Invoke(this, e);
            if (e.Cancel)
            {
                return;
            }
            Popup.Parent.Controls.Remove(Popup);
            Closed?.Invoke(this, new ClosedEventArgs(mode));
        }

        /// <summary>
        /// A listed row whose display value equals the text becomes the selected row. Other text
        /// goes to ProcessNewValue, when new values are accepted.
        /// </summary>
        void Commit()
        {
            _selected = Properties.View.Rows.FirstOrDefault(r => string.Equals(Convert.ToString(r[Properties.DisplayMember]), Text, StringComparison.OrdinalIgnoreCase));
            if (_selected != null)
            {
                EditValue = _selected[Properties.DisplayMember];
            }
            else if (Properties.AcceptEditorTextAsNewValue == DefaultBoolean.True)
            {
                var e = new ProcessNewValueEventArgs(Text);
                ProcessNewValue?.Invoke(this, e);
                if (e.Handled)
                {
                    EditValue = e.DisplayValue;
                }
            }
        }

        void SetText(string text)
        {
            _settingText = true;
            _text.Text = text;
            _text.SelectAll();
            _settingText = false;
        }

        internal void UpdatePrompt()
        {
            _prompt.Text = Properties.NullValuePrompt;
            _prompt.Visible = _text.Text.Length == 0 && !_text.Focused && !string.IsNullOrEmpty(_prompt.Text);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            if (Properties == null)
            {
                return; // the base constructor lays out before the properties exist
            }
            _text.SetBounds(0, 0, Width - ButtonsWidth, Height);
            _prompt.SetBounds(2, 2, Math.Max(0, _text.Width - 4), Math.Max(0, _text.Height - 4));
            int x = _text.Width;
            foreach (var button in Properties.Buttons.Where(b => b.Visible))
            {
                button.Control.SetBounds(x, 0, button.Control.Width, Height);
                x += button.Control.Width;
            }
            base.OnLayout(e);
        }

        void CreateButtons()
        {
            SuspendLayout();
            foreach (var button in Properties.Buttons.Where(b => b.Control == null))
            {
                var control = new EditorButtonControl { Width = 18, Image = button.Image, Visible = button.Visible, Text = button.Kind == ButtonPredefines.Combo ? "\u25BE" : "" };
                _toolTip.SetToolTip(control, button.ToolTip);
                control.Click += (s, e) => OnButtonClick(button);
                button.Control = control;
                Controls.Add(control);
            }
            ResumeLayout();
        }

        void OnButtonClick(EditorButton button)
        {
            if (button.Kind != ButtonPredefines.Combo)
            {
                ButtonPressed?.Invoke(this, new ButtonPressedEventArgs(button));
            }
            else if (IsPopupOpen)
            {
                ClosePopup(PopupCloseMode.Cancel);
            }
            else
            {
                ShowPopup();
            }
        }

        void Text_TextChanged(object sender, EventArgs e)
        {
            UpdatePrompt();
            // Setting Cancel on these arguments has no effect in this stub, whereas in DevExpress
            // it keeps the old value. Here the event is also raised on each change of the text.
            EditValueChanging?.Invoke(this, new ChangingEventArgs());
            if (!_settingText)
            {
                if (Properties.ImmediatePopup)
                {
                    ShowPopup();
                }
                OnTextTyped();
            }
            Properties.View.RefreshRows();
        }

        /// <summary>
        /// With the drop-down open, Up and Down move the focused row, Enter chooses it and Escape
        /// closes; those keys don't reach KeyDown. Enter with no row to choose closes the
        /// drop-down and goes on as with it shut: the text is committed, then KeyDown is raised.
        /// </summary>
        void Text_KeyDown(object sender, KeyEventArgs e)
        {
            var view = Properties.View;
            if (IsPopupOpen)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                    case Keys.Down:
                        view.FocusedRowHandle += e.KeyCode == Keys.Up ? -1 : 1;
                        e.Handled = true;
                        return;
                    case Keys.Escape:
                        ClosePopup(PopupCloseMode.Cancel);
                        e.Handled = true;
                        return;
                    case Keys.Return:
                        e.SuppressKeyPress = true;
                        if (view.FocusedRowHandle >= 0)
                        {
                            ChooseRow(view.FocusedRowHandle);
                            return;
                        }
                        ClosePopup(PopupCloseMode.Cancel);
                        break;
                }
            }
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                Commit();
            }
            OnKeyDown(e);
        }

        class EditorButtonControl : Button
        {
            public EditorButtonControl()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemGridLookUpEdit : ISupportInitialize
    {
        readonly GridLookUpEdit _edit;
        GridView _view;
        object _dataSource;
        string _nullValuePrompt;

        public event CancelEventHandler QueryPopUp;

        internal RepositoryItemGridLookUpEdit(GridLookUpEdit edit)
        {
            _edit = edit;
            View = new GridView();
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public string DisplayMember { get; set; }
        public bool ImmediatePopup { get; set; }
        public DefaultBoolean AcceptEditorTextAsNewValue { get; set; }
        public Size PopupFormMinSize { get; set; }
        /// <summary>
        /// In this stub NullValuePromptShowForEmptyValue and the settings below it are only stored
        /// and change nothing, whereas DevExpress applies each of them to the editor or its
        /// drop-down.
        /// </summary>
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public DefaultBoolean AllowGlyphSkinning { get; set; }
        public bool AutoComplete { get; set; }
        public BestFitMode BestFitMode { get; set; }
        public bool ShowFooter { get; set; }
        public TextEditStyles TextEditStyle { get; set; }

        public GridView View
        {
            get { return _view; }
            set
            {
                _view = value;
                _view.Edit = _edit;
            }
        }

        /// <summary>
        /// A DataView, whose changes refresh the rows.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Only a DataView works here: another type throws InvalidCastException and null
                // throws NullReferenceException, while DevExpress also takes other sources such as
                // a DataTable or BindingSource.
                _dataSource = value;
                ((DataView)value).ListChanged += (s, e) => View.RefreshRows();
                View.RefreshRows();
            }
        }

        public string NullValuePrompt
        {
            get { return _nullValuePrompt; }
            set
            {
                _nullValuePrompt = value;
                _edit.UpdatePrompt();
            }
        }

        internal void RaiseQueryPopUp(CancelEventArgs e)
        {
            QueryPopUp?.Invoke(_edit, e);
        }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub. In DevExpress they hold back the item's
        /// updates from BeginInit until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, Glyph }

    public enum BestFitMode { None, BestFitResizePopup }

    public enum TextEditStyles { Standard }

    public class EditorButton
    {
        internal Control Control;
        bool _visible = true;

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        /// <summary>
        /// Of the arguments after kind, only visible, image and toolTip are kept. DevExpress also
        /// applies the caption, width, enabled state, side, image location, shortcut, appearance,
        /// tag, super tip and image transparency.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip,
            object tag, SuperToolTip superTip, bool enableImageTransparency) : this(kind)
        {
            _visible = visible;
            Image = image;
            ToolTip = toolTip;
        }

        public ButtonPredefines Kind { get; }
        public Image Image { get; }
        public string ToolTip { get; }
        public int Index { get; internal set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (Control != null)
                {
                    Control.Visible = value;
                    Control.Parent.PerformLayout();
                }
            }
        }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        internal event Action Changed;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (var button in buttons)
            {
                button.Index = Count;
                Add(button);
            }
            Changed?.Invoke();
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode closeMode)
        {
            CloseMode = closeMode;
        }

        public PopupCloseMode CloseMode { get; }
    }

    public class ChangingEventArgs : CancelEventArgs
    {
    }

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value)
        {
            Value = value;
            DisplayText = Convert.ToString(value);
        }

        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public class ProcessNewValueEventArgs : EventArgs
    {
        public ProcessNewValueEventArgs(object displayValue)
        {
            DisplayValue = displayValue;
        }

        public object DisplayValue { get; set; }
        public bool Handled { get; set; }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class EditorButtonObjectInfoArgs
    {
        public Rectangle Bounds { get; internal set; }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
    }

    public class ButtonEditViewInfo : BaseEditViewInfo
    {
        /// <summary>
        /// The button's rectangle in the editor.
        /// </summary>
        public EditorButtonObjectInfoArgs ButtonInfoByButton(EditorButton button)
        {
            return new EditorButtonObjectInfoArgs { Bounds = button.Control.Bounds };
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>
    /// Windows Forms' ErrorProvider, with the icon placed inside the editor's right edge, left of
    /// its buttons, so that it shows when the editor fills its parent.
    /// </summary>
    public class DXErrorProvider : ErrorProvider
    {
        public DXErrorProvider(IContainer container) : base(container)
        {
        }

        public void ClearErrors()
        {
            Clear();
        }

        /// <summary>
        /// Under Mono the icon is a control that is added behind the editor: it is brought to the
        /// front.
        /// </summary>
        public new void SetError(Control control, string value)
        {
            base.SetError(control, value);
            foreach (var icon in control.Parent.Controls.Cast<Control>().Where(c => c.GetType().DeclaringType == typeof(ErrorProvider)).ToList())
            {
                icon.BringToFront();
            }
        }

        public new void SetIconAlignment(Control control, ErrorIconAlignment alignment)
        {
            base.SetIconAlignment(control, alignment);
            var edit = control as GridLookUpEdit;
            SetIconPadding(control, -Icon.Width - (edit == null ? 0 : edit.ButtonsWidth) - 2);
        }
    }
}
