/*
 * Virtual field type registered under ID Vaddr with type name vsaddr; HasBytePosInfo reports that
 * it carries byte-position information.
 */
using PluginBase;

namespace DQ5SFCPlugin
{
    public class ROMFieldType_DQ5VAddr : VirtualFieldType
    {
        public ROMFieldType_DQ5VAddr()
        {
            _TypeID = DQ5DefinedFieldTypeDictionary.Vaddr;
            _TypeDesc = "開始アドレス";
            _TypeName = "vsaddr";
        }

        public override bool HasBytePosInfo()
        {
            return true;
        }
    }
}
