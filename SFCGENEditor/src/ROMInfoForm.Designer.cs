namespace SFCGENEditor
{
    partial class ROMInfoForm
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
            this.txtGameTitle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblMapping = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtCheckSum = new System.Windows.Forms.TextBox();
            this.CheckSumAutoAdjust = new System.Windows.Forms.CheckBox();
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
            this.label1.Text = "ゲームタイトル(&T)";
            // 
            // txtGameTitle
            // 
            this.txtGameTitle.Location = new System.Drawing.Point(120, 12);
            this.txtGameTitle.Name = "txtGameTitle";
            this.txtGameTitle.Size = new System.Drawing.Size(200, 19);
            this.txtGameTitle.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.AutoSize = true;
            this.label2.Text = "マッピング";
            // 
            // lblMapping
            // 
            this.lblMapping.Location = new System.Drawing.Point(120, 40);
            this.lblMapping.Name = "lblMapping";
            this.lblMapping.TabIndex = 3;
            this.lblMapping.AutoSize = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 63);
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            this.label3.AutoSize = true;
            this.label3.Text = "チェックサム(&C)";
            // 
            // txtCheckSum
            // 
            this.txtCheckSum.Location = new System.Drawing.Point(120, 60);
            this.txtCheckSum.Name = "txtCheckSum";
            this.txtCheckSum.Size = new System.Drawing.Size(80, 19);
            this.txtCheckSum.TabIndex = 5;
            // 
            // CheckSumAutoAdjust
            // 
            this.CheckSumAutoAdjust.Location = new System.Drawing.Point(14, 88);
            this.CheckSumAutoAdjust.Name = "CheckSumAutoAdjust";
            this.CheckSumAutoAdjust.TabIndex = 6;
            this.CheckSumAutoAdjust.AutoSize = true;
            this.CheckSumAutoAdjust.Text = "保存時にチェックサムを自動調整する(&A)";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(164, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(245, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // ROMInfoForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 170);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtGameTitle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblMapping);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtCheckSum);
            this.Controls.Add(this.CheckSumAutoAdjust);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ROMInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ROM基本情報";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtGameTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblMapping;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCheckSum;
        public System.Windows.Forms.CheckBox CheckSumAutoAdjust;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
