/*
 * Parameterless exception type; its constructor only calls the base Exception constructor.
 */
namespace PluginBase {
    using System;

    public class RamAreaException : Exception {
        public RamAreaException() : base()
        {
        }
    }
}	
