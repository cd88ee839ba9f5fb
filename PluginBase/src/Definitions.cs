/*
 * Holds the data model for a ROM map: table and field layouts, registries of index and field
 * types, extra per-field info that is read from and written to XML, and index entries keyed by
 * their start address. There is also a dialog that edits a subroutine's call info. A
 * TableDefinition is a list of FieldDefinitions, and each ScmElem may carry an
 * AdditionalFieldInfo. Those subclasses read attributes from a name/value dictionary and an
 * XmlReader, and write them back through an XmlWriter. Their ds and td references must be set
 * first: SRAddrInfo reads td.StartAddr and CombinedValue looks up ds.FieldTypeTable.
 * ROMIndexDictionary stores each ROMIndexElem under its startpos, so moving an entry must go
 * through the dictionary's ChangeStartPos to keep key and entry in step.
 */
using System;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Resources;

namespace PluginBase {
    /// <summary>
    /// 分岐している場合の、条件フラグ情報。
    /// </summary>
    public class BranchInfo
    {
        /// <summary>条件分岐するかのフラグ値</summary>
        public bool m, x;
        /// <summary>条件分岐先のアドレス値</summary>
        public int BrPos;
    }

    /// <summary>
    /// Dialog that edits an SRAddrInfo in place. Call SetSRInfo before showing it, because
    /// btnOK_Click writes into the SRInfo reference and reads td.StartAddr. Pressing OK closes the
    /// dialog with DialogResult.OK only after the bank text parses or is blank. Cancel closes with
    /// DialogResult.Cancel, but any m, x or call type values already written by a failed OK attempt
    /// remain in the object.
    /// </summary>
    public class SRAddressDefinitionForm : System.Windows.Forms.Form
    {
        private Button btnOK;
        private Button btnCancel;

        private Label label1;
        private TextBox txtBank;

        private Label label2;
        private Label label3;
        private ComboBox cmbM;

        private Label label4;
        private ComboBox cmbX;
        private ComboBox cmbCallType;


        /// <summary>
        /// td must be set before OK is pressed, since its StartAddr gives the bank the entered bank
        /// is compared against.
        /// </summary>
        public ROMDataSet ds;
        public TableDefinition td;
        private IContainer components;

        /// <summary>サブルーチンに飛ぶ時の追加情報</summary>
        public SRAddrInfo SRInfo;


        public SRAddressDefinitionForm()
        {

            //この呼び出しは、Windows フォーム デザイナで必要です。
            InitializeComponent();

        }

        /// <summary>
        /// Keeps the caller's object itself, so every change made in btnOK_Click is visible to the
        /// caller with no copy-back. Selected index 0 means ON or true, and 1 means OFF or false.
        /// </summary>
        public void SetSRInfo(ref SRAddrInfo srinfo)
        {

            SRInfo = srinfo;
            if (srinfo.m)
            {
                cmbM.SelectedIndex = 0;
            }
            else
            {
                cmbM.SelectedIndex = 1;
            }
            if (srinfo.x)
            {
                cmbX.SelectedIndex = 0;
            }
            else
            {
                cmbX.SelectedIndex = 1;
            }

            // A bank of -1 leaves the text box as the designer left it, so a blank box later keeps
            // the stored bank unchanged.
            if (srinfo.bank != -1)
            {
                txtBank.Text = UtilClass.HexPrefix + srinfo.bank.ToString("X2");
            }

            // Only calltype 2 and 3 select an entry, giving item "60" or "6B". Any other value
            // leaves the combo unselected.
            if (srinfo.calltype == 2)
            {
                cmbCallType.SelectedIndex = 0;
            }
            else if (srinfo.calltype == 3)
            {
                cmbCallType.SelectedIndex = 1;
            }


        }

        /// <summary>
        /// Copies the three combos into SRInfo first, then validates the bank text. With no
        /// selection, SelectedIndex is -1, so m and x become false.
        /// </summary>
        private void btnOK_Click(System.Object sender, System.EventArgs e)
        {
            //値をチェック
            SRInfo.m = (cmbM.SelectedIndex == 0 ? true : false);
            SRInfo.x = (cmbX.SelectedIndex == 0 ? true : false);
            // Index 0 maps to 2 and any other index, including -1 for no selection, maps to 3.
            SRInfo.calltype = (cmbCallType.SelectedIndex == 0 ? 2 : 3);

            //input check
            if (txtBank.Text.Trim() != string.Empty)
            {
                try
                {
                    int buf = UtilClass.ParseHex(txtBank.Text.Trim());
                    // The entered bank is compared as buf << 16 against the routine's own bank; a
                    // bank equal to the current one is stored as -1 (no bank). Example: text
                    // 0x12 gives 0x120000.
                    if ((buf << 16) != SFCDisasm.GetCurrentBank(td.StartAddr))
                    {
                        SRInfo.bank = buf;
                    }
                    else
                    {
                        SRInfo.bank = -1;
                    }
                }
                catch
                {
                    // Any parse failure keeps the dialog open; the m, x and call type values
                    // above have already been written to SRInfo by this point.
                    return;
                }
            }
            // Reached only when the bank text is blank or parsed. A blank box leaves SRInfo.bank
            // as it was.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtBank = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbM = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbX = new System.Windows.Forms.ComboBox();
            this.cmbCallType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(131, 89);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 89);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "バンク";
            // 
            // txtBank
            // 
            this.txtBank.Location = new System.Drawing.Point(55, 53);
            this.txtBank.Name = "txtBank";
            this.txtBank.Size = new System.Drawing.Size(80, 19);
            this.txtBank.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(145, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "Returnタイプ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "mフラグ";
            // 
            // cmbM
            // 
            this.cmbM.FormattingEnabled = true;
            this.cmbM.Items.AddRange(new object[] {
            "ON",
            "OFF"});
            this.cmbM.Location = new System.Drawing.Point(55, 19);
            this.cmbM.Name = "cmbM";
            this.cmbM.Size = new System.Drawing.Size(90, 20);
            this.cmbM.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(157, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(36, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "xフラグ";
            // 
            // cmbX
            // 
            this.cmbX.FormattingEnabled = true;
            this.cmbX.Items.AddRange(new object[] {
            "ON",
            "OFF"});
            this.cmbX.Location = new System.Drawing.Point(200, 19);
            this.cmbX.Name = "cmbX";
            this.cmbX.Size = new System.Drawing.Size(90, 20);
            this.cmbX.TabIndex = 1;
            // 
            // cmbCallType
            // 
            this.cmbCallType.FormattingEnabled = true;
            this.cmbCallType.Items.AddRange(new object[] {
            "60",
            "6B"});
            this.cmbCallType.Location = new System.Drawing.Point(213, 52);
            this.cmbCallType.Name = "cmbCallType";
            this.cmbCallType.Size = new System.Drawing.Size(96, 20);
            this.cmbCallType.TabIndex = 3;
            // 
            // SRAddressDefinitionForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(325, 122);
            this.Controls.Add(this.cmbCallType);
            this.Controls.Add(this.cmbX);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbM);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtBank);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SRAddressDefinitionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SRアドレス詳細設定";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    /// <summary>
    /// 登録済みのROM情報量を定義
    /// </summary>
    public class DefinedTypeDictionary : Dictionary<int, ROMIndexType>
    {
        /// <summary>
        /// Type IDs for ROM index types. The dictionary is keyed by each type object's own TypeID,
        /// not by these fields.
        /// </summary>
        public static readonly int Empty = 0;
        public static readonly int FLenData = 1;
        public static readonly int AddressList = 2;
        public static readonly int VLenData = 3;
        public static readonly int DataInPart = 4;
        public static readonly int ConstInSR = 6;
        public static readonly int SR = 100;
        public static readonly int Undefined = 1000;

        /// <summary>
        /// Registers one instance of each index type under its TypeID. Two types reporting the same
        /// TypeID would make Dictionary.Add throw ArgumentException here.
        /// </summary>
        public DefinedTypeDictionary()
        {
            ROMIndexType_Empty objEmpty = new ROMIndexType_Empty();
            ROMIndexType_Undefined objUndefined = new ROMIndexType_Undefined();
            ROMIndexType_FLenData objFLenData = new ROMIndexType_FLenData();
            ROMIndexType_AddrList objTable = new ROMIndexType_AddrList();
            ROMIndexType_DataInPart objDataInPart = new ROMIndexType_DataInPart();
            ROMIndexType_VLenData objVLenData = new ROMIndexType_VLenData();
            ROMIndexType_SR objSR = new ROMIndexType_SR();
            ROMIndexType_ConstInSR objConstInSR = new ROMIndexType_ConstInSR();

            Add(objEmpty.TypeID, objEmpty);
            Add(objUndefined.TypeID, objUndefined);
            Add(objFLenData.TypeID, objFLenData);
            Add(objTable.TypeID, objTable);
            Add(objDataInPart.TypeID, objDataInPart);
            Add(objVLenData.TypeID, objVLenData);
            Add(objSR.TypeID, objSR);
            Add(objConstInSR.TypeID, objConstInSR);
        }


        /// <summary>
        /// Linear scan that upper-cases each registered TypeName but not the argument. A match
        /// happens only when the caller passes the name in upper case; otherwise the result is
        /// null. Example: TypeName "Sr" matches "SR" but not "Sr".
        /// </summary>
        public ROMIndexType GetTypeByName(string str)
        {
            foreach (KeyValuePair<int, ROMIndexType> pair in this)
            {
                if (pair.Value.TypeName.ToUpper() == str)
                {
                    return pair.Value;
                }
            }
            return null;
        }

    }


    /// <summary>
    /// 登録済みのフィールドタイプ量を定義
    /// </summary>
    public class DefinedFieldTypeDictionary : Dictionary<int, ROMFieldType>
    {
        public static readonly int Counter = 0;
        public static readonly int Vstr = 1;
        public static readonly int Uint = 2;
        public static readonly int Sint = 3;
        public static readonly int Bool = 4;
        public static readonly int Sa2 = 5;
        public static readonly int Sa3 = 6;
        public static readonly int Cuint = 7;
        public static readonly int Csint = 8;


        /// <summary>
        /// Unlike the index-type registry, entries here are keyed directly by the constants above.
        /// CombinedValue relies on the Uint key being present.
        /// </summary>
        public DefinedFieldTypeDictionary()
        {
            ROMFieldType_Counter objCounter = new ROMFieldType_Counter();
            ROMFieldType_Vstr objVstr = new ROMFieldType_Vstr();
            ROMFieldType_Uint objUint = new ROMFieldType_Uint();
            ROMFieldType_Sint objSint = new ROMFieldType_Sint();
            ROMFieldType_Bool objBool = new ROMFieldType_Bool();
            ROMFieldType_SA2 objSA2 = new ROMFieldType_SA2();
            ROMFieldType_SA3 objSA3 = new ROMFieldType_SA3();
            ROMFieldType_Cuint objCuint = new ROMFieldType_Cuint();
            ROMFieldType_Csint objCsint = new ROMFieldType_Csint();


            Add(Counter, objCounter);
            Add(Vstr, objVstr);
            Add(Uint, objUint);
            Add(Sint, objSint);
            Add(Bool, objBool);
            Add(Sa2, objSA2);
            Add(Sa3, objSA3);
            Add(Cuint, objCuint);
            Add(Csint, objCsint);
        }
    }

    public class TableDefinitionDictionary : Dictionary<string, TableDefinition>
    {
        /// <summary>
        /// Returns null rather than throwing KeyNotFoundException when the name is absent.
        /// </summary>
        public TableDefinition GetTable(string TableName)
        {
            if (this.ContainsKey(TableName))
            {
                return this[TableName];
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Ordered field list of one table. StartAddr is read by SRAddrInfo.IsDifferentBank and by the
    /// SR dialog to tell which bank the table lives in.
    /// </summary>
    public class TableDefinition : List<FieldDefinition>
    {
        public int StartAddr;
        public string TableName = string.Empty;

        /// <summary>
        /// Case-sensitive search on Scm.name that returns the first match in list order, or null.
        /// </summary>
        public FieldDefinition GetFieldByName(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Scm.name == name)
                {
                    return this[i];
                }
            }
            return null;
        }

    }


    public class FieldDefinition
    {
        public ScmElem Scm = new ScmElem();
        public ViewElem View = new ViewElem();

    }

    /// <summary>
    /// Field layout: the value starts bytepos bytes after the record start, at bit bitpos, and
    /// spans bitsize bits. CombinedValue reads the same triple for each part.
    /// </summary>
    public class ScmElem
    {
        public string name = string.Empty;
        public ROMFieldType type;
        public int bytepos;
        public int bitpos;
        public int bitsize;
        public AdditionalFieldInfo addinfo;
    }

    public class ViewElem
    {
        public int width;
        public DataGridViewContentAlignment al;
        public string fmt = string.Empty;
        public bool vi = true;
        public bool frz;
        public string rel = string.Empty;
        public string elem = string.Empty;
        public bool ro;
        public string disp = string.Empty;
        public bool dft = true;

    }
    

    /// <summary>
    /// Base for the extra info attached to a field. The default read and write do nothing, so
    /// fields without extra info round-trip as bare attributes.
    /// </summary>
    public abstract class AdditionalFieldInfo
    {
        public ROMDataSet ds;
        public TableDefinition td;
        public virtual void ReadAdditionalInfoFromXML(System.Xml.XmlReader xr, Dictionary<string, string> list)
        {
        }
        public virtual void WriteAdditionalInfoToXML(System.Xml.XmlWriter xw)
        {
        }
    }


    public class VstrRefInfo : AdditionalFieldInfo
    {
        public static readonly string SRC = "src";
        public static readonly string RELATION = "relation";
        public static readonly string ELEM = "elem";
        public static readonly string AD = "ad";

        public string src = string.Empty;
        public string rel = string.Empty;
        public string elem = string.Empty;
        public bool ad;

        /// <summary>
        /// Each attribute missing from the list keeps its current value. bool.Parse throws
        /// FormatException unless the text is True or False, ignoring case and surrounding white
        /// space.
        /// </summary>
        public override void ReadAdditionalInfoFromXML(System.Xml.XmlReader xr, Dictionary<string, string> list)
        {
            if (list.ContainsKey(VstrRefInfo.SRC))
            {
                this.src = list[VstrRefInfo.SRC];
            }
            if (list.ContainsKey(VstrRefInfo.RELATION))
            {
                this.rel = list[VstrRefInfo.RELATION];
            }

            if (list.ContainsKey(VstrRefInfo.ELEM))
            {
                this.elem = list[VstrRefInfo.ELEM];
            }
            if (list.ContainsKey(VstrRefInfo.AD))
            {
                this.ad = bool.Parse(list[VstrRefInfo.AD]);
            }

        }

        /// <summary>
        /// src, relation and elem are always written, even when empty.
        /// </summary>
        public override void WriteAdditionalInfoToXML(System.Xml.XmlWriter xw)
        {
            xw.WriteAttributeString(
                RomMapXmlTag.SRC,
                string.Empty,
                src);
            xw.WriteAttributeString(
                RomMapXmlTag.RELATION,
                string.Empty,
                rel);
            xw.WriteAttributeString(
                RomMapXmlTag.attELEM,
                string.Empty,
                elem);
            // ad is written only when true; on reading, its absence keeps the default false.
            if (ad)
            {
                xw.WriteAttributeString(
                    RomMapXmlTag.AD,
                    string.Empty,
                    this.ad.ToString());
            }


        }
    }

    /// <summary>
    /// Call info for a subroutine: m and x flags, a call type where 2 stands for 60 and 3 for 6B,
    /// and a bank where -1 means none is set.
    /// </summary>
    public abstract class SRAddrInfo : AdditionalFieldInfo
    {
        public static readonly string CALLTYPE = "ct";
        public static readonly string BANK = "bank";
        public static readonly string M = "m";
        public static readonly string X = "x";

        /// <summary>m flag</summary>
        public bool m;
        /// <summary>x flag</summary>
        public bool x;
        /// <summary>CallType. default is 60. 2 is 60, 3 is 6B</summary>
        public int calltype = 2;
        /// <summary>the bank used to call the SR.</summary>
        public int bank = -1;

        /// <summary>
        /// 2Byte型の場合のメソッド
        /// </summary>
        /// <returns></returns>
        public virtual bool IsMatchedCallType()
        {
            return true;
        }

        /// <summary>
        /// 2Byte型の場合のメソッド
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDifferentBank()
        {
            // A bank of -1 never counts as different. Otherwise the bank is shifted into bits 16
            // to 23 and compared with the bank byte of td.StartAddr, so td must be set.
            if (this.bank == -1)
            {
                return false;
            }
            else
            {
                // Example: bank 0x12 with StartAddr 0x128000 gives 0x120000 on both sides and
                // returns false. With StartAddr 0x138000 the sides differ and it returns true.
                if ((this.bank << 16) == (this.td.StartAddr & 0xFF0000))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }

    /// <summary>SRの情報</summary>
    public class SRAddrInfo2B : SRAddrInfo
    {
        public SRAddrInfo2B()
        {
            this.calltype = 2;
        }
        /// <summary>
        /// Converting from the 3-byte form keeps the flags and bank but forces calltype back to 2.
        /// </summary>
        public SRAddrInfo2B(SRAddrInfo3B obj)
        {
            this.m = obj.m;
            this.x = obj.x;
            this.bank = obj.bank;
            this.calltype = 2;
        }

        public override bool IsMatchedCallType()
        {
            if (this.calltype == 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Missing keys keep their defaults, so bank stays -1 and calltype stays 2. bank and ct go
        /// through UtilClass.ParseInt, and m and x go through bool.Parse.
        /// </summary>
        public override void ReadAdditionalInfoFromXML(System.Xml.XmlReader xr, Dictionary<string, string> list)
        {
            if (list.ContainsKey(SRAddrInfo.M))
            {
                this.m = bool.Parse(list[SRAddrInfo.M]);
            }
            if (list.ContainsKey(SRAddrInfo.X))
            {
                this.x = bool.Parse(list[SRAddrInfo.X]);
            }
            if (list.ContainsKey(SRAddrInfo.BANK))
            {
                this.bank = UtilClass.ParseInt(list[SRAddrInfo.BANK]);
            }
            if (list.ContainsKey(SRAddrInfo.CALLTYPE))
            {
                this.calltype = UtilClass.ParseInt(list[SRAddrInfo.CALLTYPE]);
            }
            // The table's START attribute is also applied here, so td must be non-null whenever
            // that key is present.
            if (list.ContainsKey(RomMapXmlTag.START))
            {
                this.td.StartAddr = UtilClass.ParseInt(list[RomMapXmlTag.START]);
            }
        }

        /// <summary>
        /// Writes only the values that differ from the defaults, so reading the output back
        /// restores the same state. False flags are omitted and read back as false.
        /// </summary>
        public override void WriteAdditionalInfoToXML(System.Xml.XmlWriter xw)
        {
            if (this.m)
            {
                xw.WriteAttributeString(
                    SRAddrInfo.M,
                    string.Empty,
                    bool.TrueString);
            }
            if (this.x)
            {
                xw.WriteAttributeString(
                    SRAddrInfo.X,
                    string.Empty,
                    bool.TrueString);
            }

            // A bank in the table's own bank is left out; reading it back then yields -1, which
            // IsDifferentBank also treats as not different.
            if (this.bank != -1)
            {
                if (this.IsDifferentBank())
                {
                    xw.WriteAttributeString(
                        SRAddrInfo.BANK,
                        string.Empty,
                        UtilClass.HexPrefix + this.bank.ToString("X2"));
                }
            }
            // ct is written only when it differs from 2, the value a missing ct reads back as.
            if (!this.IsMatchedCallType())
            {
                xw.WriteAttributeString(
                    SRAddrInfo.CALLTYPE,
                    string.Empty,
                    this.calltype.ToString());
            }
        }
    }

    /// <summary>SRの情報</summary>
    public class SRAddrInfo3B : SRAddrInfo
    {
        public SRAddrInfo3B()
        {
            this.calltype = 3;
        }
        /// <summary>
        /// Converting from the 2-byte form keeps the flags and bank but forces calltype to 3.
        /// </summary>
        public SRAddrInfo3B(SRAddrInfo2B obj)
        {
            this.m = obj.m;
            this.x = obj.x;
            this.bank = obj.bank;
            this.calltype = 3;
        }

        public override bool IsMatchedCallType()
        {
            if (this.calltype == 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads only m, x and ct. bank and START are not read here, so bank keeps the value the
        /// constructor set.
        /// </summary>
        public override void ReadAdditionalInfoFromXML(System.Xml.XmlReader xr, Dictionary<string, string> list)
        {
            if (list.ContainsKey(SRAddrInfo.M))
            {
                this.m = bool.Parse(list[SRAddrInfo.M]);
            }
            if (list.ContainsKey(SRAddrInfo.X))
            {
                this.x = bool.Parse(list[SRAddrInfo.X]);
            }
            if (list.ContainsKey(SRAddrInfo.CALLTYPE))
            {
                this.calltype = UtilClass.ParseInt(list[SRAddrInfo.CALLTYPE]);
            }
        }

        /// <summary>
        /// Like the 2-byte writer but without a bank attribute. ct is omitted when it equals 3.
        /// </summary>
        public override void WriteAdditionalInfoToXML(System.Xml.XmlWriter xw)
        {
            if (this.m)
            {
                xw.WriteAttributeString(
                    SRAddrInfo.M,
                    string.Empty,
                    bool.TrueString);
            }
            if (this.x)
            {
                xw.WriteAttributeString(
                    SRAddrInfo.X,
                    string.Empty,
                    bool.TrueString);
            }

            if (!this.IsMatchedCallType())
            {
                xw.WriteAttributeString(
                    SRAddrInfo.CALLTYPE,
                    string.Empty,
                    this.calltype.ToString());
            }
        }
    }

    /// <summary>
    /// CombinedXYBit型の値
    /// </summary>
    public abstract class CombinedValue : AdditionalFieldInfo
    {
        public static readonly string BODY = "BODY";
        public static readonly string SUBELEM = "SUBELEM";
        public static readonly string INDEX = "id";
        public System.Collections.Generic.List<ScmElem> ScmList = new System.Collections.Generic.List<ScmElem>();

        /// <summary>
        /// Moves the reader forward node by node from its current position until it finds a BODY
        /// element, then reads that element's SUBELEM children. If the input ends first, it returns
        /// with ScmList unchanged.
        /// </summary>
        public override void ReadAdditionalInfoFromXML(System.Xml.XmlReader xr, Dictionary<string, string> list)
        {

            while (true)
            {
                if (xr.NodeType == System.Xml.XmlNodeType.Element || xr.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    if (xr.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        // ReadToDescendant positions the reader on the first SUBELEM inside BODY,
                        // and ReadSUBELEMXml then walks its siblings.
                        if (xr.Name == CombinedValue.BODY)
                        {
                            //body要素の子要素へ
                            xr.ReadToDescendant(CombinedValue.SUBELEM);
                            ReadSUBELEMXml(xr);
                            return;
                        }
                    }
                }

                // Advances past any non-BODY node. The loop ends when Read reports end of input.
                if (!xr.Read())
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Builds one ScmElem per SUBELEM from its attributes. Entries are collected by id in a
        /// sorted map, then appended to ScmList in ascending id order, whatever their order in the
        /// document.
        /// </summary>
        private void ReadSUBELEMXml(System.Xml.XmlReader xr)
        {
            SortedDictionary<int, ScmElem> scmlist = new SortedDictionary<int, ScmElem>();

            do
            {
                // A SUBELEM without an id attribute is filed under 0.
                int num = 0;
                ScmElem Scm = new ScmElem();

                //属性値のみ

                //全ての属性を読み込む
                while (xr.MoveToNextAttribute())
                {
                    if (xr.Name == CombinedValue.INDEX)
                    {
                        num = UtilClass.ParseInt(xr.Value.ToString());
                    }
                    if (xr.Name == RomMapXmlTag.BYTEPOS)
                    {
                        Scm.bytepos = UtilClass.ParseInt(xr.Value.ToString());
                    }
                    if (xr.Name == RomMapXmlTag.BITPOS)
                    {
                        Scm.bitpos = UtilClass.ParseInt(xr.Value.ToString());
                    }
                    if (xr.Name == RomMapXmlTag.BITSIZE)
                    {
                        Scm.bitsize = UtilClass.ParseInt(xr.Value.ToString());
                    }
                }

                // Every part is typed as an unsigned integer. A duplicate id makes
                // SortedDictionary.Add throw, and the empty catch drops that later part. A null ds
                // or a missing Uint entry also drops the part.
                try
                {
                    Scm.type = this.ds.FieldTypeTable[DefinedFieldTypeDictionary.Uint];
                    scmlist.Add(num, Scm);
                }
                catch 
                {
                }

            } while (xr.ReadToNextSibling(CombinedValue.SUBELEM));

            // Appends to the existing ScmList rather than replacing it, so reading twice into one
            // object doubles the parts.
            foreach (KeyValuePair<int, ScmElem> pair in scmlist)
            {
                ScmList.Add(pair.Value);
            }

        }

        /// <summary>
        /// Writes a BODY element holding one SUBELEM per part, with the id, bytepos, bitpos and
        /// bitsize attributes.
        /// </summary>
        public override void WriteAdditionalInfoToXML(System.Xml.XmlWriter xw)
        {

            xw.WriteStartElement(CombinedValue.BODY);

            for (int i = 0; i < ScmList.Count; i++)
            {
                xw.WriteStartElement(CombinedValue.SUBELEM);
                // ids are the list positions, so after a read, ids such as 2, 5, 9 come back out
                // as 0, 1, 2 in the same order.
                xw.WriteAttributeString(
                    CombinedValue.INDEX,
                    string.Empty,
                    i.ToString());
                xw.WriteAttributeString(
                    RomMapXmlTag.BYTEPOS,
                    string.Empty,
                    ScmList[i].bytepos.ToString());
                xw.WriteAttributeString(
                    RomMapXmlTag.BITPOS,
                    string.Empty,
                    ScmList[i].bitpos.ToString());
                xw.WriteAttributeString(
                    RomMapXmlTag.BITSIZE,
                    string.Empty,
                    ScmList[i].bitsize.ToString());
                xw.WriteEndElement();
            }
            xw.WriteEndElement();

        }

        /// <summary>
        /// The base class returns 0 and its SetValue writes nothing. CombinedSInt and CombinedUInt
        /// supply the real packing.
        /// </summary>
        public virtual int GetValue(ByteArrayList ar, int StartPos)
        {
            return 0;
        }

        public virtual void SetValue(ByteArrayList ar, int StartPos, object Value)
        {
        }

    }

    /// <summary>
    /// CombinedXYBit型Signed値の情報
    /// </summary>
    public class CombinedSInt : CombinedValue
    {
        /// <summary>
        /// ScmList[0] holds the lowest bits: each part's bits are shifted left by the total width
        /// of the parts before it and added in.
        /// </summary>
        public override int GetValue(ByteArrayList ar, int StartPos)
        {
            int Value = 0;
            int TotalBitPos = 0;

            // 符号なしと同じく下位の部分から連結し、最上位ビットを符号として拡張する
            for (int i = 0; i < ScmList.Count; i++)
            {
                Value = Value + (ar.GetValue(
                    StartPos + ScmList[i].bytepos,
                    ScmList[i].bitpos,
                    ScmList[i].bitsize) << TotalBitPos);

                TotalBitPos = TotalBitPos + ScmList[i].bitsize;
            }

            // Sign extension is applied only when the total width is between 1 and 31 bits.
            // Example: parts of 4 and 4 bits reading 0xA and 0xF give 0xFA with a width of 8.
            // (0xFA << 24) >> 24 is -6.
            if (TotalBitPos > 0 && TotalBitPos < 32)
            {
                Value = (Value << (32 - TotalBitPos)) >> (32 - TotalBitPos);
            }
            return Value;
        }

        /// <summary>
        /// Convert.ToInt32 accepts any convertible boxed number or numeric string, and throws if
        /// the value does not fit in an int.
        /// </summary>
        public override void SetValue(ByteArrayList ar, int StartPos, object Value)
        {
            // 負の値は2の補数のまま各部分に切り出す (算術シフトで上位は捨てられる)
            int buf_value = System.Convert.ToInt32(Value);

            for (int i = 0; i < ScmList.Count; i++)
            {
                // Masks the low bitsize bits. Example: -6 is 0xFFFFFFFA, so a 4-bit first part
                // gets 0xA. After >> 4 the value is 0xFFFFFFFF, so a second 4-bit part gets 0xF.
                int shifter = buf_value & (int)(System.Math.Pow(2, ScmList[i].bitsize) - 1);

                ar.SetValue(
                    ScmList[i].bytepos + StartPos,
                    ScmList[i].bitpos,
                    ScmList[i].bitsize,
                    (uint)shifter);

                buf_value = buf_value >> ScmList[i].bitsize;
            }
        }

    }

    /// <summary>
    /// CombinedXYBit型Unsigned値の情報
    /// </summary>
    public class CombinedUInt : CombinedValue
    {
        /// <summary>
        /// Same concatenation as the signed form, but with no sign extension: parts 0xA and 0xF
        /// give 0xFA, which is 250.
        /// </summary>
        public override int GetValue(ByteArrayList ar, int StartPos)
        {
            int Value = 0;
            int TotalBitPos = 0;

            for (int i = 0; i < ScmList.Count; i++)
            {

                Value = Value + (ar.GetValue(
                    StartPos + ScmList[i].bytepos,
                    ScmList[i].bitpos,
                    ScmList[i].bitsize) << TotalBitPos);

                TotalBitPos = TotalBitPos + ScmList[i].bitsize;
            }

            return Value;
        }

        /// <summary>
        /// Unboxing with (int) requires Value to be a boxed int exactly. A boxed long, uint or
        /// string throws InvalidCastException.
        /// </summary>
        public override void SetValue(ByteArrayList ar, int StartPos, object Value)
        {
            int buf_value = (int)Value;

            for (int i = 0; i < ScmList.Count; i++)
            {
                //シフトして、必要なビットのみ取り出すため

                int shifter = buf_value & (int)(System.Math.Pow(2, ScmList[i].bitsize) - 1);

                ar.SetValue(
                    ScmList[i].bytepos + StartPos,
                    ScmList[i].bitpos,
                    ScmList[i].bitsize,
                    (uint)shifter);

                buf_value = buf_value >> ScmList[i].bitsize;
            }
        }

    }


    /// <summary>
    /// Base for the type descriptors. The fields start at -1 and empty strings until a subclass
    /// assigns them, and the public properties are read-only.
    /// </summary>
    public abstract class ROMType
    {
        protected int _TypeID = -1;
        protected string _TypeDesc = string.Empty;
        protected string _TypeName = string.Empty;

        public int TypeID
        {
            get
            {
                return this._TypeID;
            }
        }
        public string TypeDesc
        {
            get { return this._TypeDesc; }
        }
        public string TypeName
        {
            get { return this._TypeName; }
        }
    }

    /// <summary>
    /// Index entries keyed by start address. Each key must equal its entry's startpos, which
    /// ChangeStartPos keeps true when an entry moves.
    /// </summary>
    public class ROMIndexDictionary : Dictionary<int, ROMIndexElem>
    {
        /// <summary>
        /// Total length of the empty entries. It is valid only after RecalcVacantAmount has run.
        /// </summary>
        public int VacantAmount;

        public static readonly string num = "Num";
        public static readonly string type = "Type";
        public static readonly string startpos = "StartPos";
        public static readonly string endpos = "EndPos";
        public static readonly string length = "Length";
        public static readonly string elemsize = "ElementSize";
        public static readonly string elemcount = "ElementCount";
        public static readonly string name = "Name";
        public static readonly string orderoftree = "orderoftree";

        public ROMIndexElem GetIndex(int address)
        {
            if (this.ContainsKey(address))
            {
                return this[address];
            }
            else
            {
                return null;
            }
        }

        /// <summary>名前からインデックスを取得する</summary>
        /// <remarks>見つからない場合は、Nothingを返す</remarks>
        public ROMIndexElem GetIndexByName(string name)
        {
            // Checks each top-level entry and then its direct SubItem list, one level deep only.
            // The first match in dictionary enumeration order wins.
            foreach (KeyValuePair<int, ROMIndexElem> pair in this)
            {
                if (pair.Value.name == name)
                {
                    return pair.Value;
                }
                if (!(pair.Value.SubItem == null))
                {
                    foreach (ROMIndexElem elem in pair.Value.SubItem)
                    {
                        if (elem.name == name)
                        {
                            return elem;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown address gives a null element, which the overload below ignores.
        /// </summary>
        public void ChangeStartPos(int addr, int newaddr)
        {
            ROMIndexElem elem = this.GetIndex(addr);
            this.ChangeStartPos(elem, newaddr);
        }

        /// <summary>
        /// The element must already be stored under its current startpos; otherwise nothing
        /// happens.
        /// </summary>
        public void ChangeStartPos(ROMIndexElem elem, int newaddr)
        {
            if (elem == null)
            {
                return;
            }
            if (!this.ContainsKey(elem.startpos))
            {
                //含まれないの場合は何もしない
                return;
            }

            // The old key is removed before the element moves. If another entry already starts at
            // newaddr, the Add below throws ArgumentException and the element stays out of the
            // dictionary.
            this.Remove(elem.startpos);
            elem.ChangeStartPos(newaddr);
            elem.UpdateLength();
            // An element whose new start lies past its end is not re-added. Example: start 0x8000
            // and end 0x80FF moved to 0x8100 gives length 0, so the element is dropped.
            if (elem.length > 0)
            {
                this.Add(elem.startpos, elem);
            }
        }

        /// <summary>
        /// フォームに表示するためのリストとして利用する
        /// </summary>
        /// <returns></returns>
        public IList GetList()
        {
            // Returns a new sortable list of the entries whose type has ShowInROMMAP set. Sorting
            // it reorders only the copy, not the dictionary.
            ROMIndexBindingList<ROMIndexElem> list = new ROMIndexBindingList<ROMIndexElem>();
            foreach (KeyValuePair<int, ROMIndexElem> pair in this)
            {
                if (pair.Value.type.ShowInROMMAP)
                {
                    list.Add(pair.Value);
                }
            }

            return list;
        }

        /// <summary>
        /// Sums length over the entries whose type counts as empty under IsEmpty. Each length comes
        /// from endpos and startpos at the time of the call.
        /// </summary>
        public void RecalcVacantAmount()
        {
            this.VacantAmount = 0;
            foreach (KeyValuePair<int, ROMIndexElem> pair in this)
            {
                if (pair.Value.IsEmpty())
                {
                    this.VacantAmount += pair.Value.length;
                }
            }
        }

    }

    /// <summary>
    /// BindingList that supports grid sorting by reordering its underlying List with
    /// ROMIndexElemComparer.
    /// </summary>
    public class ROMIndexBindingList<T> : BindingList<T>
    {

        private bool _isSorted;
        private PropertyDescriptor _prop;
        private ListSortDirection _direction;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        /// <summary>
        /// BindingList wraps a List&lt;T&gt; when created with the default constructor, so the cast
        /// normally succeeds. The chosen property and direction are kept either way.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            List<T> items = this.Items as List<T>;

            if (items != null)
            {
                ROMIndexElemComparer<T> pc = new ROMIndexElemComparer<T>(prop, direction);
                items.Sort(pc);
                _isSorted = true;
            }
            else
            {
                _isSorted = false;
            }

            _prop = prop;
            _direction = direction;

            // Raising ItemMoved tells bound controls to redraw the reordered rows.
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemMoved, prop));
        }

    }

    /// <summary>
    /// One address range in the ROM map. Setting endpos, length, elemsize or elemcount, or calling
    /// ChangeStartPos, pushes the same value to every SubItem, so child entries share their
    /// parent's range.
    /// </summary>
    public class ROMIndexElem : IComparable, IComparable<ROMIndexElem>
    {
        private int _num;
        private ROMIndexType _type;
        private int _startpos;
        private int _endpos;
        private int _length;
        private int _elemsize;
        private int _elemcount;
        private string _name = string.Empty;

        private int _orderoftree;

        private List<ROMIndexElem> _SubItem;

        public static readonly int typdesc_columnorder = 1;
        public static readonly int startpos_columnorder = 2;
        public static readonly int endpos_columnorder = 3;
        public static readonly int length_columnorder = 4;
        public static readonly int elemcount_columnorder = 5;
        public static readonly int name_columnorder = 6;

        public ROMIndexElem(int addr)
        {
            this._startpos = addr;
        }

        [Browsable(false)]
        public int num
        {
            get { return this._num; }
            set { this._num = value; }
        }
        public ROMIndexType type
        {
            get { return this._type; }
            set { this._type = value; }
        }
        public string typedesc
        {
            get { return this._type.TypeDesc; }
        }

        /// <summary>
        /// Read-only here. It changes through the constructor or ChangeStartPos, and the dictionary
        /// version of ChangeStartPos also rekeys the entry.
        /// </summary>
        public int startpos
        {
            get { return this._startpos; }
        }

        /// <summary>
        /// Moves this entry and all of its SubItem entries, recursively, to the same start address.
        /// </summary>
        public void ChangeStartPos(int addr)
        {
            this._startpos = addr;
            if (this.SubItem != null)
            {
                foreach (ROMIndexElem elem in SubItem)
                {
                    elem.ChangeStartPos(addr);
                }
            }
        }

        public int endpos
        {
            get { return _endpos; }
            // SubItem entries get the same end address, keeping them aligned with the parent
            // range.
            set
            {
                _endpos = value;
                if (this.SubItem != null)
                {
                    foreach (ROMIndexElem elem in SubItem)
                    {
                        elem.endpos = this._endpos;
                    }
                }
            }
        }

        public int length
        {
            // Derived from the range on each read, inclusive of both ends: start 0x8000 and end
            // 0x80FF give 0x100. The setter's stored value does not affect what the getter
            // returns.
            get { return this._endpos - this._startpos + 1; }
            set
            {
                this._length = value;
                if (this.SubItem != null)
                {
                    foreach (ROMIndexElem elem in SubItem)
                    {
                        elem.length = this._length;
                    }
                }
            }
        }

        /// <summary>
        /// Brings the stored length back in line with the current range after a move.
        /// </summary>
        public void UpdateLength()
        {
            this._length = this._endpos - this._startpos + 1;
        }

        [Browsable(false)]
        public int elemsize
        {
            get { return this._elemsize; }
            set
            {
                this._elemsize = value;
                if (this.SubItem != null)
                {
                    foreach (ROMIndexElem elem in SubItem)
                    {
                        elem.elemsize = this._elemsize;
                    }
                }
            }
        }

        public int elemcount
        {
            get { return this._elemcount; }
            set
            {
                _elemcount = value;
                if (this.SubItem != null)
                {
                    foreach (ROMIndexElem elem in SubItem)
                    {
                        elem.elemcount = this._elemcount;
                    }
                }
            }
        }

        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [Browsable(false)]
        public int orderoftree
        {
            get { return _orderoftree; }
            set { _orderoftree = value; }
        }

        [Browsable(false)]
        public List<ROMIndexElem> SubItem
        {
            get { return _SubItem; }
            set { _SubItem = value; }
        }

        /// <summary>
        /// The is test also accepts subclasses of ROMIndexType_Uncategorized. A null type returns
        /// false.
        /// </summary>
        public bool IsEmpty()
        {
            //just cheking
            if (this._type is ROMIndexType_Uncategorized)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool IsSR()
        {
            //just cheking

            if (this._type is ROMIndexType_SR)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public bool IsData()
        {
            //just cheking
            if (this._type is ROMIndexType_Data)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        #region "IComparable,IComparable<ROMIndexElem>"

        /// <summary>
        /// Orders entries by startpos only, so two entries at the same address compare equal.
        /// </summary>
        int IComparable<ROMIndexElem>.CompareTo(ROMIndexElem elem)
        {
            if (this.startpos < elem.startpos)
            {
                return -1;
            }
            else if (this.startpos == elem.startpos)
            {
                return 0;
            }
            else
            {
                return 1;
            }

        }

        /// <summary>
        /// A null argument or a non-ROMIndexElem object sorts before this entry: the method returns
        /// 1 for both.
        /// </summary>
        int IComparable.CompareTo(object x)
        {

            //nullは小さいと判定
            if (x == null)
            {
                return 1;
            }
            else if (!(x is ROMIndexElem))
            {
                return 1;
            }

            ROMIndexElem elem = x as ROMIndexElem;

            if (this.startpos < elem.startpos)
            {
                return -1;
            }
            else if (this.startpos == elem.startpos)
            {
                return 0;
            }
            return 1;

        }
        #endregion
    }

}
