namespace SFCGENEditor
{
    partial class SearchForm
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
            this.cmbText = new System.Windows.Forms.ComboBox();
            this.rdoTree = new System.Windows.Forms.RadioButton();
            this.rdoData = new System.Windows.Forms.RadioButton();
            this.chkComplete = new System.Windows.Forms.CheckBox();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Text = "検索文字列(&S)";
            // 
            // cmbText
            // 
            this.cmbText.Location = new System.Drawing.Point(100, 12);
            this.cmbText.Name = "cmbText";
            this.cmbText.Size = new System.Drawing.Size(240, 20);
            this.cmbText.TabIndex = 1;
            // 
            // rdoTree
            // 
            this.rdoTree.Location = new System.Drawing.Point(14, 42);
            this.rdoTree.Name = "rdoTree";
            this.rdoTree.TabIndex = 2;
            this.rdoTree.AutoSize = true;
            this.rdoTree.Text = "ツリー(&T)";
            // 
            // rdoData
            // 
            this.rdoData.Location = new System.Drawing.Point(120, 42);
            this.rdoData.Name = "rdoData";
            this.rdoData.TabIndex = 3;
            this.rdoData.AutoSize = true;
            this.rdoData.Text = "データ(&D)";
            // 
            // chkComplete
            // 
            this.chkComplete.Location = new System.Drawing.Point(14, 67);
            this.chkComplete.Name = "chkComplete";
            this.chkComplete.TabIndex = 4;
            this.chkComplete.AutoSize = true;
            this.chkComplete.Text = "完全一致(&W)";
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(103, 100);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(75, 23);
            this.btnPrev.TabIndex = 5;
            this.btnPrev.Text = "前へ(&P)";
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(184, 100);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 6;
            this.btnNext.Text = "次へ(&N)";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(265, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "閉じる";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // SearchForm
            // 
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 140);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbText);
            this.Controls.Add(this.rdoTree);
            this.Controls.Add(this.rdoData);
            this.Controls.Add(this.chkComplete);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "検索";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbText;
        private System.Windows.Forms.RadioButton rdoTree;
        private System.Windows.Forms.RadioButton rdoData;
        private System.Windows.Forms.CheckBox chkComplete;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
    }
}
