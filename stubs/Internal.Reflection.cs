// Stand-in for the .NET Native toolchain's Internal.Reflection attributes, which that toolchain
// reads when it compiles the projected Windows Runtime types. Neither it nor Windows is here.
namespace Internal.Reflection
{
    using System;

    internal enum MetadataTransformation
    {
    }

    internal sealed class MetadataTransformedAttribute : Attribute
    {
        public MetadataTransformedAttribute(MetadataTransformation transformation)
        {
        }
    }

    internal sealed class ExplicitScopeAttribute : Attribute
    {
        public ExplicitScopeAttribute(string scope)
        {
        }
    }
}
