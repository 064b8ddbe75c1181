/*
 * Exercises ReflectHelper, TypeHelper and ResourceHelper against small nested types, each built to
 * hit one rule. Part mixes ordinary, unbrowsable and static properties. TwoCodes has two
 * properties that differ only in case, and NotSerializable lacks the Serializable attribute.
 * Resources are looked up in the CommonResources assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using ValviVik.CribMaster.Util;
using Xunit;

namespace ValviVik.Tests.Util
{
    public class ReflectionTests
    {
        public class Part
        {
            public string Name { get; set; }
            /// <summary>
            /// Browsable(false) keeps Hidden out of the upper-case table, and the static Count is
            /// left out too, so only Name remains.
            /// </summary>
            [Browsable(false)]
            public int Hidden { get; set; }
            public static int Count { get; set; }
            public int GetPrimaryKeyValue() { return 42; }
        }

        public class TwoCodes
        {
            public string Code { get; set; }
            /// <summary>
            /// Code and CODE collide once they are upper-cased, so the property table rejects this
            /// type.
            /// </summary>
            public string CODE { get; set; }
        }

        class IntList : List<int> { }

        class NotSerializable { }

        [Fact]
        public void PropertiesAreReadAndWrittenByNameIgnoringCase()
        {
            var p = new Part();
            ReflectHelper.SetPropertyValue(p, "NAME", "Drill");
            Assert.Equal("Drill", ReflectHelper.GetPropertyValue(p, "name"));
            Part.Count = 3;
            // Passing a Type reads a static property, while an instance property such as Name then
            // throws ArgumentException.
            Assert.Equal(3, ReflectHelper.GetPropertyValue(typeof(Part), "count"));
            Assert.Equal(42, ReflectHelper.GetPrimaryKeyValue(p));
        }

        [Fact]
        public void ExactCaseWinsAndUnknownNamesThrow()
        {
            var t = new TwoCodes();
            // The exact-case match wins over the case-insensitive one, so CODE is set and Code
            // stays null.
            ReflectHelper.SetPropertyValue(t, "CODE", "upper");
            Assert.Null(t.Code);
            Assert.Equal("upper", t.CODE);
            Assert.Equal("CODE", TypeHelper.GetCaseInsensitivePropertyName(typeof(TwoCodes), "CODE"));
            Assert.Throws<ArgumentException>(() => ReflectHelper.GetPropertyValue(new Part(), "Nope"));
            Assert.Throws<ArgumentException>(() => ReflectHelper.SetPropertyValue(new Part(), "Nope", 1));
            Assert.Throws<ArgumentException>(() => ReflectHelper.GetPropertyValue(typeof(Part), "Name"));
            Assert.Throws<MissingMethodException>(() => ReflectHelper.GetPrimaryKeyValue(new TwoCodes()));
        }

        [Fact]
        public void UpperCasePropertyTableSkipsUnbrowsableAndRejectsCaseTwins()
        {
            Hashtable table = TypeHelper.GetUpperCasePropertyTable(typeof(Part));
            Assert.Equal(1, table.Count);
            Assert.Equal("Name", ((PropertyInfo)table["NAME"]).Name);
            Assert.Throws<Exception>(() => TypeHelper.GetUpperCasePropertyTable(typeof(TwoCodes)));
            Assert.Throws<Exception>(() => TypeHelper.GetUpperCasePropertyTable(typeof(NotSerializable)));
        }

        [Fact]
        public void IsSubclassOfRawGenericWalksBaseClassesOnly()
        {
            // IntList's base class is the closed List<int>, so the open List<> matches, while
            // IEnumerable<> is only an interface and is not found.
            Assert.True(TypeHelper.IsSubclassOfRawGeneric(typeof(List<>), typeof(IntList)));
            Assert.False(TypeHelper.IsSubclassOfRawGeneric(typeof(IEnumerable<>), typeof(IntList)));
        }

        [Fact]
        public void CloneMakesADeepCopy()
        {
            var tree = new Tree<string>("Crib", 1);
            tree.AddChild("Bin", 2);
            var copy = TypeHelper.Clone<Tree<string>>(tree);
            // Changing the copy's child leaves the source child's ParentId at 1, which shows that
            // children are copied, not shared.
            copy[0].ParentId = 7;
            Assert.Equal("Bin", copy[0].ToString());
            Assert.Equal(1, tree[0].ParentId);
            Assert.False(TypeHelper.CanSerialize(new NotSerializable()));
        }

        [Serializable]
        class Unmarked : Exception { }
        class Plain : Exception { }

        [Fact]
        public void IsSerializableReportsTheFirstFailingInnerException()
        {
            var plain = new Plain();
            Exception failed;
            // The chain is walked inward through inner exceptions, and the failing one, Plain, is
            // handed back through failed.
            Assert.False(TypeHelper.IsSerializable(new WxException("outer", new Exception("mid", plain)), out failed));
            Assert.Same(plain, failed);
            Assert.True(TypeHelper.IsSerializable(new WxException("outer", new Unmarked()), out failed));
            Assert.Null(failed);
        }

        [Fact]
        public void ResourcesAreFoundBySuffixCaseSensitively()
        {
            Assembly asm = typeof(CommonResources.ATRMessage).Assembly;
            string name;
            // The short name matches the end of CommonResources.Keywords.resources, and the
            // lower-case variant does not, so matching is case-sensitive.
            Assert.True(ResourceHelper.ResolveResourceName(asm, "Keywords.resources", out name));
            Assert.Equal("CommonResources.Keywords.resources", name);
            Assert.False(ResourceHelper.ResolveResourceName(asm, "keywords.resources", out name));
            // A name that matches no resource gives null from the assembly overload instead of an
            // exception.
            Assert.Null(ResourceHelper.GetResourceStream(asm, "Missing.resources"));
        }

        [Fact]
        public void GetResourceStreamSearchesLoadedAssembliesOrThrows()
        {
            // Touching the Assembly makes sure CommonResources is loaded before the search over
            // loaded assemblies.
            Assert.NotNull(typeof(CommonResources.ATRMessage).Assembly);
            using (Stream s = ResourceHelper.GetResourceStream("ATRMessage.resources", true))
                Assert.True(s.Length > 0);
            // With false, even a known name is expected to throw ApplicationException, and so is
            // an unknown name with true.
            Assert.Throws<ApplicationException>(() => ResourceHelper.GetResourceStream("ATRMessage.resources", false));
            Assert.Throws<ApplicationException>(() => ResourceHelper.GetResourceStream("Missing.resources", true));
        }
    }
}
