/*
 * Builds a sample feature view from a base XML with placeholders, two software versions, and
 * shared collections and lists, then prints the result. Version 1.0 adds controls into the
 * placeholders by Guid. Version 1.1 names 1.0 in DiffFor and adds, removes and modifies on top of
 * it. The compiler steps run in a fixed order: collect items, add, remove, modify, attach
 * collections and lists, strip placeholders and comments, then add the header. The finished XML is
 * printed, then deserialized into ViewConfiguration, and its controls are listed as a tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Configuration.Generator.Models;
using Configuration.Generator.Shared.XmlModels;

namespace Configuration.Generator.Example
{
    public static class Program
    {
        public static void Main()
        {
            var compiler = new ConfigurationCompiler(new ConfigurationFormatter(), new ConfigurationParser());

            // Placeholder elements mark by Guid where the children of an AddItem go; p-engine sits
            // inside the Engine group box and p-main sits at the top level.
            var baseRoot = XElement.Parse(@"
<ViewConfiguration Name=""Features"">
  <!-- the software versions add their controls at the placeholders -->
  <GroupBox Guid=""g-engine"" Label=""Engine"">
    <Placeholder Guid=""p-engine"" />
  </GroupBox>
  <Placeholder Guid=""p-main"" />
</ViewConfiguration>");
            // Modes is the collection that version 1.0's DropDownList names in its Collection
            // attribute.
            var collectionsRoot = XElement.Parse(@"
<Collections>
  <CollectionConfiguration Name=""Modes"" CollectionType=""Byte"">
    <CollectionItem Value=""0"" Text=""Off"" />
    <CollectionItem Value=""1"" Text=""On"" />
  </CollectionConfiguration>
</Collections>");
            var listsRoot = XElement.Parse(@"
<Lists>
  <ListConfiguration Name=""Zones"" ListType=""UInt16"" />
</Lists>");
            var softwares = new List<Software>
            {
                new Software
                {
                    Version = new Version(1, 0),
                    Root = XElement.Parse(@"
<Software>
  <AddItem Guid=""p-main"">
    <DropDownList Guid=""g-mode"" ParameterId=""101"" Label=""Mode"" Collection=""Modes"" />
    <TextBox Guid=""g-legacy"" ParameterId=""102"" Label=""Legacy"" ParameterType=""String"" />
  </AddItem>
  <AddItem Guid=""p-engine"">
    <NumberInput Guid=""g-speed"" ParameterId=""103"" Label=""Speed"" ParameterType=""UInt8"" />
  </AddItem>
</Software>")
                },
                new Software
                {
                    Version = new Version(1, 1),
                    DiffFor = new Version(1, 0),
                    Root = XElement.Parse(@"
<Software>
  <AddItem Guid=""p-main"">
    <List Guid=""g-zones"" ParameterId=""104"" Label=""Zones"" List=""Zones"" />
  </AddItem>
  <AddItem Guid=""p-main"" HwVersion=""FMB2"">
    <TextBox Guid=""g-other"" ParameterId=""105"" Label=""Only on FMB2"" />
  </AddItem>
  <RemoveItem Guid=""g-legacy"" />
  <ModifyItem Guid=""g-engine"">
    <Modify>
      <NumberInput Guid=""g-speed"" ParameterId=""103"" Label=""Max speed"" ParameterType=""UInt16"" />
    </Modify>
  </ModifyItem>
</Software>")
                }
            };

            var validSoftwares = compiler.FilterValidSoftwares(softwares, new Version(1, 1), new Version(1, 0));
            // Items are matched against hardware FMB1 and spec id 1; under ConfigurationParser's
            // rule, the 1.1 AddItem marked HwVersion FMB2 does not apply to FMB1.
            var (addItems, removeItems) = compiler.CollectAddRemoveItems(validSoftwares, "FMB1", 1);
            var modifyItems = compiler.CollectModifyItems(validSoftwares, "FMB1", 1);

            var guidElements = baseRoot.Descendants().Where(e => e.Attribute("Guid") != null).ToList();
            // Appending the added elements lets RemoveElements and ModifyElements, which receive
            // only this list, reach controls that exist only through adds, such as g-legacy.
            guidElements.AddRange(compiler.AddElements(guidElements, addItems));
            compiler.RemoveElements(guidElements, removeItems);
            compiler.ModifyElements(guidElements, modifyItems);
            compiler.AddCollectionsAndLists(baseRoot, collectionsRoot, listsRoot);
            compiler.RemovePlaceholdersAndComments(baseRoot);
            compiler.AddHeaderElements(baseRoot, "1.1", "Example", "FMB1", "FMB120", 1);

            Console.WriteLine(baseRoot);

            var view = (ViewConfiguration) new XmlSerializer(typeof(ViewConfiguration)).Deserialize(baseRoot.CreateReader());
            PrintControls(view.UiControls, "");
        }

        /// <summary>
        /// Prints each control and then its nested controls, indenting two more spaces per level.
        /// </summary>
        private static void PrintControls(IEnumerable<UiControl> controls, string indent)
        {
            foreach (var control in controls)
            {
                Console.WriteLine($"{indent}{control.GetType().Name}: ParameterId {control.ParameterId}, " +
                                  $"ParameterType {control.ParameterType}");
                PrintControls(control.NestedControls, indent + "  ");
            }
        }
    }
}
