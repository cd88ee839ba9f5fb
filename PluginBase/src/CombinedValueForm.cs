/*
 * Dialog for editing the parts of a combined integer field, each part given by a byte position,
 * bit position and bit length. SetInfo loads the part list into the grid through scmdt.
 * btnOK_Click validates the grid, writes the rows back into CVInfo.ScmList and gives every part
 * the Uint field type from ds, so ds must be set before OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PluginBase
{
	/// <summary>
	/// 複合整数(cuint/csint)フィールドの構成ビット位置を設定するダイアログ
	/// </summary>
	public class CombinedValueForm : System.Windows.Forms.Form
	{
		private Button btnOK;
		private Button btnCancel;
		private Label label1;
		private DataGridView dgParts;

		public ROMDataSet ds;
		public TableDefinition td;
		private IContainer components;
		private CombinedValueScmFieldDT scmdt = new CombinedValueScmFieldDT();

		/// <summary>複合整数の情報 (下位の部分から順)</summary>
		public CombinedValue CVInfo;

		public CombinedValueForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 別の型の情報が渡された場合 (null) は符号なしの複合整数として新規に作る
		/// </summary>
		public void SetInfo( ref CombinedValue info )
		{
			// Because info is passed by ref, the caller also receives the new CombinedUInt that
			// replaces a null value.
			if( info == null )
				info = new CombinedUInt();
			CVInfo = info;
			scmdt.SetScm( info.ScmList );
			dgParts.DataSource = scmdt;
			dgParts.Columns[ CombinedValueScmFieldDT.bytepos ].HeaderText = "バイト位置";
			dgParts.Columns[ CombinedValueScmFieldDT.bitpos ].HeaderText = "ビット位置";
			dgParts.Columns[ CombinedValueScmFieldDT.bitsize ].HeaderText = "ビット長";
		}

		private void btnOK_Click( object sender, EventArgs e )
		{
			// Commits a cell that is still being edited so that its value is counted in the total
			// below.
			dgParts.EndEdit();
			int total = 0;
			bool InputOK = scmdt.Rows.Count > 0;
			foreach( System.Data.DataRow dr in scmdt.Rows )
			{
				int size = (int)dr[ CombinedValueScmFieldDT.bitsize ];
				if( size < 1 )
					InputOK = false;
				total += size;
			}
			// An empty grid, any part shorter than 1 bit, or a total above 31 bits is rejected.
			// For example, parts of 16 and 16 bits total 32 and fail.
			if( !InputOK || total > 31 )
			{
				ErrorMessageBox.Show( "ビット長は1以上、合計31ビット以下で指定してください。", "入力エラー" );
				return;
			}
			scmdt.ApplyScm( ref CVInfo.ScmList );
			foreach( ScmElem scm in CVInfo.ScmList )
				scm.type = ds.FieldTypeTable[ DefinedFieldTypeDictionary.Uint ];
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
			this.dgParts = new System.Windows.Forms.DataGridView();
			( (System.ComponentModel.ISupportInitialize)( this.dgParts ) ).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 12, 9 );
			this.label1.Name = "label1";
			this.label1.Text = "構成部分 (下位から順)(&P)";
			// 
			// dgParts
			// 
			this.dgParts.Location = new System.Drawing.Point( 14, 26 );
			this.dgParts.Name = "dgParts";
			this.dgParts.Size = new System.Drawing.Size( 330, 150 );
			this.dgParts.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point( 188, 186 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 269, 186 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "キャンセル";
			// 
			// CombinedValueForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 358, 220 );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.dgParts );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.btnCancel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CombinedValueForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "複合整数の設定";
			( (System.ComponentModel.ISupportInitialize)( this.dgParts ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
