/*
 * Defines the exception for invalid configuration input; it carries the XElement at fault so a
 * caller can point at it.
 */
using System;
using System.Xml.Linq;

namespace Configuration.Generator.Exceptions
{
    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException(string message, XElement element) : base(message)
        {
            Element = element;
        }

        public XElement Element { get; }
    }
}
