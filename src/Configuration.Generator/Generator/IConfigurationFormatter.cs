/*
 * Declares XML helpers that key children by an attribute, group descendants by the attributes they
 * carry, and copy or merge named sources into the elements that reference them.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Configuration.Generator
{
    public interface IConfigurationFormatter
    {
        Dictionary<string, XElement> ParseChildrenToDictionary(XElement root, string elementName, string keyAttribute);

        Dictionary<string, ICollection<XElement>> ParseDescendantNodes(XElement root, params string[] attributeNames);

        void MatchAndAddElements(ICollection<XElement> elements, Dictionary<string, XElement> sources,
            string attributeName);

        void MatchAndMergeElements(ICollection<XElement> elements, Dictionary<string, XElement> templates,
            string attributeName);
    }
}
