// Stand-in for the .NET Native marshalling generator's (MCG) attributes and the IUnknown and
// IInspectable vtables that its toolchain fills in. Neither that toolchain nor Windows is here.
namespace System.Runtime.InteropServices
{
    using System;

    internal enum McgAccessorKind
    {
        PropertyGetter,
    }

    internal sealed class McgGeneratedMarshallingCodeAttribute : Attribute
    {
    }

    internal sealed class McgAccessorAttribute : Attribute
    {
        public McgAccessorAttribute(McgAccessorKind kind, string name)
        {
        }
    }

    internal sealed class McgRootsTypeAttribute : Attribute
    {
        public McgRootsTypeAttribute(Type type)
        {
        }
    }

    internal struct __vtable_IUnknown
    {
    }

    internal struct __vtable_IInspectable
    {
    }
}
