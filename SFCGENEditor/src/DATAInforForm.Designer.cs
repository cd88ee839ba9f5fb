namespace SFCGENEditor
{
    partial class DATAInforForm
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
            this.txtDataName = new System.Windows.Forms.TextBox();
            this.chkShowTree = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtStartAddr = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtElementSize = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtElementCount = new System.Windows.Forms.TextBox();
            this.dgFields = new System.Windows.Forms.DataGridView();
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
            this.label1.Text = "名前(&N)";
            // 
            // txtDataName
            // 
            this.txtDataName.Location = new System.Drawing.Point(90, 12);
            this.txtDataName.Name = "txtDataName";
            this.txtDataName.Size = new System.Drawing.Size(200, 19);
            this.txtDataName.TabIndex = 1;
            // 
            // chkShowTree
            // 
            this.chkShowTree.Location = new System.Drawing.Point(310, 14);
            this.chkShowTree.Name = "chkShowTree";
            this.chkShowTree.TabIndex = 2;
            this.chkShowTree.AutoSize = true;
            this.chkShowTree.Text = "ツリーに表示しない(&H)";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.TabIndex = 3;
            this.label2.AutoSize = true;
            this.label2.Text = "型(&T)";
            // 
            // cmbType
            // 
            this.cmbType.Location = new System.Drawing.Point(90, 37);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(200, 20);
            this.cmbType.TabIndex = 4;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 65);
            this.label3.Name = "label3";
            this.label3.TabIndex = 5;
            this.label3.AutoSize = true;
            this.label3.Text = "開始位置(&S)";
            // 
            // txtStartAddr
            // 
            this.txtStartAddr.Location = new System.Drawing.Point(90, 62);
            this.txtStartAddr.Name = "txtStartAddr";
            this.txtStartAddr.Size = new System.Drawing.Size(80, 19);
            this.txtStartAddr.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(180, 65);
            this.label4.Name = "label4";
            this.label4.TabIndex = 7;
            this.label4.AutoSize = true;
            this.label4.Text = "要素サイズ(&Z)";
            // 
            // txtElementSize
            // 
            this.txtElementSize.Location = new System.Drawing.Point(260, 62);
            this.txtElementSize.Name = "txtElementSize";
            this.txtElementSize.Size = new System.Drawing.Size(50, 19);
            this.txtElementSize.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(320, 65);
            this.label5.Name = "label5";
            this.label5.TabIndex = 9;
            this.label5.AutoSize = true;
            this.label5.Text = "要素数(&C)";
            // 
            // txtElementCount
            // 
            this.txtElementCount.Location = new System.Drawing.Point(390, 62);
            this.txtElementCount.Name = "txtElementCount";
            this.txtElementCount.Size = new System.Drawing.Size(50, 19);
            this.txtElementCount.TabIndex = 10;
            // 
            // dgFields
            // 
            this.dgFields.Location = new System.Drawing.Point(12, 92);
            this.dgFields.Name = "dgFields";
            this.dgFields.Size = new System.Drawing.Size(536, 260);
            this.dgFields.TabIndex = 11;
            this.dgFields.AllowUserToResizeRows = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(392, 365);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(473, 365);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // DATAInforForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 400);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtDataName);
            this.Controls.Add(this.chkShowTree);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtStartAddr);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtElementSize);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtElementCount);
            this.Controls.Add(this.dgFields);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DATAInforForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データ定義";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox txtDataName;
        public System.Windows.Forms.CheckBox chkShowTree;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtStartAddr;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtElementSize;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtElementCount;
        private System.Windows.Forms.DataGridView dgFields;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
