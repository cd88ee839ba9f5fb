namespace SFCGENEditor
{
	partial class SearchByHexPatternForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.chkExcludeImage = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.chkSetRange = new System.Windows.Forms.CheckBox();
			this.txtStart = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtEnd = new System.Windows.Forms.TextBox();
			this.chkSROnly = new System.Windows.Forms.CheckBox();
			this.lvResult = new System.Windows.Forms.ListView();
			this.clmNum = new System.Windows.Forms.ColumnHeader();
			this.clmAddress = new System.Windows.Forms.ColumnHeader();
			this.clmType = new System.Windows.Forms.ColumnHeader();
			this.clmName = new System.Windows.Forms.ColumnHeader();
			this.chkDataOnly = new System.Windows.Forms.CheckBox();
			this.chkUndefined = new System.Windows.Forms.CheckBox();
			this.cmbSearchString = new System.Windows.Forms.ComboBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(353, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "検索するパターンを16進で入力してください (スペース区切りで32バイトまで)";
			// 
			// chkExcludeImage
			// 
			this.chkExcludeImage.AutoSize = true;
			this.chkExcludeImage.Enabled = false;
			this.chkExcludeImage.Location = new System.Drawing.Point(288, 125);
			this.chkExcludeImage.Name = "chkExcludeImage";
			this.chkExcludeImage.Size = new System.Drawing.Size(105, 16);
			this.chkExcludeImage.TabIndex = 9;
			this.chkExcludeImage.Text = "画像領域を除外";
			this.chkExcludeImage.UseVisualStyleBackColor = true;
			this.chkExcludeImage.Visible = false;
			this.chkExcludeImage.CheckedChanged += new System.EventHandler(this.chkExcludeImage_CheckedChanged);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Location = new System.Drawing.Point(309, 32);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "検索(&F)";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(25, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(29, 12);
			this.label2.TabIndex = 5;
			this.label2.Text = "開始";
			// 
			// chkSetRange
			// 
			this.chkSetRange.AutoSize = true;
			this.chkSetRange.Location = new System.Drawing.Point(12, 65);
			this.chkSetRange.Name = "chkSetRange";
			this.chkSetRange.Size = new System.Drawing.Size(163, 16);
			this.chkSetRange.TabIndex = 3;
			this.chkSetRange.Text = "範囲指定する(16進表記)(&H)";
			this.chkSetRange.UseVisualStyleBackColor = true;
			this.chkSetRange.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// txtStart
			// 
			this.txtStart.Enabled = false;
			this.txtStart.Location = new System.Drawing.Point(68, 86);
			this.txtStart.Name = "txtStart";
			this.txtStart.Size = new System.Drawing.Size(68, 19);
			this.txtStart.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(162, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 12);
			this.label3.TabIndex = 8;
			this.label3.Text = "終了";
			// 
			// txtEnd
			// 
			this.txtEnd.Enabled = false;
			this.txtEnd.Location = new System.Drawing.Point(203, 86);
			this.txtEnd.Name = "txtEnd";
			this.txtEnd.Size = new System.Drawing.Size(68, 19);
			this.txtEnd.TabIndex = 5;
			// 
			// chkSROnly
			// 
			this.chkSROnly.AutoSize = true;
			this.chkSROnly.Checked = true;
			this.chkSROnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSROnly.Location = new System.Drawing.Point(91, 125);
			this.chkSROnly.Name = "chkSROnly";
			this.chkSROnly.Size = new System.Drawing.Size(84, 16);
			this.chkSROnly.TabIndex = 7;
			this.chkSROnly.Text = "プログラム(&P)";
			this.chkSROnly.UseVisualStyleBackColor = true;
			// 
			// lvResult
			// 
			this.lvResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lvResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clmNum,
			this.clmAddress,
			this.clmType,
			this.clmName});
			this.lvResult.FullRowSelect = true;
			this.lvResult.GridLines = true;
			this.lvResult.Location = new System.Drawing.Point(1, 147);
			this.lvResult.MultiSelect = false;
			this.lvResult.Name = "lvResult";
			this.lvResult.Size = new System.Drawing.Size(392, 311);
			this.lvResult.TabIndex = 10;
			this.lvResult.UseCompatibleStateImageBehavior = false;
			this.lvResult.View = System.Windows.Forms.View.Details;
			this.lvResult.DoubleClick += new System.EventHandler(this.lvResult_DoubleClick);
			this.lvResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvResult_KeyDown);
			// 
			// clmNum
			// 
			this.clmNum.Text = "No";
			this.clmNum.Width = 30;
			// 
			// clmAddress
			// 
			this.clmAddress.Text = "アドレス";
			// 
			// clmType
			// 
			this.clmType.Text = "Type";
			this.clmType.Width = 80;
			// 
			// clmName
			// 
			this.clmName.Text = "名称";
			this.clmName.Width = 200;
			// 
			// chkDataOnly
			// 
			this.chkDataOnly.AutoSize = true;
			this.chkDataOnly.Checked = true;
			this.chkDataOnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDataOnly.Location = new System.Drawing.Point(12, 125);
			this.chkDataOnly.Name = "chkDataOnly";
			this.chkDataOnly.Size = new System.Drawing.Size(68, 16);
			this.chkDataOnly.TabIndex = 6;
			this.chkDataOnly.Text = "データ(&D)";
			this.chkDataOnly.UseVisualStyleBackColor = true;
			// 
			// chkUndefined
			// 
			this.chkUndefined.AutoSize = true;
			this.chkUndefined.Checked = true;
			this.chkUndefined.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUndefined.Location = new System.Drawing.Point(185, 125);
			this.chkUndefined.Name = "chkUndefined";
			this.chkUndefined.Size = new System.Drawing.Size(61, 16);
			this.chkUndefined.TabIndex = 8;
			this.chkUndefined.Text = "空き(&U)";
			this.chkUndefined.UseVisualStyleBackColor = true;
			// 
			// cmbSearchString
			// 
			this.cmbSearchString.FormattingEnabled = true;
			this.cmbSearchString.IntegralHeight = false;
			this.cmbSearchString.Location = new System.Drawing.Point(12, 35);
			this.cmbSearchString.Name = "cmbSearchString";
			this.cmbSearchString.Size = new System.Drawing.Size(291, 20);
			this.cmbSearchString.TabIndex = 1;
			this.cmbSearchString.TextUpdate += new System.EventHandler(this.cmbSearchString_TextUpdate);
			this.cmbSearchString.Enter += new System.EventHandler(this.comboBox1_Enter);
			this.cmbSearchString.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox1_KeyDown);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Location = new System.Drawing.Point(0, 464);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(396, 22);
			this.statusStrip1.TabIndex = 12;
			// 
			// SearchByHexPatternForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(396, 486);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.cmbSearchString);
			this.Controls.Add(this.chkUndefined);
			this.Controls.Add(this.chkDataOnly);
			this.Controls.Add(this.lvResult);
			this.Controls.Add(this.chkSROnly);
			this.Controls.Add(this.txtEnd);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtStart);
			this.Controls.Add(this.chkSetRange);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.chkExcludeImage);
			this.Controls.Add(this.label1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SearchByHexPatternForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "バイナリパターン検索";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchByHexPatternForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkExcludeImage;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkSetRange;
		private System.Windows.Forms.TextBox txtStart;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtEnd;
		private System.Windows.Forms.CheckBox chkSROnly;
		private System.Windows.Forms.ListView lvResult;
		private System.Windows.Forms.ColumnHeader clmNum;
		private System.Windows.Forms.ColumnHeader clmType;
		private System.Windows.Forms.ColumnHeader clmAddress;
		private System.Windows.Forms.ColumnHeader clmName;
		private System.Windows.Forms.CheckBox chkDataOnly;
		private System.Windows.Forms.CheckBox chkUndefined;
		private System.Windows.Forms.ComboBox cmbSearchString;
		private System.Windows.Forms.StatusStrip statusStrip1;
	}
}
