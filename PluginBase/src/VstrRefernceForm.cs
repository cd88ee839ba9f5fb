/*
 * Dialog that edits where a virtual-string field takes its text from: a field of the current
 * table, a referenced table and an element in that table, plus a numbering flag. Callers set ds
 * and td, fill the table list with InitTableInfo, and then call SetVstrInfo. The element list is
 * rebuilt whenever the table text changes, and OK writes the trimmed selections into VstrInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PluginBase
{
	/// <summary>
	/// 仮想文字列(vstr)フィールドの参照先を設定するダイアログ
	/// </summary>
	public class VstrRefernceForm : System.Windows.Forms.Form
	{
		private Button btnOK;
		private Button btnCancel;
		private Label label1;
		private ComboBox cmbSrc;
		private Label label2;
		private ComboBox cmbRelation;
		private Label label3;
		private ComboBox cmbElem;
		private CheckBox chkAd;

		public ROMDataSet ds;
		public TableDefinition td;
		private IContainer components;

		/// <summary>仮想文字列の参照情報</summary>
		public VstrRefInfo VstrInfo;

		public VstrRefernceForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 参照先テーブルの候補をセットする
		/// </summary>
		public void InitTableInfo( List<string> TableNames )
		{
			cmbRelation.Items.Clear();
			cmbRelation.Items.AddRange( TableNames.ToArray() );
		}

		public void SetVstrInfo( ref VstrRefInfo info )
		{
			VstrInfo = info;
			// 参照元は自テーブルのフィールド
			cmbSrc.Items.Clear();
			for( int i = 0; i < td.Count; i++ )
				cmbSrc.Items.Add( td[ i ].Scm.name );
			// Setting the table text raises TextChanged, which already refreshes the elements. The
			// explicit RefreshElem below still fills them when the text is unchanged and no event
			// fires.
			cmbSrc.Text = info.src;
			cmbRelation.Text = info.rel;
			RefreshElem();
			cmbElem.Text = info.elem;
			chkAd.Checked = info.ad;
		}

		private void RefreshElem()
		{
			cmbElem.Items.Clear();
			// Without ds the element list stays empty, and only a typed name can be entered.
			if( ds != null )
				cmbElem.Items.AddRange( ds.GetFieldNames( cmbRelation.Text.Trim() ).ToArray() );
		}

		private void cmbRelation_TextChanged( object sender, EventArgs e )
		{
			RefreshElem();
		}

		private void btnOK_Click( object sender, EventArgs e )
		{
			// All three names must be non-blank after trimming; the numbering checkbox is not
			// checked.
			if( cmbSrc.Text.Trim() == string.Empty || cmbRelation.Text.Trim() == string.Empty || cmbElem.Text.Trim() == string.Empty )
			{
				ErrorMessageBox.Show( "参照元、参照テーブル、参照要素を指定してください。", "入力エラー" );
				return;
			}
			VstrInfo.src = cmbSrc.Text.Trim();
			VstrInfo.rel = cmbRelation.Text.Trim();
			VstrInfo.elem = cmbElem.Text.Trim();
			VstrInfo.ad = chkAd.Checked;
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbSrc = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbRelation = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbElem = new System.Windows.Forms.ComboBox();
			this.chkAd = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 12, 15 );
			this.label1.Name = "label1";
			this.label1.Text = "参照元フィールド(&S)";
			// 
			// cmbSrc
			// 
			this.cmbSrc.Location = new System.Drawing.Point( 130, 12 );
			this.cmbSrc.Name = "cmbSrc";
			this.cmbSrc.Size = new System.Drawing.Size( 180, 20 );
			this.cmbSrc.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 12, 43 );
			this.label2.Name = "label2";
			this.label2.Text = "参照テーブル(&R)";
			// 
			// cmbRelation
			// 
			this.cmbRelation.Location = new System.Drawing.Point( 130, 40 );
			this.cmbRelation.Name = "cmbRelation";
			this.cmbRelation.Size = new System.Drawing.Size( 180, 20 );
			this.cmbRelation.TabIndex = 1;
			this.cmbRelation.TextChanged += new System.EventHandler( this.cmbRelation_TextChanged );
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point( 12, 71 );
			this.label3.Name = "label3";
			this.label3.Text = "参照要素(&E)";
			// 
			// cmbElem
			// 
			this.cmbElem.Location = new System.Drawing.Point( 130, 68 );
			this.cmbElem.Name = "cmbElem";
			this.cmbElem.Size = new System.Drawing.Size( 180, 20 );
			this.cmbElem.TabIndex = 2;
			// 
			// chkAd
			// 
			this.chkAd.AutoSize = true;
			this.chkAd.Location = new System.Drawing.Point( 14, 98 );
			this.chkAd.Name = "chkAd";
			this.chkAd.TabIndex = 3;
			this.chkAd.Text = "重複する文字列に番号を付ける(&A)";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point( 154, 128 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 235, 128 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "キャンセル";
			// 
			// VstrRefernceForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 325, 162 );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.cmbSrc );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.cmbRelation );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.cmbElem );
			this.Controls.Add( this.chkAd );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.btnCancel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VstrRefernceForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "仮想文字列の参照設定";
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
