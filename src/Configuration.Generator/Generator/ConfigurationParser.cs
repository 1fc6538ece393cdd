using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Configuration.Generator.Models;

namespace Configuration.Generator
{
    public class ConfigurationParser : IConfigurationParser
    {
        /// <summary>
        /// Method to collect the AddItems of a software that apply to a hardware version and spec id.
        /// </summary>
        /// <param name="software">Software whose diff is read.</param>
        /// <param name="hardwareVersion">The hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        public ICollection<XElement> CollectAddItems(Software software, string hardwareVersion, int specId)
        {
            return CollectItems(software, "AddItem", hardwareVersion, specId);
        }

        /// <summary>
        /// Method to collect the RemoveItems of a software that apply to a hardware version and spec id.
        /// </summary>
        /// <param name="software">Software whose diff is read.</param>
        /// <param name="hardwareVersion">The hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        public ICollection<XElement> CollectRemoveItems(Software software, string hardwareVersion, int specId)
        {
            return CollectItems(software, "RemoveItem", hardwareVersion, specId);
        }

        /// <summary>
        /// Method to collect the ModifyItems of a software that apply to a hardware version and spec id.
        /// </summary>
        /// <param name="software">Software whose diff is read.</param>
        /// <param name="hardwareVersion">The hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        public ICollection<XElement> CollectModifyItems(Software software, string hardwareVersion, int specId)
        {
            return CollectItems(software, "ModifyItem", hardwareVersion, specId);
        }

        /// <summary>
        /// Method to collect the AddItems and RemoveItems of a software that apply to a hardware version and spec id.
        /// </summary>
        /// <param name="software">Software whose diff is read.</param>
        /// <param name="hardwareVersion">The hardware version.</param>
        /// <param name="specId">FM device specId.</param>
        /// <returns>(List of AddItems, List of RemoveItems)</returns>
        public (ICollection<XElement> addItems, ICollection<XElement> removeItems)
            CollectAddRemoveItems(Software software, string hardwareVersion, int specId)
        {
            return (addItems: CollectAddItems(software, hardwareVersion, specId),
                removeItems: CollectRemoveItems(software, hardwareVersion, specId));
        }

        private static ICollection<XElement> CollectItems(Software software, string itemName, string hardwareVersion,
            int specId)
        {
            return software.Root.Elements(itemName)
                .Where(item => Applies(item, "HwVersion", hardwareVersion) && Applies(item, "SpecId", specId.ToString()))
                .ToList();
        }

        private static bool Applies(XElement item, string attributeName, string value)
        {
            var attribute = (string) item.Attribute(attributeName);

            return attribute == null || attribute == value;
        }
    }
}
