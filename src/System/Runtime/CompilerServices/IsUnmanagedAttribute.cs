/*
 * Defines an empty internal attribute class with no members or stored data, usable only as a
 * marker.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsUnmanagedAttribute : System.Attribute
    {
    }
}
