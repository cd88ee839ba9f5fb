/*
 * Builds a patch image in memory and saves it to disk. WriteIPSFile places the records supplied by
 * the overridable AddBody between a fixed five-byte header and a three-byte trailer, and each
 * record is added with AddPosSizeBody.
 */
using System.IO;
using System;
using System.Windows.Forms;

namespace PluginBase
{
    public abstract class IPSMaker
    {
        /// <summary>
        /// 変更データの書き込み
        /// </summary>
        /// <param name="pos">変更位置</param>
        /// <param name="org">変更データ</param>
        protected void AddPosSizeBody(int pos, ref ByteArrayList dst, ByteArrayList org)
        {
            // Appends one record: a three-byte big-endian offset, a two-byte big-endian length and
            // the data. Pos 0x012345 with four bytes gives 0x01 0x23 0x45 0x00 0x04 followed by
            // the data. Zeros are appended first because the setters only overwrite.
            int currentpos = dst.Count;
            dst.AddRange(new byte[3]);
            dst.Set3ByteAsBigEndian(currentpos, pos);
            currentpos += 3;

            dst.AddRange(new byte[2]);
            dst.Set2ByteAsBigEndian(currentpos, org.Count);

            dst.AddRange(org);
        }

        /// <summary>
        /// The default adds no records; subclasses append theirs here.
        /// </summary>
        protected virtual void AddBody(ref ByteArrayList array)
        {
        }

        public void WriteIPSFile(string filename)
        {
            ByteArrayList body = new ByteArrayList();
            body.Add(0x50);
            body.Add(0x41);
            body.Add(0x54);
            body.Add(0x43);
            body.Add(0x48);

            AddBody(ref body);

            body.Add(0x45);
            body.Add(0x4F);
            body.Add(0x46);

            BinaryWriter sw = null;
            // i counts the bytes written, so the message shown on failure tells where writing
            // stopped.
            int i = 0;
            try
            {
                //! File.Create()はファイル削除不可だとおかしくなるので使わない。
                sw = new BinaryWriter(File.Open(filename, FileMode.Create, FileAccess.Write));
                for (i = 0; i < body.Count; i++)
                {
                    sw.Write(body[i]);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(i.ToString() + "\r\n" + e.StackTrace);
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }
    }
}
