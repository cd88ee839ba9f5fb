// Stand-in for Be.Windows.Forms.HexBox_Custom.dll, which no package registry serves.
// Only what HexModeForm and SFCGENEditorForm use: a byte provider over a copy of the bytes that
// knows whether it changed, and a plain control that shows one page of bytes in hex and lets
// them be edited.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Be.Windows.Forms
{
    /// <summary>
    /// Byte provider over its own copy of the bytes.
    /// </summary>
    public class DynamicByteProvider
    {
        private bool _hasChanges;

        public DynamicByteProvider(IEnumerable<byte> data)
        {
            Bytes = new List<byte>(data);
        }

        public List<byte> Bytes { get; private set; }

        public long Length { get { return Bytes.Count; } }

        public bool HasChanges() { return _hasChanges; }

        public byte ReadByte(long index) { return Bytes[(int)index]; }

        public void WriteByte(long index, byte value)
        {
            // Writing the byte already held leaves HasChanges false in this stub, unlike the
            // library's DynamicByteProvider, which counts every write as a change.
            if (Bytes[(int)index] == value) return;
            Bytes[(int)index] = value;
            _hasChanges = true;
        }
    }

    /// <summary>
    /// Shows one page of a DynamicByteProvider as rows of 16 hex bytes; a cell edit writes the
    /// byte back. The scroll bar chooses the page.
    /// </summary>
    public class HexBox : UserControl
    {
        public const int BytesPerLine = 16;
        public const int LinesPerPage = 32;

        private readonly DataGridView grid = new DataGridView();
        private readonly VScrollBar pageBar = new VScrollBar();
        private DynamicByteProvider _provider;
        private bool _readOnly;
        private bool filling;

        public HexBox()
        {
            pageBar.Dock = DockStyle.Right;
            pageBar.Minimum = 0;
            pageBar.SmallChange = 1;
            pageBar.LargeChange = 1;
            pageBar.ValueChanged += delegate { FillPage(); };
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersWidth = 80;
            grid.Font = new Font(FontFamily.GenericMonospace, 9f);
            for (int i = 0; i < BytesPerLine; i++)
            {
                grid.Columns.Add("c" + i, i.ToString("X2"));
                grid.Columns[i].Width = 28;
                grid.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            grid.CellValidating += grid_CellValidating;
            grid.CellValueChanged += grid_CellValueChanged;
            Controls.Add(grid);
            Controls.Add(pageBar);
        }

        public DynamicByteProvider ByteProvider
        {
            get { return _provider; }
            set
            {
                _provider = value;
                pageBar.Value = 0;
                pageBar.Maximum = value == null ? 0 : (int)Math.Max(0, (value.Length - 1) / (BytesPerLine * LinesPerPage));
                FillPage();
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; grid.ReadOnly = value; }
        }

        /// <summary>The page shown, counted from 0.</summary>
        public int Page
        {
            get { return pageBar.Value; }
            set { pageBar.Value = value; }
        }

        /// <summary>Offset of the first byte of the shown page.</summary>
        public long PageStart { get { return (long)Page * BytesPerLine * LinesPerPage; } }

        private void FillPage()
        {
            filling = true;
            grid.Rows.Clear();
            if (_provider != null)
            {
                for (long line = PageStart; line < _provider.Length && line < PageStart + BytesPerLine * LinesPerPage; line += BytesPerLine)
                {
                    int r = grid.Rows.Add();
                    grid.Rows[r].HeaderCell.Value = line.ToString("X6");
                    for (int i = 0; i < BytesPerLine; i++)
                    {
                        if (line + i < _provider.Length)
                            grid.Rows[r].Cells[i].Value = _provider.ReadByte(line + i).ToString("X2");
                        else
                            grid.Rows[r].Cells[i].ReadOnly = true;
                    }
                }
            }
            filling = false;
        }

        private long IndexOf(int row, int col)
        {
            return PageStart + (long)row * BytesPerLine + col;
        }

        private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            byte b;
            if (filling || _provider == null || IndexOf(e.RowIndex, e.ColumnIndex) >= _provider.Length) return;
            e.Cancel = !byte.TryParse(e.FormattedValue.ToString().Trim(), NumberStyles.HexNumber, null, out b);
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (filling || e.RowIndex < 0 || _provider == null) return;
            long index = IndexOf(e.RowIndex, e.ColumnIndex);
            byte b = byte.Parse(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Trim(), NumberStyles.HexNumber);
            _provider.WriteByte(index, b);
            filling = true;
            grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = b.ToString("X2");
            filling = false;
        }
    }
}
