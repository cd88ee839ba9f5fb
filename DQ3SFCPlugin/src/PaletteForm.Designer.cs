namespace DQ3SFCPlugin
{
    partial class PaletteForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.Row01 = new System.Windows.Forms.Label();
            this.Row02 = new System.Windows.Forms.Label();
            this.Row03 = new System.Windows.Forms.Label();
            this.Row04 = new System.Windows.Forms.Label();
            this.Row05 = new System.Windows.Forms.Label();
            this.Row06 = new System.Windows.Forms.Label();
            this.Row07 = new System.Windows.Forms.Label();
            this.ToolMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportPalette = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportPalette = new System.Windows.Forms.ToolStripMenuItem();
            this.PaletteOperation = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.SwitchNoNumberOnPanel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.CloseMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.Row00 = new System.Windows.Forms.Label();
            this.panelbase = new System.Windows.Forms.Panel();
            this.lblRGB = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Row01
            // 
            this.Row01.AutoSize = true;
            this.Row01.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row01.Location = new System.Drawing.Point(5, 53);
            this.Row01.Name = "Row01";
            this.Row01.Size = new System.Drawing.Size(19, 12);
            this.Row01.TabIndex = 12;
            this.Row01.Text = "01";
            this.Row01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Row02
            // 
            this.Row02.AutoSize = true;
            this.Row02.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row02.Location = new System.Drawing.Point(5, 74);
            this.Row02.Name = "Row02";
            this.Row02.Size = new System.Drawing.Size(19, 12);
            this.Row02.TabIndex = 13;
            this.Row02.Text = "02";
            this.Row02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Row03
            // 
            this.Row03.AutoSize = true;
            this.Row03.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row03.Location = new System.Drawing.Point(5, 94);
            this.Row03.Name = "Row03";
            this.Row03.Size = new System.Drawing.Size(19, 12);
            this.Row03.TabIndex = 14;
            this.Row03.Text = "03";
            this.Row03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Row04
            // 
            this.Row04.AutoSize = true;
            this.Row04.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row04.Location = new System.Drawing.Point(5, 115);
            this.Row04.Name = "Row04";
            this.Row04.Size = new System.Drawing.Size(19, 12);
            this.Row04.TabIndex = 15;
            this.Row04.Text = "04";
            this.Row04.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Row05
            // 
            this.Row05.AutoSize = true;
            this.Row05.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row05.Location = new System.Drawing.Point(5, 135);
            this.Row05.Name = "Row05";
            this.Row05.Size = new System.Drawing.Size(19, 12);
            this.Row05.TabIndex = 16;
            this.Row05.Text = "05";
            this.Row05.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Row06
            // 
            this.Row06.AutoSize = true;
            this.Row06.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row06.Location = new System.Drawing.Point(5, 156);
            this.Row06.Name = "Row06";
            this.Row06.Size = new System.Drawing.Size(19, 12);
            this.Row06.TabIndex = 17;
            this.Row06.Text = "06";
            this.Row06.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Row07
            // 
            this.Row07.AutoSize = true;
            this.Row07.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row07.Location = new System.Drawing.Point(5, 176);
            this.Row07.Name = "Row07";
            this.Row07.Size = new System.Drawing.Size(19, 12);
            this.Row07.TabIndex = 18;
            this.Row07.Text = "07";
            this.Row07.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ToolMenu
            // 
            this.ToolMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExportPalette,
            this.ImportPalette,
            this.CloseMenu});
            this.ToolMenu.Name = "ToolMenu";
            this.ToolMenu.Size = new System.Drawing.Size(66, 20);
            this.ToolMenu.Text = "パレット(&P)";
            // 
            // ExportPalette
            // 
            this.ExportPalette.Name = "ExportPalette";
            this.ExportPalette.Size = new System.Drawing.Size(152, 22);
            this.ExportPalette.Text = "エクスポート(&E)";
            this.ExportPalette.Click += new System.EventHandler(this.ExportPalette_Click);
            // 
            // ImportPalette
            // 
            this.ImportPalette.Name = "ImportPalette";
            this.ImportPalette.Size = new System.Drawing.Size(152, 22);
            this.ImportPalette.Text = "インポート(&I)";
            this.ImportPalette.Click += new System.EventHandler(this.ImportPalette_Click);
            // 
            // PaletteOperation
            // 
            this.PaletteOperation.Enabled = false;
            this.PaletteOperation.Name = "PaletteOperation";
            this.PaletteOperation.Size = new System.Drawing.Size(91, 20);
            this.PaletteOperation.Text = "パレット操作(&O)";
            this.PaletteOperation.Visible = false;
            // 
            // ViewMenu
            // 
            this.ViewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SwitchNoNumberOnPanel});
            this.ViewMenu.Name = "ViewMenu";
            this.ViewMenu.Size = new System.Drawing.Size(57, 20);
            this.ViewMenu.Text = "表示(&V)";
            // 
            // SwitchNoNumberOnPanel
            // 
            this.SwitchNoNumberOnPanel.Name = "SwitchNoNumberOnPanel";
            this.SwitchNoNumberOnPanel.Size = new System.Drawing.Size(227, 22);
            this.SwitchNoNumberOnPanel.Text = "パレット上に数字を表示しない(&D)";
            this.SwitchNoNumberOnPanel.Click += new System.EventHandler(this.NoNumber_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolMenu,
            this.PaletteOperation,
            this.ViewMenu});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(350, 24);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // CloseMenu
            // 
            this.CloseMenu.Name = "CloseMenu";
            this.CloseMenu.Size = new System.Drawing.Size(63, 20);
            this.CloseMenu.Text = "閉じる(&C)";
            this.CloseMenu.Click += new System.EventHandler(this.CloseMenu_Click);
            // 
            // Row00
            // 
            this.Row00.AutoSize = true;
            this.Row00.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Row00.Location = new System.Drawing.Point(5, 33);
            this.Row00.Name = "Row00";
            this.Row00.Size = new System.Drawing.Size(19, 12);
            this.Row00.TabIndex = 11;
            this.Row00.Text = "00";
            this.Row00.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelbase
            // 
            this.panelbase.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.panelbase.Location = new System.Drawing.Point(30, 27);
            this.panelbase.Name = "panelbase";
            this.panelbase.Size = new System.Drawing.Size(310, 165);
            this.panelbase.TabIndex = 19;
            // 
            // lblRGB
            // 
            this.lblRGB.AutoSize = true;
            this.lblRGB.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblRGB.Location = new System.Drawing.Point(118, 200);
            this.lblRGB.Name = "lblRGB";
            this.lblRGB.Size = new System.Drawing.Size(87, 12);
            this.lblRGB.TabIndex = 20;
            this.lblRGB.Text = "RGB: (0, 0, 0)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(35, 200);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 12);
            this.label1.TabIndex = 21;
            this.label1.Text = "ID: 00";
            // 
            // PaletteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 221);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblRGB);
            this.Controls.Add(this.panelbase);
            this.Controls.Add(this.Row07);
            this.Controls.Add(this.Row06);
            this.Controls.Add(this.Row05);
            this.Controls.Add(this.Row04);
            this.Controls.Add(this.Row03);
            this.Controls.Add(this.Row02);
            this.Controls.Add(this.Row01);
            this.Controls.Add(this.Row00);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PaletteForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "パレット情報";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PaletteForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PaletteForm_FormClosed);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label Row01;
        private System.Windows.Forms.Label Row02;
        private System.Windows.Forms.Label Row03;
        private System.Windows.Forms.Label Row04;
        private System.Windows.Forms.Label Row05;
        private System.Windows.Forms.Label Row06;
        private System.Windows.Forms.Label Row07;
        private System.Windows.Forms.ToolStripMenuItem ToolMenu;
        private System.Windows.Forms.ToolStripMenuItem ExportPalette;
        private System.Windows.Forms.ToolStripMenuItem ImportPalette;
        private System.Windows.Forms.ToolStripMenuItem PaletteOperation;
        private System.Windows.Forms.ToolStripMenuItem ViewMenu;
        private System.Windows.Forms.ToolStripMenuItem SwitchNoNumberOnPanel;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.Label Row00;
        private System.Windows.Forms.Panel panelbase;
        private System.Windows.Forms.Label lblRGB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem CloseMenu;
    }
}
