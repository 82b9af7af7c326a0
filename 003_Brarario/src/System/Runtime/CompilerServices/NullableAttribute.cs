/*
 * Declares an internal nullable-annotation attribute that stores its flags in NullableFlags. The
 * single-byte constructor wraps its flag into a one-element array, and the array constructor
 * stores the given array directly.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event
        | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
        AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute {
        public NullableAttribute(byte flag) {
            NullableFlags = new[] { flag };
        }

        public NullableAttribute(byte[] flags) {
            NullableFlags = flags;
        }
    }
}
