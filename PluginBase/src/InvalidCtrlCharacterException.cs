/*
 * Parameterless exception type with no message or data of its own.
 */
namespace PluginBase {
    using System;

    public class InvalidCtrlCharacterException : Exception {
        public InvalidCtrlCharacterException()
        {
        }
    }
}
