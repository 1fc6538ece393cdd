/*
 * Declares the steps that turn a base view XML and per-version software diffs into one
 * configuration for a hardware version and spec id. The example calls them in this order: filter
 * the softwares, collect add, remove and modify items, apply the adds to the Guid-bearing
 * elements, then the removes and modifies, attach collections and lists, strip placeholders and
 * comments, and add the header.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Configuration.Generator.Models;

namespace Configuration.Generator
{
    public interface IConfigurationCompiler
    {
        /// <summary>
        /// Takes the softwares together with a software version and a configurator version; the
        /// example passes 1.1 and 1.0 and feeds the result to both collect calls.
        /// </summary>
        ICollection<Software> FilterValidSoftwares(ICollection<Software> softwares, Version softwareVersion,
            Version configuratorVersion);

        ICollection<XElement> SimplifyAddItems(ICollection<XElement> addItems, bool reverseAddOrder);

        void RemoveBaseDuplicates(XElement baseRoot, int specId);

        /// <summary>
        /// Returns a collection that the example appends to its Guid element list before the remove
        /// and modify steps.
        /// </summary>
        ICollection<XElement> AddElements(ICollection<XElement> guidElements, ICollection<XElement> addElements);

        void RemoveElements(ICollection<XElement> guidElements, ICollection<XElement> removeElements);

        void ModifyElements(ICollection<XElement> guidElements, ICollection<XElement> modifyElements);

        (ICollection<XElement> addItems, ICollection<XElement> removeItems)
            CollectAddRemoveItems(ICollection<HardwareSoftwarePair> hardwareSoftwarePairs, int specId);

        (ICollection<XElement> addItems, ICollection<XElement> removeItems)
            CollectAddRemoveItems(IEnumerable<Software> softwares, string hardwareVersion, int specId);

        ICollection<XElement> CollectModifyItems(IEnumerable<Software> softwares, string hardwareVersion, int specId);

        void AddCollectionsAndLists(XElement baseRoot, XElement collectionsRoot, XElement listsRoot);

        void AddTemplates(XElement baseRoot, XElement templatesRoot);

        void RemoveCollectionItemsByAttributes(XElement baseRoot, HardwareVersion hardwareVersion);

        void HideCollectionItemsBySpecIdAttributes(XElement baseRoot, int specId);

        void RemovePlaceholdersAndComments(XElement baseRoot);

        void AddHeaderElements(XElement baseRoot, string softwareVersion, string title, string hardwareVersion,
            string fmType, int specId);

        void RemoveElementsIfFeaturesDoNotMatch(XElement baseRoot, ICollection<int> features);

        void RemoveElementsIfHardwareOptionsDoNotMatch(XElement baseRoot, ICollection<string> hardwareOptions);

        void AdjustGeofencingDoutListCount(XElement baseRoot, HardwareVersion hardwareVersion);

        void RemoveElementsFromTemplate(XDocument templatesDoc, ICollection<XElement> removeItems);
    }
}
