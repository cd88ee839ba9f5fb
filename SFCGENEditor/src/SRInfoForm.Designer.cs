namespace SFCGENEditor
{
    partial class SRInfoForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textSRName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textStartAddr = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textEndAddr = new System.Windows.Forms.TextBox();
            this.cmbReturnType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbMType = new System.Windows.Forms.ComboBox();
            this.cmbXType = new System.Windows.Forms.ComboBox();
            this.chkTakeArg = new System.Windows.Forms.CheckBox();
            this.dgArgs = new System.Windows.Forms.DataGridView();
            this.cmbpostXType = new System.Windows.Forms.ComboBox();
            this.cmbpostMType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnEndCalc = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgArgs)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(178, 280);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 24);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(268, 279);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 25);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "SR名";
            // 
            // textSRName
            // 
            this.textSRName.Location = new System.Drawing.Point(59, 10);
            this.textSRName.Name = "textSRName";
            this.textSRName.Size = new System.Drawing.Size(222, 19);
            this.textSRName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "開始アドレス";
            // 
            // textStartAddr
            // 
            this.textStartAddr.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textStartAddr.Location = new System.Drawing.Point(82, 36);
            this.textStartAddr.Name = "textStartAddr";
            this.textStartAddr.Size = new System.Drawing.Size(68, 19);
            this.textStartAddr.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(218, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "終了アドレス";
            // 
            // textEndAddr
            // 
            this.textEndAddr.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textEndAddr.Location = new System.Drawing.Point(289, 36);
            this.textEndAddr.Name = "textEndAddr";
            this.textEndAddr.Size = new System.Drawing.Size(68, 19);
            this.textEndAddr.TabIndex = 4;
            // 
            // cmbReturnType
            // 
            this.cmbReturnType.FormattingEnabled = true;
            this.cmbReturnType.Items.AddRange(new object[] {
            "6B",
            "60"});
            this.cmbReturnType.Location = new System.Drawing.Point(87, 64);
            this.cmbReturnType.Name = "cmbReturnType";
            this.cmbReturnType.Size = new System.Drawing.Size(63, 20);
            this.cmbReturnType.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "Returnタイプ";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(158, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(14, 12);
            this.label5.TabIndex = 10;
            this.label5.Text = "m";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(256, 68);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(11, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "x";
            // 
            // cmbMType
            // 
            this.cmbMType.FormattingEnabled = true;
            this.cmbMType.Items.AddRange(new object[] {
            "OFF",
            "ON"});
            this.cmbMType.Location = new System.Drawing.Point(178, 64);
            this.cmbMType.Name = "cmbMType";
            this.cmbMType.Size = new System.Drawing.Size(65, 20);
            this.cmbMType.TabIndex = 6;
            this.cmbMType.SelectedIndexChanged += new System.EventHandler(this.cmbMType_SelectedIndexChanged);
            // 
            // cmbXType
            // 
            this.cmbXType.FormattingEnabled = true;
            this.cmbXType.Items.AddRange(new object[] {
            "OFF",
            "ON"});
            this.cmbXType.Location = new System.Drawing.Point(276, 64);
            this.cmbXType.Name = "cmbXType";
            this.cmbXType.Size = new System.Drawing.Size(65, 20);
            this.cmbXType.TabIndex = 7;
            this.cmbXType.SelectedIndexChanged += new System.EventHandler(this.cmbXType_SelectedIndexChanged);
            // 
            // chkTakeArg
            // 
            this.chkTakeArg.AutoSize = true;
            this.chkTakeArg.Location = new System.Drawing.Point(15, 124);
            this.chkTakeArg.Name = "chkTakeArg";
            this.chkTakeArg.Size = new System.Drawing.Size(78, 16);
            this.chkTakeArg.TabIndex = 10;
            this.chkTakeArg.Text = "引数を取る";
            this.chkTakeArg.UseVisualStyleBackColor = true;
            this.chkTakeArg.CheckedChanged += new System.EventHandler(this.chkTakeArg_CheckedChanged);
            // 
            // dgArgs
            // 
            this.dgArgs.AllowUserToResizeColumns = false;
            this.dgArgs.AllowUserToResizeRows = false;
            this.dgArgs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgArgs.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgArgs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgArgs.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgArgs.Location = new System.Drawing.Point(12, 146);
            this.dgArgs.MultiSelect = false;
            this.dgArgs.Name = "dgArgs";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgArgs.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgArgs.RowTemplate.Height = 21;
            this.dgArgs.Size = new System.Drawing.Size(348, 128);
            this.dgArgs.StandardTab = true;
            this.dgArgs.TabIndex = 11;
            this.dgArgs.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgArgs_DefaultValuesNeeded);
            this.dgArgs.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dgArgs_RowsRemoved);
            // 
            // cmbpostXType
            // 
            this.cmbpostXType.FormattingEnabled = true;
            this.cmbpostXType.Items.AddRange(new object[] {
            "変更なし",
            "OFF",
            "ON"});
            this.cmbpostXType.Location = new System.Drawing.Point(276, 88);
            this.cmbpostXType.Name = "cmbpostXType";
            this.cmbpostXType.Size = new System.Drawing.Size(65, 20);
            this.cmbpostXType.TabIndex = 9;
            // 
            // cmbpostMType
            // 
            this.cmbpostMType.FormattingEnabled = true;
            this.cmbpostMType.Items.AddRange(new object[] {
            "変更なし",
            "OFF",
            "ON"});
            this.cmbpostMType.Location = new System.Drawing.Point(178, 88);
            this.cmbpostMType.Name = "cmbpostMType";
            this.cmbpostMType.Size = new System.Drawing.Size(65, 20);
            this.cmbpostMType.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(256, 92);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(11, 12);
            this.label7.TabIndex = 15;
            this.label7.Text = "x";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(158, 92);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(14, 12);
            this.label8.TabIndex = 14;
            this.label8.Text = "m";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(57, 92);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(101, 12);
            this.label9.TabIndex = 16;
            this.label9.Text = "Return後のmxフラグ";
            // 
            // btnEndCalc
            // 
            this.btnEndCalc.Location = new System.Drawing.Point(168, 34);
            this.btnEndCalc.Name = "btnEndCalc";
            this.btnEndCalc.Size = new System.Drawing.Size(44, 21);
            this.btnEndCalc.TabIndex = 3;
            this.btnEndCalc.Text = "自動";
            this.btnEndCalc.UseVisualStyleBackColor = true;
            this.btnEndCalc.Click += new System.EventHandler(this.btnEndCalc_Click);
            // 
            // SRInfoForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(374, 312);
            this.Controls.Add(this.btnEndCalc);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cmbpostXType);
            this.Controls.Add(this.cmbpostMType);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.dgArgs);
            this.Controls.Add(this.chkTakeArg);
            this.Controls.Add(this.cmbXType);
            this.Controls.Add(this.cmbMType);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbReturnType);
            this.Controls.Add(this.textEndAddr);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textStartAddr);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textSRName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SRInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SRInfoForm";
            ((System.ComponentModel.ISupportInitialize)(this.dgArgs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textSRName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textStartAddr;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textEndAddr;
        private System.Windows.Forms.ComboBox cmbReturnType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbMType;
        private System.Windows.Forms.ComboBox cmbXType;
        private System.Windows.Forms.CheckBox chkTakeArg;
        private System.Windows.Forms.DataGridView dgArgs;
        private System.Windows.Forms.ComboBox cmbpostXType;
        private System.Windows.Forms.ComboBox cmbpostMType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnEndCalc;
    }
}
