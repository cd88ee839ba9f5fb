/*
 * Contract through which plugins reach the host editor: its tree, grid, option controls and image
 * area, the current picture index, and the ROM's dirty and read-only state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PluginBase
{
	/// <summary>
	/// プラグインと PluginBase がエディタ本体 (SFCGENEditorForm) を呼び出すための契約
	/// </summary>
	public interface ISFCEditorPluginHost
	{
		/// <summary>簡易モード (自動逆アセンブルを行わない)</summary>
		bool Lite { get; }

		void AddProgramTreeNode(string NodeName, int startpos, bool AutoDisasm, bool Sort);

		void RemoveProgramTreeNode(string NodeName);

		TreeView ROMTreeV { get; }

		DataGridView DataV { get; }

		ComboBox OptionComboBox { get; }

		RichTextBox OptionTextBox { get; }

		StatusStrip OptionStatusStrip { get; }

		Bitmap DrawnImageBitmap { get; }

		/// <summary>
		/// Returned as text; ImportCharacterGraphicForm puts it in its index box and parses it as a
		/// number there.
		/// </summary>
		string PicIndex { get; }

		ToolStripMenuItem ViewMenu { get; }

		void SwitchToImageMode(int ElementCount);

		void RedrawImage(Bitmap Image);

		void SetROMDirty();

		bool ReadOnlyMode { get; }

		Form BaseForm { get; }
	}
}
