/*
 * Fills the combo box with the subfolder names under the working path and preselects "Settings"
 * when it exists or no folders are found. After the dialog closes, GetSelectedFolder returns the
 * entered name with a trailing backslash.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;
using System.IO;

namespace SFCGENEditor
{
    /// <summary>
    /// 起動時に設定フォルダ (RomMap.xml などを置くフォルダ) を選ぶ
    /// </summary>
    public partial class SelectSettingsFolderForm : Form
    {
        public SelectSettingsFolderForm()
        {
            InitializeComponent();
        }

        public DialogResult SetupandShowDialog(string WorkingPath)
        {
            cmbFolder.Items.Clear();
            foreach (string d in Directory.GetDirectories(WorkingPath))
                cmbFolder.Items.Add(Path.GetFileName(d));
            // Otherwise the first folder listed becomes the default.
            cmbFolder.Text = cmbFolder.Items.Contains("Settings") || cmbFolder.Items.Count == 0 ? "Settings" : cmbFolder.Items[0].ToString();
            return ShowDialog();
        }

        /// <summary>
        /// 選んだフォルダ名 (区切り文字で終わる)
        /// </summary>
        public string GetSelectedFolder()
        {
            // " Foo/ " becomes "Foo\"; text that is blank after trimming falls back to
            // "Settings\".
            string name = cmbFolder.Text.Trim().TrimEnd('\\', '/');
            return (name == string.Empty ? "Settings" : name) + @"\";
        }
    }
}
