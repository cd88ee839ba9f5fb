/*
 * Field type for variable-length string fields, registered under ID Str with type name string and
 * holding .NET string values.
 */
using System;

using PluginBase;

namespace DQ5SFCPlugin
{
    public class ROMFieldType_DQ5Str : ROMFieldType_VLen
    {
        public ROMFieldType_DQ5Str()
        {
            _TypeID = DQ5DefinedFieldTypeDictionary.Str;
            _TypeDesc = "文字列";
            _TypeName = "string";
        }

        public override Type GetFieldType()
        {
            return typeof(string);
        }
    }
}
