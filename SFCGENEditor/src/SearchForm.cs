/*
 * Runs a text search through delegates supplied by the host, then moves back and forth through the
 * results. The first press, or any change to the text, the target or exact match, calls sa again.
 * Later presses only move CurrentIndex around the cached array and pass that item to mfnsr.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// ツリーまたはデータ表の文字列検索。見つかった結果の中を前後に移動する。
    /// </summary>
    public partial class SearchForm : Form
    {
        /// <summary>
        /// Step calls sa and mfnsr without null checks, so the host assigns both before the buttons
        /// are used; cst is optional.
        /// </summary>
        public SearchingAction sa;
        public MoveFocusToNextSearchingResult mfnsr;
        public ChangeSearchingTarget cst;

        private Array results;
        private int CurrentIndex = -1;
        private string SearchedText;
        private SearchingTarget SearchedTarget;
        private bool SearchedComplete;

        public SearchForm()
        {
            InitializeComponent();
            // Both radio buttons sit in the same container, so switching either one raises this
            // handler once.
            rdoTree.CheckedChanged += delegate { if (cst != null) cst(Target); };
        }

        public void InitComboBox(bool DataViewEnabled)
        {
            rdoData.Enabled = DataViewEnabled;
        }

        public void SetDefaultSearchingTarget(SearchingTarget st)
        {
            // Tree is forced when the data view is disabled, even if DataView was requested.
            rdoTree.Checked = st == SearchingTarget.TreeViewPane || !rdoData.Enabled;
            rdoData.Checked = !rdoTree.Checked;
        }

        public void SetSearchingHistory(List<string> history)
        {
            cmbText.Items.Clear();
            cmbText.Items.AddRange(history.ToArray());
        }

        private SearchingTarget Target
        {
            get { return rdoData.Checked ? SearchingTarget.DataView : SearchingTarget.TreeViewPane; }
        }

        private void Step(bool down)
        {
            string text = cmbText.Text.Trim();
            if (text == string.Empty)
                return;
            // After a failed search results is null, so every press searches again.
            if (results == null || text != SearchedText || Target != SearchedTarget || chkComplete.Checked != SearchedComplete)
            {
                // 条件が変わったときだけ検索し直す (見つかった位置に移動済み)
                SearchedText = text;
                SearchedTarget = Target;
                SearchedComplete = chkComplete.Checked;
                // Passing the direction lets sa choose the first hit from the button that was
                // pressed.
                results = sa(text, Target, down, chkComplete.Checked, ref CurrentIndex);
                if (results == null)
                    NoticeMessageBox.Show("\"" + text + "\" は見つかりませんでした。", "検索");
                else if (!cmbText.Items.Contains(text))
                    cmbText.Items.Insert(0, text);
                return;
            }
            // Adding Length keeps the operand non-negative, because C# % keeps the sign. With 3
            // results, going down from 2 gives (2+1+3)%3 = 0, and going up from 0 gives (0-1+3)%3
            // = 2.
            CurrentIndex = (CurrentIndex + (down ? 1 : -1) + results.Length) % results.Length;
            mfnsr(Target, results.GetValue(CurrentIndex));
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Step(true);
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            Step(false);
        }
    }
}
