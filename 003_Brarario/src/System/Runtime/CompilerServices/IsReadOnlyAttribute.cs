/*
 * Declares an empty internal sealed attribute that carries no data or behavior.
 */
#nullable enable

namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
