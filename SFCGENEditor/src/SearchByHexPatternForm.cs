/*
 * Searches the loaded ROM data for a byte pattern on a worker thread and lists the hits in the
 * form's list view. btnOK_Click toggles between the two modes. To start, it checks the hex pattern
 * and the range, stores them in the shared SearchingCondition and runs DoSearch on a new thread.
 * That thread finds each occurrence with IndexOf and hands each address to ShowFoundAddress on the
 * UI thread through Invoke, then calls EndSearching, which resets the button through btnOK_Click.
 * While Working is true, closing the form only hides it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using PluginBase;

namespace SFCGENEditor
{
	/// <summary>
	/// Carries the range and pattern from the UI thread to the worker: StartSearching fills it
	/// before the thread starts, and DoSearch only reads it.
	/// </summary>
	class SearchingCondition
	{
		/// <summary>
		/// Cap on reported hits, shared by all instances. DoSearch stops at the next match once hit
		/// reaches it and reports limit+1. For example, the 101st match makes hit 101, which
		/// EndSearching shows as the "100 or more" message.
		/// </summary>
		static public int limit = 100;
		public int Start, End;
		public ByteArrayList ar;
	}


	public partial class SearchByHexPatternForm : Form
	{
		public SearchByHexPatternForm()
		{
			InitializeComponent();
			fceh = new FormClosingEventHandler(SearchByHexPatternForm_FormClosing);
			this.FormClosing += fceh;
			statusStrip1.Items.Add("");
		}

		static public int RomSize = 0;
		public ROMDataSet ds;
		int Limit = 32;              //  検索できるバイト数

		// static public class properties
		static public SFCGENEditorForm Main = null;

		static public bool Working = true;         //  常駐中ならtrue
		public FormClosingEventHandler fceh;

		SearchingCondition sc = new SearchingCondition();

		// btnOK will work fine depending on Searching parameters as following:
		//  false : search start
		//  true : stop search

		public bool Searching = false;
		bool StopbyUser = false;

		/// <summary>
		/// Fills the controls as if the user had typed the values, then starts through the button
		/// handler with a null sender. A start of -1 means the whole ROM, and end is then ignored.
		/// Range values are shown as six hex digits, so 0x1234 becomes "001234".
		/// </summary>
		public void SearchWithCondition(string text,
							 int start,
							 int end,
							 bool bData,
							 bool bProgram,
							 bool bEmpty)
		{
			if (!Visible)
				Show();

			cmbSearchString.Text = text;
			if (start == -1)                             // 範囲指定なし
			{
				chkSetRange.Checked = false;
			}
			else
			{
				chkSetRange.Checked = true;
				txtStart.Text = start.ToString("X6");
				txtEnd.Text = end.ToString("X6");
			}
			chkDataOnly.Checked = bData;
			chkSROnly.Checked = bProgram;
			chkUndefined.Checked = bEmpty;

			// A search still running is stopped first, so the button starts the new one.
			if (Searching)
				btnOK_Click(null, null);
			// A null sender marks a call from code, so this restart never sets StopbyUser.
			btnOK_Click(null, null);
		}
		/// <summary>
		/// Both checks must pass before any state changes, so bad input leaves the previous results
		/// on screen. When stopping, only a real click (non-null sender) counts as a stop by the
		/// user; calls from EndSearching, Escape and SearchWithCondition pass null.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (Searching == false)
			{
				ByteArrayList ar = new ByteArrayList();
				int start = 0, end = 0;
				if (!CheckSearchString(ref ar))
					return;
				if (!CheckStartEnd(ref start, ref end))
					return;

				btnOK.Text = "中止(&S)";
				Searching = true;
				StopbyUser = false;

				statusStrip1.Items[0].Text = "";
				// Must be cleared before starting, because ShowFoundAddress numbers rows and
				// applies the limit from Items.Count.
				lvResult.Items.Clear();
				StartSearching(start, end, ar);
			}
			else
			{
				StopSearching();
				AddSearchingWord(cmbSearchString.Text);
				if (sender != null)
				{                // ユーザの意志で止めた
					StopbyUser = true;
					statusStrip1.Items[0].Text += " 検索を中止しました";
				}
				btnOK.Text = "検索(&F)";
				Searching = false;
			}
		}

		/// <summary>
		/// Tabs are deleted rather than treated as separators. For example, " 8d 00\t21 " becomes
		/// "8D 0021" and splits into the words "8D" and "0021". The cleaned text is written back to
		/// the combo box. Empty input gives an empty list and still returns true.
		/// </summary>
		bool CheckSearchString(ref ByteArrayList ar)
		{
			string str = cmbSearchString.Text.Trim().ToUpper();
			str = str.Replace("\t", "");
			string[] words = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < words.Length; ++i)
			{
				try
				{
					ar.Add((byte)UtilClass.ParseInt(UtilClass.HexPrefix + words[i]));
				}
				catch
				{
					ErrorMessageBox.Show("16進表記として使用できない文字列があります");
					return false;
				}
			}
			if (words.Length > Limit)
			{
				ErrorMessageBox.Show("検索できるのは" + Limit.ToString() + " バイトまでです");
				return false;
			}
			cmbSearchString.Text = str;
			return true;
		}
		/// <summary>
		/// When the range is unchecked it covers the whole array, from 0 to Count-1. Otherwise it
		/// ensures 0 &lt;= start &lt;= end &lt; Count, and any parse exception goes to the generic
		/// error message.
		/// </summary>
		bool CheckStartEnd(ref int start, ref int end)
		{
			try
			{
				if (!chkSetRange.Checked)    // 全域検索する
				{
					start = 0;
					end = ds.ar.Count - 1;
					return true;
				}
				start = UtilClass.ParseHex(txtStart.Text);
				end = UtilClass.ParseHex(txtEnd.Text);
				if (start < 0)
				{
					ErrorMessageBox.Show("開始位置は0以上にしてください");
					return false;
				}
				if (end >= ds.ar.Count)
				{
					ErrorMessageBox.Show("終了位置は" + (ds.ar.Count - 1).ToString("X6") + "以下にしてください");
					return false;
				}
				if (start > end)
				{
					ErrorMessageBox.Show("開始位置は終了位置より小さくしてください");
					return false;
				}
			}
			catch
			{
				ErrorMessageBox.Show("開始もしくは終了の値エラー");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps the newest entry first, skips duplicates, and drops the last (oldest) entry once
		/// there are more than 30.
		/// </summary>
		void AddSearchingWord(string str)
		{     // 一目で検索した単語を確認できるように
			if (!cmbSearchString.Items.Contains(str))
				cmbSearchString.Items.Insert(0, str);

			if (cmbSearchString.Items.Count > 30)
				cmbSearchString.Items.RemoveAt(cmbSearchString.Items.Count - 1);
		}
		Thread SearchThread;

		/// <summary>
		/// sc must be filled before Start, because the worker reads it as soon as it runs.
		/// </summary>
		void StartSearching(int start, int end, ByteArrayList ar)
		{
			sc.Start = start;
			sc.End = end;
			sc.ar = ar;

			SearchThread = new Thread(new ThreadStart(DoSearch));
			SearchThread.Start();
		}
		/// <summary>
		/// Setting the field to null makes a later stop with no thread running do nothing.
		/// </summary>
		void StopSearching()
		{
			if (SearchThread != null)
			{
				SearchThread.Abort();
				SearchThread = null;
			}
		}

		private void checkBox2_CheckedChanged(object sender, EventArgs e)
		{
			if (chkSetRange.Checked)
			{
				txtStart.Enabled = true;
				txtEnd.Enabled = true;
			}
			else
			{
				txtStart.Enabled = false;
				txtEnd.Enabled = false;
			}
		}

		/// <summary>
		/// When the range is unchecked, the bounds come from the static RomSize here, not from ds.
		/// </summary>
		public void GetRange(out int StartAddress, out int EndAddress)
		{
			if (chkSetRange.Checked)
			{
				StartAddress = UtilClass.ParseHex(txtStart.Text);
				EndAddress = UtilClass.ParseHex(txtEnd.Text);
			}
			else
			{
				StartAddress = 0;
				EndAddress = RomSize - 1;
			}
		}

		private void chkExcludeImage_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Cancelling the close keeps the controls and the history, so SearchWithCondition can
		/// bring the form back with Show.
		/// </summary>
		public void SearchByHexPatternForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (Working)
			{
				e.Cancel = true;
				this.Hide();
			}
		}

		/// <summary>
		/// Runs on the UI thread and returns the number of rows added, which DoSearch adds up. It
		/// returns 0 once the list is full or the user has stopped. An address with no map row gets
		/// an Empty-type placeholder. An address in several rows adds one row for each row that
		/// passes the filter.
		/// </summary>
		public int ShowFoundAddress(int Address)
		{
			if (lvResult.Items.Count >= SearchingCondition.limit)
				return 0;
			if (StopbyUser)
				return 0;
			List<ROMIndexElem> rs = ds.GetROMMapRowIncluding(Address);
			if (rs.Count == 0)
			{
				ROMIndexElem rie = new ROMIndexElem(Address);
				rie.type = new ROMIndexType_Empty();
				rs.Add(rie);
			}

			int hit = 0;
			for (int i = 0; i < rs.Count; ++i)
			{
				if (CheckTypeCondition(rs[i]))
				{
					ListViewItem lvi = new ListViewItem();
					lvi.Text = (lvResult.Items.Count + 1).ToString();
					lvi.SubItems.Add(UtilClass.HexPrefix + Address.ToString("X6"));
					lvi.SubItems.Add(rs[i].typedesc);
					lvi.SubItems.Add(rs[i].name);
					lvResult.Items.Add(lvi);
					statusStrip1.Items[0].Text = lvResult.Items.Count.ToString() + "件ヒット";
					++hit;
				}
			}
			return hit;
		}

		/// <summary>
		/// Each unchecked box excludes only its own type. A row whose type matches none of the
		/// three checks always passes.
		/// </summary>
		bool CheckTypeCondition(ROMIndexElem rie)
		{
			if(!chkDataOnly.Checked && rie.type is ROMIndexType_Data)
				return false;
			if(!chkSROnly.Checked && rie.type is ROMIndexType_Program)
				return false;
			if(!chkUndefined.Checked && rie.type is ROMIndexType_Uncategorized)
				return false;
			return true;
		}

		/// <summary>
		/// n exceeds the limit only when DoSearch broke off on the cap.
		/// </summary>
		public void EndSearching(int n)
		{
			if (n > SearchingCondition.limit)
				statusStrip1.Items[0].Text = "100件以上ヒットしました。検索を中止します";
			else
				statusStrip1.Items[0].Text = n.ToString() + "件ヒット";
			if (StopbyUser)
				statusStrip1.Items[0].Text += " 検索を中止しました";
			// A search already stopped by the user is not started again.
			if (Searching)
				btnOK_Click(null, null);
		}
		/// <summary>
		/// Each next search starts just past the matched bytes, so overlapping matches are skipped.
		/// With pattern "00 00" over three zero bytes, only offset 0 is reported. A match is kept
		/// if it starts at or before End.
		/// </summary>
		public void DoSearch()
		{
			int p = sc.Start;
			int hit = 0;
			NotifyFoundAddressDlg nsidr = new NotifyFoundAddressDlg(ShowFoundAddress);
			EndSearchingDlg esdd = new EndSearchingDlg(EndSearching);

			while (p <= sc.End)
			{
				try
				{
					p = ds.ar.IndexOf(p, sc.ar);
				}
				catch (Exception)
				{
					// 異常を発見したが、これはどうも原作者の問題らしい。
					// workaround で凌ぐ。
					// 全部検索されていないかもしれない
					break;
				}

				if (p == -1 || p > sc.End)
					break;
				if (hit >= SearchingCondition.limit)
				{
					++hit;
					break;
				}

				// Invoke blocks until ShowFoundAddress returns, so controls are only touched on
				// the UI thread.
				hit += (int)this.Invoke(nsidr, new object[] { p });                  // UIスレッドのオブジェクトをイジる処理

				p += sc.ar.Count;
			}
			this.Invoke(esdd, new object[] { hit });
		}

		private void SearchByHexPatternForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				if (!Searching)
					this.Hide();
				else
					btnOK_Click(null, null);
			}
		}

		private void comboBox1_Enter(object sender, EventArgs e)
		{
			cmbSearchString.SelectAll();
		}

		void lvResult_DoubleClick(object sender, EventArgs e)
		{
			if (lvResult.SelectedItems.Count == 0)
				return;
			// The address cell holds HexPrefix plus six hex digits, and it is parsed back to the
			// int that the main form jumps to.
			int p = UtilClass.ParseHex(lvResult.SelectedItems[0].SubItems[1].Text);
			Main.JumpAddressOfTreeView(p);
		}

		private void comboBox1_KeyDown(object sender, KeyEventArgs e)
		{
		}

		private void cmbSearchString_TextUpdate(object sender, EventArgs e)
		{
		}

		private void lvResult_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
				lvResult_DoubleClick(sender, e);
		}

	}
}
