using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Configuration.Generator.Exceptions;
using Configuration.Generator.Models;

namespace Configuration.Generator
{
    /// <summary>
    /// Builds a device configuration from XML. It follows software diff chains, spreads add, remove
    /// and modify items by Guid, and prunes elements by spec id, hardware and features. Most
    /// methods edit the given XElement trees in place.
    /// </summary>
    public class ConfigurationCompiler : IConfigurationCompiler
    {
        private readonly IConfigurationFormatter _configurationFormatter;
        private readonly IConfigurationParser _configurationParser;

        public ConfigurationCompiler(IConfigurationFormatter configurationFormatter,
            IConfigurationParser configurationParser)
        {
            _configurationFormatter = configurationFormatter;
            _configurationParser = configurationParser;
        }

        public ICollection<Software> FilterValidSoftwares(ICollection<Software> softwares, Version softwareVersion,
            Version configuratorVersion)
        {
            var validSoftwares = new List<Software>();

            var softwareVersionInSearch = softwareVersion;
            // Follows the DiffFor chain back from the requested version until a version is missing
            // or a software has no DiffFor. A requested version absent from softwares gives an
            // empty result.
            while (true)
            {
                var software = softwares.FirstOrDefault(sw => sw.Version == softwareVersionInSearch);

                if (software == null)
                {
                    break;
                }

                validSoftwares.Add(software);

                if (!software.HasDiffFor)
                {
                    break;
                }

                softwareVersionInSearch = software.DiffFor;
            }

            // Reversed so the base comes first and the requested version last. E.g. 1.2 (DiffFor
            // 1.1), 1.1 (DiffFor 1.0) and 1.0 give [1.0, 1.1, 1.2].
            validSoftwares.Reverse();

            return validSoftwares;
        }

        /// <summary>
        /// This method removes unnecessary AddItem structures such as duplicates and such
        /// and simplifies them to only use single structure WITHOUT OR (if reverseAddOrder is true)
        /// with OR (if reverseAddOrder is false)
        /// </summary>
        /// <param name="addItems">List of items to be simplified</param>
        /// <param name="reverseAddOrder">Specifies if AddItemOr should be used instead of AddItem to simplify elements</param>
        /// <returns>Simplified AddItems</returns>
        public ICollection<XElement> SimplifyAddItems(ICollection<XElement> addItems, bool reverseAddOrder)
        {
            List<XElement> clearedItems = new List<XElement>();
            // Deep copies, so spreading content never changes the caller's elements.
            var baseAddItems = addItems.Select(ai => new XElement(ai)).ToList();

            if (reverseAddOrder)
            {
                baseAddItems.Reverse();
            }

            // Gathered once, before any content is spread, so Guid elements inside inserted copies
            // are never targets. An item without a Guid never matches, because only descendants
            // with a Guid are listed, and it is returned as is.
            var baseDescendants = baseAddItems.Descendants().Where(e => (string) e.Attribute("Guid") != null).ToList();

            foreach (var addItem in baseAddItems)
            {
                var addItemGuid = (string) addItem.Attribute("Guid");

                var duplicates = baseDescendants.Where(c => (string) c.Attribute("Guid") == addItemGuid).ToList();

                if (duplicates.Count == 0)
                {
                    clearedItems.Add(addItem);
                }
                else
                {
                    var subItems = addItem.Elements();

                    // The children still belong to addItem, so each target gets a copy. Content
                    // spread into a target after its own item was copied is missing from the
                    // earlier copies, so the order set by reverseAddOrder decides how far nested
                    // add items carry. An item matched here is not returned itself; only its
                    // copies survive.
                    foreach (var duplicate in duplicates)
                    {
                        // Complicated odering is caused by LINQ's Select() method
                        // allocating memory later than it's being executed.
                        // That's why we're adding elements before them.
                        duplicate.AddBeforeSelf(subItems);
                    }
                }
            }

            return clearedItems;
        }

        /// <summary>
        /// This method removes parts of configuration (starting with deepest roots) that have equal sibling.
        /// </summary>
        /// <param name="baseRoot">Base configuration template configuration</param>
        /// <param name="specId">FM device specId.</param>
        public void RemoveBaseDuplicates(XElement baseRoot, int specId)
        {
            // specId 1 keeps every duplicate.
            if (specId == 1)
            {
                return;
            }

            // Grouped by both ParameterId value and element name, so equal ids on differently
            // named elements stay apart. GroupBy buffers its source on first enumeration, so the
            // removals in the loop do not disturb the grouping.
            var groupedByParameterId = baseRoot.Descendants()
                .Where(d => (string) d.Attribute("ParameterId") != null)
                .GroupBy(x => new {id = x.Attribute("ParameterId")?.Value, x.Name})
                .Where(g => g.Count() > 1);

            foreach (var nodeSets in groupedByParameterId)
            {
                // A group is thinned when at least one member has none of these markers. The
                // markers are VisibilityDependOnId on the element or its parent, CanDublicate,
                // VisibilityDependOn, ValueIs, or an If, DoAction or NoAction name.
                if (!nodeSets.All(x => !string.IsNullOrEmpty(x.Attribute("VisibilityDependOnId")?.Value) ||
                                       !string.IsNullOrEmpty(x.Parent?.Attribute("VisibilityDependOnId")?.Value) ||
                                       !string.IsNullOrEmpty(x.Attribute("CanDublicate")?.Value)  ||
                                      !string.IsNullOrEmpty(x.Attribute("VisibilityDependOn")?.Value) ||
                                      !string.IsNullOrEmpty(x.Attribute("ValueIs")?.Value) ||
                                      x.Name.LocalName.Equals("If", StringComparison.InvariantCultureIgnoreCase) ||
                                      x.Name.LocalName.Equals("DoAction", StringComparison.InvariantCultureIgnoreCase) ||
                                      x.Name.LocalName.Equals("NoAction", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Keeps only the last member in document order. E.g. three Parameter elements
                    // with ParameterId="5" and no markers leave only the third.
                    nodeSets.Take(nodeSets.Count() - 1).Remove();
                }
            }
        }

        /// <summary>
        /// Method used to add XML elements properly sorted without duplicates.
        /// </summary>
        /// <param name="guidElements">List of GuidElements that will be added into.</param>
        /// <param name="addElements">List of items that will be added to GuidElements.</param>
        public ICollection<XElement> AddElements(ICollection<XElement> guidElements,
            ICollection<XElement> addElements)
        {
            List<XElement> baseGuidElements = guidElements.ToList();
            List<XElement> clearedItems = new List<XElement>();

            foreach (var addElement in addElements)
            {
                var addElementGuid = (string) addElement.Attribute("Guid");
                // Listed first so that matches appended below are not targets of the same add
                // element.
                var duplicates = baseGuidElements.Where(e => (string) e.Attribute("Guid") == addElementGuid).ToList();

                if (duplicates.Count == 0)
                {
                    continue;
                }

                var subElements = addElement.Elements().ToList();

                foreach (var duplicate in duplicates)
                {
                    duplicate.AddBeforeSelf(subElements);

                    // The inserted children still belonged to addElement, so copies were added.
                    // The copies are found again as the subElements.Count siblings nearest before
                    // the target. Reverse yields them nearest-first, e.g. inserting [X, Y] before
                    // D gives Y then X.
                    var addedElements = duplicate.ElementsBeforeSelf().Reverse()
                        .Take(subElements.Count).DescendantsAndSelf()
                        .Where(d => (string) d.Attribute("Guid") != null).ToList();

                    clearedItems.AddRange(addedElements);
                    // Guid elements brought in by this item become targets for later add elements,
                    // so the order of addElements decides what can nest inside what.
                    baseGuidElements.AddRange(addedElements);
                }
            }

            return clearedItems;
        }

        /// <summary>
        /// Method used to remove XML elements properly sorted without duplicates.
        /// </summary>
        /// <param name="guidElements">List of GuidElements that will be removed from.</param>
        /// <param name="removeElements">List of items that will be removed from GuidElements.</param>
        public void RemoveElements(ICollection<XElement> guidElements,
            ICollection<XElement> removeElements)
        {
            foreach (var removeItem in removeElements)
            {
                var removeItemGuid = (string) removeItem.Attribute("Guid");
                var items = guidElements.Where(element => (string) element.Attribute("Guid") == removeItemGuid);
                // XNode.Remove throws on a node without a parent, so elements already detached by
                // an earlier remove item are skipped. Removed elements stay in guidElements.
                foreach (var item in items.Where(x => x.Parent != null))
                {
                    item.Remove();
                }
            }
        }

        /// <summary>
        /// Method used to modify XML elements properly sorted without duplicates.
        /// </summary>
        /// <param name="guidElements">List of GuidElements that will be modified.</param>
        /// <param name="modifyElements">List of items that will be modified to GuidElements.</param>
        public void ModifyElements(ICollection<XElement> guidElements, ICollection<XElement> modifyElements)
        {
            foreach (var modifyElement in modifyElements)
            {
                var modifyElementGuid = (string) modifyElement.Attribute("Guid");
                var items = guidElements.Where(element => (string) element.Attribute("Guid") == modifyElementGuid);

                foreach (var item in items)
                {
                    ModifyTargetElements(item, modifyElement);
                }
            }
        }

        private static void ModifyTargetElements(XElement target, XElement modifyElement)
        {
            // Children of the modify element are groups; their own children are the elements
            // written into the target.
            foreach (var modification in modifyElement.Elements())
            {
                foreach (var modifier in modification.Elements())
                {
                    // Only the first child with the modifier's name is replaced, and the
                    // replacement is appended at the end, so its position among siblings changes.
                    // A modifier that has a parent is added as a copy, so one modify element can
                    // be applied to many targets unchanged.
                    if (target.Element(modifier.Name) == null)
                    {
                        target.Add(modifier);
                    }
                    else
                    {
                        target.Element(modifier.Name).Remove();
                        target.Add(modifier);
                    }
                }
            }
        }

        /// <summary>
        /// Method used to collect AddItems and RemoveItems from each software and corresponding hardware version.
        /// </summary>
        /// <param name="hardwareSoftwarePairs">Pair of software and hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        /// <returns>(List of AddItems, List of RemoveItems)</returns>
        public (ICollection<XElement> addItems, ICollection<XElement> removeItems)
            CollectAddRemoveItems(ICollection<HardwareSoftwarePair> hardwareSoftwarePairs, int specId)
        {
            List<XElement> addItems = new List<XElement>();
            List<XElement> removeItems = new List<XElement>();

            // Each software is read against its own pair's hardware version, and results are
            // joined in pair order.
            foreach (var hardwareSoftwarePair in hardwareSoftwarePairs)
            {
                var addRemove = _configurationParser.CollectAddRemoveItems(hardwareSoftwarePair.Software,
                    hardwareSoftwarePair.HardwareVersion, specId);

                addItems.AddRange(addRemove.addItems);
                removeItems.AddRange(addRemove.removeItems);
            }

            return (addItems: addItems, removeItems: removeItems);
        }

        /// <summary>
        /// Method used to collect AddItems and RemoveItems from each software and corresponding hardware version.
        /// </summary>
        /// <param name="softwares">List of configuration softwares.</param>
        /// <param name="hardwareVersion">The hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        /// <returns>(List of AddItems, List of RemoveItems)</returns>
        public (ICollection<XElement> addItems, ICollection<XElement> removeItems)
            CollectAddRemoveItems(IEnumerable<Software> softwares, string hardwareVersion, int specId)
        {
            List<XElement> addItems = new List<XElement>();
            List<XElement> removeItems = new List<XElement>();

            // All softwares share one hardware version, and add and remove items keep the order of
            // softwares.
            foreach (var software in softwares)
            {
                addItems.AddRange(_configurationParser.CollectAddItems(software, hardwareVersion, specId));
                removeItems.AddRange(_configurationParser.CollectRemoveItems(software, hardwareVersion, specId));
            }

            return (addItems: addItems, removeItems: removeItems);
        }

        /// <summary>
        /// Method used to collect ModifyItems from each software and corresponding hardware version.
        /// </summary>
        /// <param name="softwares">List of configuration softwares.</param>
        /// <param name="hardwareVersion">The hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        public ICollection<XElement> CollectModifyItems(IEnumerable<Software> softwares, string hardwareVersion, int specId)
        {
            List<XElement> modifyItems = new List<XElement>();

            foreach (var software in softwares)
            {
                modifyItems.AddRange(_configurationParser.CollectModifyItems(software, hardwareVersion, specId));
            }

            return modifyItems;
        }

        /// <summary>
        /// Method to fill in Collection source values by compiled source of <c>collectionRoot</c> and fill in List
        /// source values by compiled <c>listsRoot</c> source.
        /// </summary>
        /// <param name="baseRoot">Root for base configuration.</param>
        /// <param name="collectionsRoot">Root for Collections.</param>
        /// <param name="listsRoot">Root for Lists.</param>
        public void AddCollectionsAndLists(XElement baseRoot, XElement collectionsRoot, XElement listsRoot)
        {
            var collectionsDictionary =
                _configurationFormatter.ParseChildrenToDictionary(collectionsRoot, "CollectionConfiguration", "Name");
            var listsDictionary =
                _configurationFormatter.ParseChildrenToDictionary(listsRoot, "ListConfiguration", "Name");

            var baseConfigDictionary =
                _configurationFormatter.ParseDescendantNodes(baseRoot, "Collection", "List", "SourceBindToList");

            // Each kind is matched only when the parse returned an entry for it.
            if (baseConfigDictionary.ContainsKey("Collection"))
            {
                _configurationFormatter.MatchAndAddElements(baseConfigDictionary["Collection"],
                    collectionsDictionary, "Collection");
            }

            if (baseConfigDictionary.ContainsKey("List"))
            {
                _configurationFormatter.MatchAndAddElements(baseConfigDictionary["List"], listsDictionary, "List");
            }

            // SourceBindToList references are filled from the lists, not the collections.
            if (baseConfigDictionary.ContainsKey("SourceBindToList"))
            {
                _configurationFormatter.MatchAndAddElements(baseConfigDictionary["SourceBindToList"],
                    listsDictionary, "SourceBindToList");
            }
        }

        /// <summary>
        /// Method to fill in IOTemplate values by compiled <c>templatesRoot</c> source
        /// </summary>
        /// <param name="baseRoot">Root for base configuration.</param>
        /// <param name="templatesRoot">Root for templates.</param>
        public void AddTemplates(XElement baseRoot, XElement templatesRoot)
        {
            var templatesDictionary =
                _configurationFormatter.ParseChildrenToDictionary(templatesRoot, "IOTemplate", "Name");

            var baseConfigDictionary =
                _configurationFormatter.ParseDescendantNodes(baseRoot, "IOTemplate");

            // Only IOTemplate is requested, so a non-empty result is taken to hold that key.
            if (baseConfigDictionary.Count == 0)
            {
                return;
            }

            _configurationFormatter.MatchAndMergeElements(baseConfigDictionary["IOTemplate"],
                templatesDictionary, "IOTemplate");
        }

        /// <summary>
        /// Method to set value of visibility attributes in collection elements to true or false depending on
        /// whether the current hardware version contains specified hardware attributes.
        /// </summary>
        /// <param name="baseRoot">Root for base configuration.</param>
        /// <param name="hardwareVersion">Hardware version of FM device</param>
        public void RemoveCollectionItemsByAttributes(XElement baseRoot, HardwareVersion hardwareVersion)
        {
            foreach (var descendant in baseRoot.Descendants().Where(d =>
                (string) d.Attribute("HWAttribute") != null))
            {
                var visible = hardwareVersion.ParseAttributes().Any(y =>
                    y.Equals(descendant.Attribute("HWAttribute")?.Value));

                // bool.ToString gives "True" or "False", lowered here to "true" or "false". Only
                // an exact, case-sensitive match of the HWAttribute value makes the element
                // visible. Nothing is removed.
                descendant.SetAttributeValue("Visible", visible.ToString().ToLower());
            }
        }

        /// <summary>
        /// Method to set value of visibility attributes in collection elements to false if
        /// FM device Spec Id belongs to specific attribute which mean that collection should be hidden for specified specIds.
        /// </summary>
        /// <param name="baseRoot">Root for base configuration.</param>
        /// <param name="specId">Specific ID of FM device.</param>
        public void HideCollectionItemsBySpecIdAttributes(XElement baseRoot, int specId)
        {
            //for OnlyForSpecs we need it to be hidden for all devices except for defined specs
            var elementsWithOnlyForSpecsAttribute =
                baseRoot.Descendants().Where(d =>
                    d.Name.LocalName == "CollectionItem" && d.Attribute("OnlyForSpecs") != null).ToList();

            foreach (var element in elementsWithOnlyForSpecsAttribute)
            {
                var valuesInAttribute =
                    element.Attribute("OnlyForSpecs").Value.Split(',').ToList();

                //for onlyForSpecs visibility is opposite - if device specId is present in attribute values, it should be visible
                element.SetAttributeValue("Visible", valuesInAttribute.Exists(i => i.Trim().Equals(specId.ToString()))
                    .ToString().ToLower());
            }


            //for RemovedFromSpecs visibility is to be set true if device belongs to concrete spec
            var elementsWithRemovedFromSpecsAttribute =
                baseRoot.Descendants().Where(d =>
                    d.Name.LocalName == "CollectionItem" && d.Attribute("RemovedFromSpecs") != null).ToList();

            // Runs after the OnlyForSpecs pass, so an element with both attributes ends with the
            // RemovedFromSpecs result. Any earlier Visible value is overwritten.
            foreach (var element in elementsWithRemovedFromSpecsAttribute)
            {
                var valuesInAttribute =
                    element.Attribute("RemovedFromSpecs").Value.Split(',').ToList();

                //for RemovedFromSpec visibility is to be true if this device spec id does not belong to specs in that attribute
                element.SetAttributeValue("Visible", (!valuesInAttribute.Exists(i => i.Trim().Equals(specId.ToString())))
                    .ToString().ToLower());

            }
        }

        /// <summary>
        /// Method to remove all unnecessary comments and placeholders.
        /// </summary>
        /// <param name="baseRoot">Root for base configuration.</param>
        public void RemovePlaceholdersAndComments(XElement baseRoot)
        {
            // Snapshot of the nodes, because removing nodes while DescendantNodes is enumerating
            // would cut the walk short. Only an unqualified Placeholder name matches, and removing
            // it drops its content too.
            foreach (XNode node in baseRoot.DescendantNodes().ToList())
            {
                if (node.NodeType == XmlNodeType.Comment || (node as XElement)?.Name == "Placeholder")
                {
                    node.Remove();
                }
            }
        }

        /// <summary>
        /// Method to add Header elements to the base configuration.
        /// </summary>
        /// <param name="baseRoot">Root for base configuration.</param>
        /// <param name="softwareVersion">A version of the FmBase that will be used in the xml.</param>
        /// <param name="title">The title that will be added to the xml.</param>
        /// <param name="hardwareVersion">A version of the FM device hardware that will be used in the xml.</param>
        /// <param name="fmType">Full device name.</param>
        /// <param name="specId">FM device specific ID.</param>
        public void AddHeaderElements(XElement baseRoot, string softwareVersion, string title, string hardwareVersion,
            string fmType, int specId)
        {
            // specId 1 gets no SpecId element.
            if (specId != 1)
            {
                baseRoot.AddFirst(new XElement("SpecId", specId));
            }

            // AddFirst puts these before the SpecId added above. The order becomes Version,
            // HwVersion, Title, FmType, SpecId, then the existing content.
            baseRoot.AddFirst(
                new XElement("Version", softwareVersion),
                new XElement("HwVersion", hardwareVersion),
                new XElement("Title", title),
                new XElement("FmType", fmType));
        }

        /// <summary>
        /// Method to remove configuration items if the firmware determines that it should not be supported.
        /// </summary>
        /// <param name="baseRoot">Root of base configuration</param>
        /// <param name="features">Collection of features that are present in firmware</param>
        public void RemoveElementsIfFeaturesDoNotMatch(XElement baseRoot, ICollection<int> features)
        {
            // Snapshot so removals do not disturb the walk. Elements inside an already removed
            // subtree are still checked and still throw on a Feature that is not an integer. An
            // empty features collection removes every element that carries Feature.
            foreach (var element in baseRoot.DescendantsAndSelf().Where(e => e.Attribute("Feature") != null).ToList())
            {
                if (!int.TryParse((string)element.Attribute("Feature"), out int elementFeature))
                {
                    throw new InvalidConfigurationException("Element feature value is not of type Int32", element);
                }

                if (features.All(f => f != elementFeature))
                {
                    element.Remove();
                }
            }
        }

        /// <summary>
        /// Method to remove configuration items if the firmware determines that it should not be supported.
        /// </summary>
        /// <param name="baseRoot">Root of base configuration</param>
        /// <param name="hardwareOptions">Collection of hardware options that are present in firmware</param>
        public void RemoveElementsIfHardwareOptionsDoNotMatch(XElement baseRoot, ICollection<string> hardwareOptions)
        {
            foreach (var element in baseRoot.DescendantsAndSelf().Where(e => e.Attribute("HardwareInformation") != null).ToList())
            {
                var hardwareAttributeValue = (string)element.Attribute("HardwareInformation");

                // A blank HardwareInformation value never causes removal.
                if (string.IsNullOrWhiteSpace(hardwareAttributeValue))
                {
                    continue;
                }

                // With no hardware options, every element naming one is removed.
                if (hardwareOptions.Count == 0)
                {
                    element.Remove();
                    continue;
                }

                // Case is ignored, e.g. "CAN" is kept when the options contain "can".
                if (hardwareOptions.All(f => !f.Equals(hardwareAttributeValue, StringComparison.InvariantCultureIgnoreCase)))
                {
                    element.Remove();
                }
            }
        }

        /// <summary>
        /// Method to set geofencing dout list entries count to be equal to entries in hardware version
        /// </summary>
        /// <param name="baseRoot">Root of base configuration</param>
        /// <param name="hardwareVersion">Hardware version to get dout list entries count from</param>
        public void AdjustGeofencingDoutListCount(XElement baseRoot, HardwareVersion hardwareVersion)
        {
            var geozones = baseRoot.Descendants("Geozones");

            // E.g. attributes DOUT1, DOUT2 and AIN1 give 2. With none, the lists keep their
            // current count.
            int doutCount = hardwareVersion.ParseAttributes().Count(atr =>
                atr.StartsWith("DOUT", StringComparison.OrdinalIgnoreCase));

            if (doutCount == 0)
            {
                return;
            }

            foreach (var geozone in geozones)
            {
                var doutLists = geozone.Descendants("DoutList");
                if (doutLists.Any())
                {
                    // Only the first ItemsCount among a geozone's DoutList elements is updated.
                    var itemsCount = doutLists.Attributes("ItemsCount").FirstOrDefault();
                    if (itemsCount != null)
                    {
                        itemsCount.Value = doutCount.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Method to remove add items using ID from the template document
        /// </summary>
        /// <param name="templatesDoc">Templates XML document</param>
        /// <param name="removeItems">Elements to remove from the template</param>
        public void RemoveElementsFromTemplate(XDocument templatesDoc, ICollection<XElement> removeItems)
        {
            foreach (var removeItem in removeItems)
            {
                var itemGuid = removeItem.Attribute("Guid")?.Value ?? string.Empty;
                // Without this check, the ?? fallback would make an empty Guid match every element
                // that has no Guid.
                if (!string.IsNullOrEmpty(itemGuid))
                {
                    templatesDoc.Descendants()
                        .Where(d => (d.Attribute("Guid")?.Value ?? string.Empty) == itemGuid)
                        .Remove();
                }
            }
        }
    }
}
