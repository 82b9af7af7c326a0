/*
 * Declares an internal attribute allowed on classes, structs, delegates, methods and interfaces;
 * its constructor stores one byte flag in Flag.
 */
namespace System.Runtime.CompilerServices {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Delegate
        | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableContextAttribute : Attribute {
        public NullableContextAttribute(byte flag) {
            Flag = flag;
        }
    }
}
