/*
 * Describes where one block of data sits in the ROM image: its start and end positions, the size
 * and count of its elements, an offset area, its ROMIndexType, the m and x flags, and extra string
 * arguments used when decoding. Clone copies the positions, type, flags and argument list into a
 * new instance. CreateBP builds an instance from a ROMIndexElem and an optional SRIndexElem.
 */
using System.Collections.Generic;

namespace PluginBase
{
    /// <summary>
    /// ROM中のデータの位置関係を表すクラス
    /// </summary>
    public class BinaryPosition
    {
        // データ開始位置
        public int StartPos = -1;
        // データ終了位置
        public int EndPos = -1;
        // 要素ごとのサイズ
        public int ElementSize;
        // 要素数
        public int ElementCount;
        // オフセットのデータ位置
        public int OffsetPos = -1;
        // オフセットのデータサイズ
        public int OffsetSize;
        // オフセットのデータ終了位置
        public int OffsetEndPos = -1;
        // 型
        public ROMIndexType Type;
        // MFlag
        public bool m = false;
        // XFlag
        public bool x = false;

        // Decode等の時に追加の引数を入れる配列
        public List<string> args = new List<string>();

        /// <summary>
        /// Filled by CreateBP from the SRIndexElem's AutoDis value.
        /// </summary>
        public bool autodisam;

        public BinaryPosition() {}

        /// <summary>
        /// コピーして新しいオブジェクトを作成する
        /// </summary>
        /// <returns>新しいコピーしたオブジェクト</returns>
        public BinaryPosition Clone()
        {
            BinaryPosition bp = new BinaryPosition();
            bp.StartPos = this.StartPos;
            bp.ElementSize = this.ElementSize;
            bp.ElementCount = this.ElementCount;
            bp.EndPos = this.EndPos;

            bp.OffsetPos = this.OffsetPos;
            bp.OffsetSize = this.OffsetSize;
            bp.OffsetEndPos = this.OffsetEndPos;
            bp.Type = this.Type;

            // GetRange returns a new list, and its items are appended to the clone's own list, so
            // adding or removing arguments on one object does not change the other.
            bp.args.AddRange(this.args.GetRange(0, this.args.Count));
            bp.m = this.m;
            bp.x = this.x;
            return bp;
        }

        /// <summary>
        /// 別のクラスからCreate
        /// </summary>
        /// <param name="obj">コピー元のROMIndexElemオブジェクト</param>
        /// <returns>新しいコピーしたオブジェクト</returns>
        public static BinaryPosition CreateBP(ROMIndexElem obj, SRIndexElem obj2)
        {
            BinaryPosition bp = new BinaryPosition();
            // The offset fields are not taken from the ROMIndexElem and keep their defaults of -1
            // and 0.
            bp.StartPos = obj.startpos;
            bp.ElementSize = obj.elemsize;
            bp.ElementCount = obj.elemcount;
            bp.EndPos = obj.endpos;
            bp.Type = obj.type;
            // With no SRIndexElem, m, x and autodisam stay false and args stays empty.
            if (obj2 != null)
            {
                bp.m = obj2.m;
                bp.x = obj2.x;
                bp.autodisam = obj2.AutoDis;
                if (obj2.ArgList != null)
                {
                    for (int n = 0; n < obj2.ArgList.Count; n++)
                    {
                        // Arguments are trimmed and taken in order up to the first blank one; for
                        // a list of "A", " " and "B" only "A" is kept.
                        if (obj2.ArgList[n].ToString().Trim().Length == 0) break;
                        bp.args.Add(obj2.ArgList[n].ToString().Trim());
                    }
                }
            }
            return bp;
        }
    }
}
