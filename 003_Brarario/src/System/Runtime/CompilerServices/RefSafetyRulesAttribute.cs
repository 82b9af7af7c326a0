#nullable enable
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// This attribute is used by the compiler to understand <see langword="ref"/> struct rules and how to compatibly read binaries that
    /// don't fully implement byref safety rules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Ref safety rules version the module follows. It is set only in the constructor.
        /// </summary>
        public readonly int Version;
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
