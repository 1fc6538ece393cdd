using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Configuration.Generator
{
    public class ConfigurationFormatter : IConfigurationFormatter
    {
        /// <summary>
        /// Method to key the child elements of a root by the value of one of their attributes.
        /// </summary>
        /// <param name="root">Root whose children are read.</param>
        /// <param name="elementName">Name of the children to read.</param>
        /// <param name="keyAttribute">Attribute whose value keys each child.</param>
        /// <returns>The children keyed by their attribute value.</returns>
        public Dictionary<string, XElement> ParseChildrenToDictionary(XElement root, string elementName,
            string keyAttribute)
        {
            return root.Elements(elementName).ToDictionary(e => (string) e.Attribute(keyAttribute));
        }

        /// <summary>
        /// Method to collect, for each attribute name, the descendants of a root that carry that attribute.
        /// </summary>
        /// <param name="root">Root whose descendants are read.</param>
        /// <param name="attributeNames">Names of the attributes to look for.</param>
        /// <returns>The descendants by attribute name; a name that no descendant carries gets no key.</returns>
        public Dictionary<string, ICollection<XElement>> ParseDescendantNodes(XElement root,
            params string[] attributeNames)
        {
            var descendantNodes = new Dictionary<string, ICollection<XElement>>();

            foreach (var attributeName in attributeNames)
            {
                var nodes = root.Descendants().Where(d => d.Attribute(attributeName) != null).ToList();

                if (nodes.Count > 0)
                {
                    descendantNodes[attributeName] = nodes;
                }
            }

            return descendantNodes;
        }

        /// <summary>
        /// Method to add to each element a copy of the source that its attribute names.
        /// </summary>
        /// <param name="elements">Elements to fill in.</param>
        /// <param name="sources">Sources by name.</param>
        /// <param name="attributeName">Attribute of the elements that names a source.</param>
        public void MatchAndAddElements(ICollection<XElement> elements, Dictionary<string, XElement> sources,
            string attributeName)
        {
            foreach (var element in elements)
            {
                if (sources.TryGetValue((string) element.Attribute(attributeName), out var source))
                {
                    element.Add(new XElement(source));
                }
            }
        }

        /// <summary>
        /// Method to merge into each element the template that its attribute names: the template's attributes
        /// that the element does not set itself (its Name aside) and copies of its child elements.
        /// </summary>
        /// <param name="elements">Elements to fill in.</param>
        /// <param name="templates">Templates by name.</param>
        /// <param name="attributeName">Attribute of the elements that names a template.</param>
        public void MatchAndMergeElements(ICollection<XElement> elements, Dictionary<string, XElement> templates,
            string attributeName)
        {
            foreach (var element in elements)
            {
                if (!templates.TryGetValue((string) element.Attribute(attributeName), out var template))
                {
                    continue;
                }

                element.Add(template.Attributes()
                    .Where(a => a.Name != "Name" && element.Attribute(a.Name) == null)
                    .Select(a => new XAttribute(a)));
                element.Add(template.Elements().Select(e => new XElement(e)));
            }
        }
    }
}
