/*
 * Shows a ByteArrayList in a hex box through a DynamicByteProvider. SetBytes must run before
 * GetBytes, and SetReadonly blocks editing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;
using Be.Windows.Forms;

namespace SFCGENEditor
{
    /// <summary>
    /// ROMイメージ全体を16進で編集する (コピーを編集し、OKで呼び出し元が反映する)
    /// </summary>
    public partial class HexModeForm : Form
    {
        public HexModeForm()
        {
            InitializeComponent();
        }

        public void SetBytes(ByteArrayList ar)
        {
            hexBox1.ByteProvider = new DynamicByteProvider(ar);
        }

        public void SetReadonly()
        {
            hexBox1.ReadOnly = true;
        }

        /// <summary>
        /// Returns the provider that SetBytes installed, holding any edits.
        /// </summary>
        public DynamicByteProvider GetBytes()
        {
            return hexBox1.ByteProvider;
        }
    }
}
