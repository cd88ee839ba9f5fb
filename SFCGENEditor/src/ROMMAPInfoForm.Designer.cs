namespace SFCGENEditor
{
    partial class ROMMAPInfoForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtROMName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtHexPrefix = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtROMSize = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtROMBaseBank = new System.Windows.Forms.TextBox();
            this.chkProgramSort = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.rtxtComment = new System.Windows.Forms.RichTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Text = "ROM名(&N)";
            // 
            // txtROMName
            // 
            this.txtROMName.Location = new System.Drawing.Point(130, 12);
            this.txtROMName.Name = "txtROMName";
            this.txtROMName.Size = new System.Drawing.Size(210, 19);
            this.txtROMName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.AutoSize = true;
            this.label2.Text = "HEXプリフィクス(&P)";
            // 
            // txtHexPrefix
            // 
            this.txtHexPrefix.Location = new System.Drawing.Point(130, 37);
            this.txtHexPrefix.Name = "txtHexPrefix";
            this.txtHexPrefix.Size = new System.Drawing.Size(60, 19);
            this.txtHexPrefix.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 65);
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            this.label3.AutoSize = true;
            this.label3.Text = "ROMサイズ(&S)";
            // 
            // txtROMSize
            // 
            this.txtROMSize.Location = new System.Drawing.Point(130, 62);
            this.txtROMSize.Name = "txtROMSize";
            this.txtROMSize.Size = new System.Drawing.Size(100, 19);
            this.txtROMSize.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 90);
            this.label4.Name = "label4";
            this.label4.TabIndex = 6;
            this.label4.AutoSize = true;
            this.label4.Text = "ベースバンク(&B)";
            // 
            // txtROMBaseBank
            // 
            this.txtROMBaseBank.Location = new System.Drawing.Point(130, 87);
            this.txtROMBaseBank.Name = "txtROMBaseBank";
            this.txtROMBaseBank.Size = new System.Drawing.Size(60, 19);
            this.txtROMBaseBank.TabIndex = 7;
            // 
            // chkProgramSort
            // 
            this.chkProgramSort.Location = new System.Drawing.Point(14, 112);
            this.chkProgramSort.Name = "chkProgramSort";
            this.chkProgramSort.TabIndex = 8;
            this.chkProgramSort.AutoSize = true;
            this.chkProgramSort.Text = "プログラムをバンク毎に整列する(&O)";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 137);
            this.label5.Name = "label5";
            this.label5.TabIndex = 9;
            this.label5.AutoSize = true;
            this.label5.Text = "コメント(&C)";
            // 
            // rtxtComment
            // 
            this.rtxtComment.Location = new System.Drawing.Point(130, 134);
            this.rtxtComment.Name = "rtxtComment";
            this.rtxtComment.Size = new System.Drawing.Size(210, 60);
            this.rtxtComment.TabIndex = 10;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(184, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(265, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // ROMMAPInfoForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 250);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtROMName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtHexPrefix);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtROMSize);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtROMBaseBank);
            this.Controls.Add(this.chkProgramSort);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.rtxtComment);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ROMMAPInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RomMap情報";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox txtROMName;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox txtHexPrefix;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox txtROMSize;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox txtROMBaseBank;
        public System.Windows.Forms.CheckBox chkProgramSort;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.RichTextBox rtxtComment;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
