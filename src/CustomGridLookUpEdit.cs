using DevExpress.XtraEditors;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SymbolLookup
{
    /// <summary>
    /// A grid lookup editor whose drop-down lists only the rows where one of the SearchFields
    /// contains the text typed since it opened, ignoring case. Its view is a CustomGridView.
    /// </summary>
    public class CustomGridLookUpEdit : GridLookUpEdit
    {
        public CustomGridLookUpEdit()
        {
            Properties.View = new CustomGridView();
        }

        public string[] SearchFields { get; set; } = new string[0];

        /// <summary>
        /// The text typed since the drop-down opened; empty when it was opened by its button or
        /// by ShowPopup and nothing was typed since.
        /// </summary>
        public string AutoSearchText { get; private set; } = "";

        /// <summary>
        /// The last key pressed since the drop-down last opened, Keys.None if none.
        /// </summary>
        public Keys KeyPressed { get; private set; }

        protected override void OnPopupOpening()
        {
            AutoSearchText = "";
            KeyPressed = Keys.None;
        }

        protected override void OnTextTyped()
        {
            AutoSearchText = Text;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            KeyPressed = keyData;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool IsRowListed(DataRowView row)
        {
            return AutoSearchText.Length == 0
                || SearchFields.Any(f => row[f].ToString().IndexOf(AutoSearchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
