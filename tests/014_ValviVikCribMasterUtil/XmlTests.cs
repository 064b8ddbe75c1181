/*
 * Tests WxXmlDocument as a writer that builds indented text through a stack of pushed elements,
 * and as a set of typed readers that fall back to defaults rather than throw. Load parses a string
 * into a fresh document.
 */
using System;
using System.IO;
using System.Xml;
using ValviVik.CribMaster.Util;
using Xunit;

namespace ValviVik.Tests.Util
{
    public class WxXmlDocumentTests
    {
        static WxXmlDocument Load(string xml)
        {
            var doc = new WxXmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void WriterNestsIndentsEscapesAndReadsBack()
        {
            // Output goes to MyStringWriter and EndLineString sets the line ending, so the whole
            // result can be compared as one string.
            var doc = new WxXmlDocument { MyStringWriter = new StringWriter(), EndLineString = "\n" };
            // A pipe-separated path opens several elements in one call. Text after the name, such
            // as id='1', stays on the opening tag and is dropped from the closing one.
            doc.XmlPush("Request|Item id='1'");
            doc.XmlWrite("Note", "<a & \"b\">");
            doc.XmlWrite("Qty", 3);
            // False, null and empty values write no element at all, so Rush is absent and reads
            // back as false.
            doc.XmlWrite("Rush", false);
            doc.XmlWrite("Bin", (int?)null);
            doc.XmlWrite("Empty", "");
            doc.XmlPop("Request");
            string xml = doc.MyStringWriter.ToString();
            Assert.Equal("<Request>\n  <Item id='1'>\n    <Note>&lt;a &amp; &quot;b&quot;&gt;</Note>\n    <Qty>3</Qty>\n  </Item>\n</Request>\n", xml);

            var back = Load(xml);
            Assert.Equal("<a & \"b\">", back.GetStringFromNode(back.DocumentElement, "Item/Note"));
            Assert.Equal(3, back.GetIntFromNode(back.DocumentElement, "Item/Qty"));
            Assert.False(back.GetBoolFromNode(back.DocumentElement, "Item/Rush"));
        }

        [Fact]
        public void PopWithoutTargetClosesInnermostOnly()
        {
            var doc = new WxXmlDocument { MyStringWriter = new StringWriter(), EndLineString = "|" };
            doc.XmlPush("a|b");
            // An empty target closes only the innermost element, b, so c is then written inside a.
            doc.XmlPop("");
            doc.XmlWrite("c", true);
            doc.XmlPop();
            doc.XmlPop();
            Assert.Equal("<a>|  <b>|  </b>|  <c>True</c>|</a>|", doc.MyStringWriter.ToString());
        }

        [Fact]
        public void TypedReadersFallBackOnMissingOrBadValues()
        {
            var doc = Load("<r n='12' bad='x'><q>7</q><e/><f>abc</f><b>true</b><s v='5'/></r>");
            XmlNode r = doc.DocumentElement;
            Assert.Equal(12, doc.GetIntFromAttribute(r, "n"));
            // Unparsable text gives 0, and a missing attribute gives the supplied default.
            Assert.Equal(0, doc.GetIntFromAttribute(r, "bad"));
            Assert.Equal(4, doc.GetIntFromAttribute(r, "missing", 4));
            // The three-string overload reads attribute v from the child element s, and a missing
            // child gives 0.
            Assert.Equal(5, doc.GetIntFromAttribute(r, "s", "v"));
            Assert.Equal(0, doc.GetIntFromAttribute(r, "nosuch", "v"));
            Assert.Equal(7, doc.GetIntFromNode(r, "q"));
            Assert.Equal(9, doc.GetIntFromNode(r, "f", 9));
            // An empty element and non-numeric text both give null from the nullable readers.
            Assert.Null(doc.GetNullableIntFromNode(r, "e"));
            Assert.Null(doc.GetNullableDecimalFromNode(r, "f"));
            Assert.Equal("", doc.GetStringFromAttribute(r, "missing"));
            Assert.Equal("5", doc.GetStringFromAttribute(r, "s", "v"));
            Assert.True(doc.GetBoolFromNode(r, "b"));
            Assert.Null(doc.GetNullableBoolFromNode(r, "f"));
        }

        [Fact]
        public void YyyyMmDdDatesParseOrFallBack()
        {
            var doc = Load("<r d='20240315' short='2024' zero='20240015'><d>20240315</d><short>2024</short></r>");
            XmlNode r = doc.DocumentElement;
            Assert.Equal(new DateTime(2024, 3, 15), doc.GetDateTimeFromAttributeYYYYMMDD(r, "d"));
            Assert.Equal(new DateTime(2024, 3, 15), doc.GetNullableDateTimeFromNodeYYYYMMDD(r, "d"));
            // A value that is too short, or one with month 00, falls back to DateTime.MinValue, or
            // to null for the nullable form.
            Assert.Equal(DateTime.MinValue, doc.GetDateTimeFromAttributeYYYYMMDD(r, "short"));
            Assert.Equal(DateTime.MinValue, doc.GetDateTimeFromAttributeYYYYMMDD(r, "zero"));
            Assert.Equal(DateTime.MinValue, doc.GetDateTimeFromNodeYYYYMMDD(r, "short"));
            Assert.Null(doc.GetNullableDateTimeFromAttributeYYYYMMDD(r, "short"));
        }
    }
}
