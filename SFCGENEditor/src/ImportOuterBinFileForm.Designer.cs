namespace SFCGENEditor
{
    partial class ImportOuterBinFileForm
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
            this.rdoAll = new System.Windows.Forms.RadioButton();
            this.rdoRange = new System.Windows.Forms.RadioButton();
            this.txtStartPos = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtEndPos = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rdoAll
            // 
            this.rdoAll.Location = new System.Drawing.Point(14, 12);
            this.rdoAll.Name = "rdoAll";
            this.rdoAll.TabIndex = 0;
            this.rdoAll.AutoSize = true;
            this.rdoAll.Text = "ファイル全体(&A)";
            // 
            // rdoRange
            // 
            this.rdoRange.Location = new System.Drawing.Point(14, 37);
            this.rdoRange.Name = "rdoRange";
            this.rdoRange.TabIndex = 1;
            this.rdoRange.AutoSize = true;
            this.rdoRange.Text = "範囲を指定(&R)";
            // 
            // txtStartPos
            // 
            this.txtStartPos.Location = new System.Drawing.Point(120, 36);
            this.txtStartPos.Name = "txtStartPos";
            this.txtStartPos.Size = new System.Drawing.Size(70, 19);
            this.txtStartPos.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(195, 39);
            this.label1.Name = "label1";
            this.label1.TabIndex = 3;
            this.label1.AutoSize = true;
            this.label1.Text = "-";
            // 
            // txtEndPos
            // 
            this.txtEndPos.Location = new System.Drawing.Point(210, 36);
            this.txtEndPos.Name = "txtEndPos";
            this.txtEndPos.Size = new System.Drawing.Size(70, 19);
            this.txtEndPos.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(144, 92);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(225, 92);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // ImportOuterBinFileForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 130);
            this.Controls.Add(this.rdoAll);
            this.Controls.Add(this.rdoRange);
            this.Controls.Add(this.txtStartPos);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtEndPos);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportOuterBinFileForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "外部バイナリファイルのインポート";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.RadioButton rdoAll;
        public System.Windows.Forms.RadioButton rdoRange;
        private System.Windows.Forms.TextBox txtStartPos;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtEndPos;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
