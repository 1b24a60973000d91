/*
 * Tests, by reflection over the library assembly, the metadata that the projected Windows Runtime
 * interfaces carry. Attributes are found by their simple type name through
 * GetCustomAttributesData, so the tests read them without binding to the attribute classes. The
 * theories take their types from Interfaces and Vtables and check scope and transformation
 * attributes, per-method marshalling and accessor attributes, and that vtable address fixups line
 * up with slot fields.
 */
namespace Program.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Windows.Foundation;
    using Windows.Foundation.Collections;
    using Windows.UI.Xaml.Data;
    using Xunit;

    public class ProjectionTests
    {
        /// <summary>
        /// The assembly that defines IPropertyValue. IStorageItem is loaded from it by name, and
        /// passing true makes a missing type throw.
        /// </summary>
        private static readonly Assembly Library = typeof(IPropertyValue).Assembly;

        public static IEnumerable<object[]> Interfaces()
        {
            yield return new object[] { typeof(IIterator<>) };
            yield return new object[] { typeof(IKeyValuePair<,>) };
            yield return new object[] { typeof(IReference<>) };
            yield return new object[] { typeof(IReferenceArray<>) };
            yield return new object[] { typeof(ICustomProperty) };
            yield return new object[] { typeof(IPropertyValue) };
            yield return new object[] { Library.GetType("Windows.Storage.IStorageItem", true) };
        }

        public static IEnumerable<object[]> Vtables()
        {
            yield return new object[] { typeof(IIterator_A__s_Exception_V___Impl), typeof(IIterator<Exception>) };
            yield return new object[] { typeof(IIterator_A__s_Type_V___Impl), typeof(IIterator<Type>) };
            yield return new object[] { typeof(IPropertyValue__Impl), typeof(IPropertyValue) };
            yield return new object[] { typeof(IReferenceArray_A__o__V___Impl), typeof(IReferenceArray<object>) };
        }

        /// <summary>
        /// Returns the constructor arguments of each attribute on member whose type's simple name
        /// equals attribute. There is one list per attribute instance, so a repeated attribute
        /// gives several lists.
        /// </summary>
        private static IList<CustomAttributeTypedArgument>[] Arguments(MemberInfo member, string attribute)
        {
            return member.GetCustomAttributesData()
                .Where(data => data.AttributeType.Name == attribute)
                .Select(data => data.ConstructorArguments)
                .ToArray();
        }

        /// <summary>
        /// Asserts exactly one such attribute with exactly one constructor argument, and returns
        /// that argument's value.
        /// </summary>
        private static object Single(MemberInfo member, string attribute)
        {
            return Assert.Single(Assert.Single(Arguments(member, attribute))).Value;
        }

        [Theory]
        [MemberData(nameof(Interfaces))]
        [InlineData(typeof(TypedEventHandler<,>))]
        public void ProjectedTypesAreScopedToTheWindowsRuntime(Type type)
        {
            Assert.EndsWith(", ContentType=WindowsRuntime", (string)Single(type, "ExplicitScopeAttribute"));
            // An enum argument comes back as its underlying integer, so it is compared with a
            // plain number.
            Assert.Equal(32, Single(type, "MetadataTransformedAttribute"));
        }

        [Theory]
        [MemberData(nameof(Interfaces))]
        public void MethodsAreMarshalledAndGettersNameTheirProperty(Type type)
        {
            foreach (MethodInfo method in type.GetMethods())
            {
                Assert.Single(Arguments(method, "McgGeneratedMarshallingCodeAttribute"));
                IList<CustomAttributeTypedArgument>[] accessors = Arguments(method, "McgAccessorAttribute");
                if (!method.Name.StartsWith("get_"))
                {
                    Assert.Empty(accessors);
                    continue;
                }
                IList<CustomAttributeTypedArgument> accessor = Assert.Single(accessors);
                // The kind argument arrives as an integer. Enum.GetName with its argument type
                // turns it back into the member name.
                Assert.Equal("PropertyGetter", Enum.GetName(accessor[0].ArgumentType, accessor[0].Value));
                // For example, get_HasCurrent must carry the name HasCurrent.
                Assert.Equal(method.Name.Substring("get_".Length), accessor[1].Value);
            }
        }

        [Theory]
        [MemberData(nameof(Vtables))]
        public void VtableFixupsFollowTheSlots(Type impl, Type rooted)
        {
            Type vtbl = impl.GetNestedType("Vtbl", BindingFlags.NonPublic);
            Assert.Equal(rooted, Single(vtbl, "McgRootsTypeAttribute"));
            Assert.Equal(rooted, Single(vtbl, "DependencyReductionConditionallyDependentAttribute"));

            // These are the slot fields in metadata token order. The loop pairs the i-th slot with
            // the i-th fixup, so both must keep the same order.
            FieldInfo[] slots = vtbl.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).OrderBy(field => field.MetadataToken).ToArray();
            IList<CustomAttributeTypedArgument> blob = Assert.Single(Arguments(vtbl.GetField("s_staticVtable", BindingFlags.Static | BindingFlags.NonPublic), "InitDataBlobAttribute"));
            // InitDataBlobAttribute on s_staticVtable names a type and a field in it; that field
            // carries the fixups.
            FieldInfo data = ((Type)blob[0].Value).GetField((string)blob[1].Value, BindingFlags.Static | BindingFlags.NonPublic);
            Assert.NotNull(data);

            IList<CustomAttributeTypedArgument>[] fixups = Arguments(data, "MethodAddrFixupAttribute");
            Assert.Equal(slots.Length, fixups.Length);
            for (int i = 0; i < slots.Length; i++)
            {
                Assert.Equal(typeof(IntPtr), slots[i].FieldType);
                // Each fixup's offset must equal its slot's offset in Vtbl's layout.
                Assert.Equal((int)Marshal.OffsetOf(vtbl, slots[i].Name), fixups[i][0].Value);
                Type owner = (Type)fixups[i][1].Value;
                // The first six slots belong to the base COM interfaces: IUnknown's three methods,
                // then the three that IInspectable adds.
                if (i < 6)
                {
                    Assert.Equal(i < 3 ? "__vtable_IUnknown" : "__vtable_IInspectable", owner.Name);
                    continue;
                }
                // Later slots point at methods on Vtbl itself; a slot named pfnMoveNext must name
                // MoveNext_n.
                Assert.Equal(vtbl, owner);
                Assert.Equal(slots[i].Name.Substring("pfn".Length) + "_n", fixups[i][2].Value);
            }
        }

        [Fact]
        public void TypedEventHandlerHandsOnSenderAndArgs()
        {
            object seen = null;
            TypedEventHandler<string, int> handler = (sender, args) => seen = sender + args;
            handler("sender", 7);
            // String concatenation turns sender and 7 into sender7.
            Assert.Equal("sender7", seen);
        }
    }
}
