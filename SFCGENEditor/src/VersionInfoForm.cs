using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// プログラムと読み込んだプラグインのバージョン情報
    /// </summary>
    public partial class VersionInfoForm : Form
    {
        public VersionInfoForm(SFCGENEditorForm main)
        {
            InitializeComponent();
            // Reads main.Plugin here, so the plugin must be loaded before this form is built.
            lblInfo.Text = Application.ProductName + " Version " + Application.ProductVersion + "\r\n\r\n"
                + "プラグイン: " + main.Plugin.EditorName + " Version " + main.Plugin.Version + "\r\n"
                + main.Plugin.Description;
        }
    }
}
