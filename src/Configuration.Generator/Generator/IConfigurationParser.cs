/*
 * Declares per-software collection of AddItem, RemoveItem and ModifyItem children;
 * ConfigurationParser keeps an item when its HwVersion and SpecId attributes are missing or equal
 * the given values.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Configuration.Generator.Models;

namespace Configuration.Generator
{
    public interface IConfigurationParser
    {
        ICollection<XElement> CollectAddItems(Software software, string hardwareVersion, int specId);

        ICollection<XElement> CollectRemoveItems(Software software, string hardwareVersion, int specId);

        ICollection<XElement> CollectModifyItems(Software software, string hardwareVersion, int specId);

        (ICollection<XElement> addItems, ICollection<XElement> removeItems)
            CollectAddRemoveItems(Software software, string hardwareVersion, int specId);
    }
}
