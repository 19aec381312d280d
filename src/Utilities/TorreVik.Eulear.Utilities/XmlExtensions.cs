/*
 * Reads attributes from LINQ to XML elements and converts their values, turning a missing
 * attribute or a failed conversion into an XmlException. Messages name the element by its 1-based
 * position among all its sibling elements, and they carry the line number and position when the
 * node has line info. The GetAttributeValueAs methods chain a lookup through
 * GetAttributeFromOrThrow with a conversion through ConvertValueOrThrow, and both of those end in
 * CreateXmlExceptionFor.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace TorreVik.Eulear.Utilities
{
    public static class XmlExtensions
    {
        /// <summary>
        /// HasLineInfo is true only when the document was loaded with line information, as with
        /// LoadOptions.SetLineInfo. Without it, the exception holds only the message and the inner
        /// exception is not attached.
        /// </summary>
        public static XmlException CreateXmlExceptionFor(this IXmlLineInfo lineInfo, 
            string message, Exception innerException)
        {
            if (lineInfo == null)
            {
                throw new ArgumentNullException("lineInfo");
            }
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            return lineInfo.HasLineInfo()
                ? new XmlException(message, innerException, 
                    lineInfo.LineNumber, lineInfo.LinePosition)
                : new XmlException(message);
        }

        public static XAttribute GetAttributeFromOrThrow(this XElement element, string attributeName)
        {
            var attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return attribute;
            }
            // Counts every preceding sibling element whatever its name, so the third child of its
            // parent gets ordinal 3 even if it is the first element with this name.
            var ordinalOfElement = element.ElementsBeforeSelf().Count() + 1;
            var message = "No " + attributeName + " specified for " +
                CommonMath.GetNumberAsOrdinalString(ordinalOfElement) +
                " <" + element.Name + "> element.";
            throw element.CreateXmlExceptionFor(message, null);
        }

        public static T ConvertValueOrThrow<T>(this XAttribute attribute,
            Func<XAttribute, T> converter)
        {
            try
            {
                // Any exception from the converter, such as a format or overflow error, is caught
                // and rethrown as an XmlException with the original as its inner exception.
                return converter(attribute);
            }
            catch (Exception exception)
            {
                var parentElement = attribute.Parent;
                // An attribute not attached to an element has no parent, so the location part is
                // left out of the message.
                var additionalInfo = parentElement == null
                    ? String.Empty
                    : " on " + CommonMath.GetNumberAsOrdinalString(
                        parentElement.ElementsBeforeSelf().Count() + 1) +
                            " <" + parentElement.Name + "> element";
                var message = "Could not interpret value of \"" +
                    attribute.Name + "\" attribute" + additionalInfo
                    + ": " + exception.Message;
                throw attribute.CreateXmlExceptionFor(message, exception);
            }
        }

        public static TNumber ConvertValueToNumberInferringBaseOrThrow<TNumber>(
            this XAttribute attribute, 
            CommonMath.NumberConverter<TNumber> converter)
        {
            // The attribute text goes to CommonMath.ConvertToNumberDeterminingBaseFromString with
            // the converter, and any failure there gets the same location-bearing error.
            return attribute.ConvertValueOrThrow(a =>
                CommonMath.ConvertToNumberDeterminingBaseFromString(a.Value, converter));
        }

        public static TNumber ConvertValueToNumberOrThrow<TNumber>(this XAttribute attribute,
            Func<string, TNumber> converter)
        {
            return attribute.ConvertValueOrThrow(a => converter(a.Value));
        }

        public static TNumber GetAttributeValueAsNumberOrThrow<TNumber>(this XElement element,
            string attributeName, Func<string, TNumber> converter)
        {
            // Throws for a missing attribute before the converter runs, so the converter only ever
            // gets the text of an attribute that exists.
            return element.GetAttributeFromOrThrow(attributeName)
                .ConvertValueToNumberOrThrow(converter);
        }

        public static TNumber GetAttributeValueAsNumberInferringBaseOrThrow<TNumber>(this XElement element,
            string attributeName, CommonMath.NumberConverter<TNumber> converter)
        {
            return element.GetAttributeFromOrThrow(attributeName)
                .ConvertValueToNumberInferringBaseOrThrow(converter);
        }
    }
}
