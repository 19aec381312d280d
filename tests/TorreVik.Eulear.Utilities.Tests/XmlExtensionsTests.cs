/*
 * Checks the reading of XML attributes as numbers, with the base inferred from the text or not. It
 * also pins the XmlException raised for a missing or unconvertible attribute, which names the
 * element by ordinal and carries a line position when one was loaded.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class XmlExtensionsTests
    {
        private const string Channels = "<chs>\n<ch freq=\"0x10\" gain=\"12\"/>\n<ch oct=\"010\" gain=\"x\"/>\n</chs>";

        [Fact]
        public void AttributesConvertToNumbers()
        {
            var channels = XElement.Parse(Channels).Elements().ToList();

            Assert.Equal(16, channels[0].GetAttributeValueAsNumberInferringBaseOrThrow<int>("freq", Convert.ToInt32));
            Assert.Equal(8, channels[1].GetAttributeValueAsNumberInferringBaseOrThrow<int>("oct", Convert.ToInt32));
            // int.Parse is given the text as it stands, with no base inferred.
            Assert.Equal(12, channels[0].GetAttributeValueAsNumberOrThrow("gain", int.Parse));
        }

        [Fact]
        public void AMissingAttributeNamesItsElementAndWhereItIs()
        {
            var withoutLines = XElement.Parse(Channels).Elements().Last();
            var withLines = XElement.Parse(Channels, LoadOptions.SetLineInfo).Elements().Last();

            var plain = Assert.Throws<XmlException>(() => withoutLines.GetAttributeFromOrThrow("freq"));
            var located = Assert.Throws<XmlException>(() => withLines.GetAttributeFromOrThrow("freq"));

            Assert.Equal("No freq specified for 2nd <ch> element.", plain.Message);
            Assert.Equal(0, plain.LineNumber);
            Assert.StartsWith("No freq specified for 2nd <ch> element.", located.Message);
            // The position points at the element name, just after its opening bracket, and the
            // message gains location text after the shared start.
            Assert.Equal((3, 2), (located.LineNumber, located.LinePosition));
        }

        [Fact]
        public void AValueThatDoesNotConvertNamesTheAttributeAndTheCause()
        {
            var channel = XElement.Parse(Channels, LoadOptions.SetLineInfo).Elements().Last();

            var error = Assert.Throws<XmlException>(() => channel.GetAttributeValueAsNumberOrThrow("gain", int.Parse));

            Assert.StartsWith("Could not interpret value of \"gain\" attribute on 2nd <ch> element: ", error.Message);
            // The parse failure is kept as the inner exception, and its message is repeated in the
            // outer one.
            Assert.IsType<FormatException>(error.InnerException);
            Assert.Contains(error.InnerException.Message, error.Message);
            // Column 15 is where the gain attribute starts, so the position points at the
            // attribute rather than the element.
            Assert.Equal((3, 15), (error.LineNumber, error.LinePosition));
        }
    }
}
