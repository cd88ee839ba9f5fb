/*
 * One-line text input dialog. The caller sets the title, prompt, default text and IME mode with
 * InitDialog, shows the dialog, and reads GetInputString afterwards. The OK and Cancel buttons
 * close it through their DialogResult values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PluginBase
{
	/// <summary>
	/// 1行の文字列を入力させる汎用ダイアログ (UtilClass.ShowInputDialog から使用)
	/// </summary>
	public class InputStringForm : System.Windows.Forms.Form
	{
		private Button btnOK;
		private Button btnCancel;
		private Label label1;
		private TextBox txtInput;
		private IContainer components;

		public InputStringForm()
		{
			InitializeComponent();
		}

		public void InitDialog( string title, string label, string defaultstring, ImeMode ime )
		{
			this.Text = title;
			label1.Text = label;
			txtInput.Text = defaultstring;
			txtInput.ImeMode = ime;
		}

		public string GetInputString()
		{
			return txtInput.Text;
		}

		private void InputStringForm_Shown( object sender, EventArgs e )
		{
			// Handled on Shown so the default text is already selected when the user first sees
			// the box, and typing replaces it.
			txtInput.SelectAll();
			txtInput.Focus();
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
			this.txtInput = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point( 12, 9 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 336, 60 );
			this.label1.TabIndex = 0;
			// 
			// txtInput
			// 
			this.txtInput.Location = new System.Drawing.Point( 14, 74 );
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size( 334, 19 );
			this.txtInput.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point( 192, 104 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 273, 104 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// InputStringForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 360, 136 );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.txtInput );
			this.Controls.Add( this.label1 );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputStringForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "入力";
			this.Shown += new System.EventHandler( this.InputStringForm_Shown );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
