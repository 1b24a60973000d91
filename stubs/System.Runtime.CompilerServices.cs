// Stand-in for the .NET Native toolchain's compiler attributes, which it reads to keep types
// and to lay out and fix up the static vtables. Neither that toolchain nor Windows is here.
namespace System.Runtime.CompilerServices
{
    using System;

    internal sealed class DependencyReductionConditionallyDependentAttribute : Attribute
    {
        public DependencyReductionConditionallyDependentAttribute(Type type)
        {
        }
    }

    internal sealed class InitDataBlobAttribute : Attribute
    {
        public InitDataBlobAttribute(Type type, string fieldName)
        {
        }
    }

    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.All, AllowMultiple = true)]
    internal sealed class MethodAddrFixupAttribute : Attribute
    {
        public MethodAddrFixupAttribute(int offset, Type type, string methodName)
        {
        }
    }

    internal sealed class NonArrayAttribute : Attribute
    {
    }
}
