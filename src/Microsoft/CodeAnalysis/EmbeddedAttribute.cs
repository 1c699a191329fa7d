/*
 * Defines an empty internal attribute class that carries no data; only its presence on code
 * matters.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
