/*
 * Registers this plugin's two field types under IDs 20 and 21 so that field definitions can refer
 * to them: a virtual start-address type and a string type.
 */
using PluginBase;

namespace DQ5SFCPlugin
{
    public class DQ5DefinedFieldTypeDictionary : DefinedFieldTypeDictionary
    {
        public static readonly int Vaddr = 20;
        public static readonly int Str = 21;

        public DQ5DefinedFieldTypeDictionary()
        {
            ROMFieldType_DQ5VAddr dq5Vaddr = new ROMFieldType_DQ5VAddr();

            ROMFieldType_DQ5Str dq5Str = new ROMFieldType_DQ5Str();

            this.Add(DQ5DefinedFieldTypeDictionary.Vaddr, dq5Vaddr);
            this.Add(DQ5DefinedFieldTypeDictionary.Str, dq5Str);
        }        
    }
}
