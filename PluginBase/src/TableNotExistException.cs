/*
 * Exception carrying a caller-given message; the static Prefix is not applied by the constructor.
 */
namespace PluginBase {
    using System;

    public class TableNotExistException : Exception {
        public static string Prefix = "データ定義: ";
        public TableNotExistException(string message) : base(message) {

        }
    }
}
