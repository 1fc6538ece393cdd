/*
 * Exercises ConfigurationCompiler step by step on small inline XML trees, with the compiler built
 * over the shown ConfigurationFormatter and ConfigurationParser. Each test calls one or a few
 * compiler steps and checks the resulting tree: version chains and item filtering, filling in
 * collections, lists and templates, hardware and spec filtering, duplicate removal, add, remove
 * and modify items, and the final cleanup with header. Each test builds its own XML, and xUnit
 * creates a new class instance for every test, so the compiler field carries no state from one
 * test to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Configuration.Generator.Exceptions;
using Configuration.Generator.Models;
using Xunit;

namespace Configuration.Generator.Tests
{
    public class ConfigurationCompilerTests
    {
        private readonly ConfigurationCompiler _compiler =
            new ConfigurationCompiler(new ConfigurationFormatter(), new ConfigurationParser());

        /// <summary>
        /// Collects every descendant with a Guid attribute, the target list that AddElements,
        /// RemoveElements and ModifyElements take.
        /// </summary>
        private static List<XElement> GuidElements(XContainer root)
        {
            return root.Descendants().Where(e => e.Attribute("Guid") != null).ToList();
        }

        /// <summary>
        /// An element without a Guid yields null here, which would then show up in the asserted
        /// sequences.
        /// </summary>
        private static IEnumerable<string> Guids(IEnumerable<XElement> elements)
        {
            return elements.Select(e => (string) e.Attribute("Guid"));
        }

        [Fact]
        public void VersionChainCollectsItemsForHardwareVersionAndSpecId()
        {
            // DiffFor links 1.1 to 1.0 and 2.0 to 1.1; items without HwVersion or SpecId apply to
            // any hardware and spec, because ConfigurationParser.Applies counts a missing
            // attribute as a match.
            var softwares = new List<Software>
            {
                new Software { Version = new Version(1, 0), Root = XElement.Parse(
                    @"<Software><AddItem Guid=""a1"" /><AddItem Guid=""a-fmb2"" HwVersion=""FMB2"" />
                      <ModifyItem Guid=""m1"" SpecId=""5"" /></Software>") },
                new Software { Version = new Version(1, 1), DiffFor = new Version(1, 0), Root = XElement.Parse(
                    @"<Software><AddItem Guid=""a2"" HwVersion=""FMB1"" SpecId=""5"" /><AddItem Guid=""a-spec6"" SpecId=""6"" />
                      <RemoveItem Guid=""r1"" /><ModifyItem Guid=""m-spec6"" SpecId=""6"" /></Software>") },
                new Software { Version = new Version(2, 0), DiffFor = new Version(1, 1), Root = XElement.Parse(
                    @"<Software><AddItem Guid=""a3"" /></Software>") }
            };

            // With 1.1 and 1.0 the chain is expected to hold 1.0 and 1.1 only, in that order,
            // leaving 2.0 out.
            var valid = _compiler.FilterValidSoftwares(softwares, new Version(1, 1), new Version(1, 0));
            var (addItems, removeItems) = _compiler.CollectAddRemoveItems(valid, "FMB1", 5);

            Assert.Equal(new[] { new Version(1, 0), new Version(1, 1) }, valid.Select(s => s.Version));
            // For FMB1 and spec 5, a1 has no filter and a2 matches both attributes, while a-fmb2
            // fails on HwVersion and a-spec6 fails on SpecId.
            Assert.Equal(new[] { "a1", "a2" }, Guids(addItems));
            Assert.Equal(new[] { "r1" }, Guids(removeItems));
            // m1 stays for its SpecId 5; m-spec6 is dropped for SpecId 6.
            Assert.Equal(new[] { "m1" }, Guids(_compiler.CollectModifyItems(valid, "FMB1", 5)));

            // Each pair carries its own hardware version; with FMB2 on both, a-fmb2 now applies
            // and a2, tied to FMB1, does not.
            var pairs = new[]
            {
                new HardwareSoftwarePair { Software = softwares[0], HardwareVersion = "FMB2" },
                new HardwareSoftwarePair { Software = softwares[1], HardwareVersion = "FMB2" }
            };
            var pairItems = _compiler.CollectAddRemoveItems(pairs, 6);
            // With spec 6 the items come in pair order: a1 and a-fmb2 from 1.0, then a-spec6 from
            // 1.1.
            Assert.Equal(new[] { "a1", "a-fmb2", "a-spec6" }, Guids(pairItems.addItems));
            Assert.Equal(new[] { "r1" }, Guids(pairItems.removeItems));
        }

        [Fact]
        public void CollectionsListsAndTemplatesAreFilledIn()
        {
            // Modes names a collection and Zones a list; the second DropDownList reaches the list
            // through SourceBindToList, and Unknown names nothing.
            var baseRoot = XElement.Parse(@"
<Config>
  <DropDownList Collection=""Modes"" />
  <List List=""Zones"" />
  <DropDownList SourceBindToList=""Zones"" />
  <DropDownList Collection=""Unknown"" />
  <NumberInput IOTemplate=""Analog"" Label=""Own"" />
</Config>");
            var collectionsRoot = XElement.Parse(
                @"<Collections><CollectionConfiguration Name=""Modes"" CollectionType=""Byte""><CollectionItem Value=""1"" />
                  </CollectionConfiguration></Collections>");
            var listsRoot = XElement.Parse(@"<Lists><ListConfiguration Name=""Zones"" ListType=""UInt16"" /></Lists>");
            var templatesRoot = XElement.Parse(
                @"<Templates><IOTemplate Name=""Analog"" Label=""Template"" Units=""mV""><Thumb /></IOTemplate></Templates>");

            // Each control that names a definition gets a copy of that definition added as a
            // child.
            _compiler.AddCollectionsAndLists(baseRoot, collectionsRoot, listsRoot);
            _compiler.AddTemplates(baseRoot, templatesRoot);

            var controls = baseRoot.Elements().ToList();
            var collection = controls[0].Element("CollectionConfiguration");
            Assert.Equal("Byte", (string) collection.Attribute("CollectionType"));
            Assert.Single(collection.Elements("CollectionItem"));
            Assert.Equal("UInt16", (string) controls[1].Element("ListConfiguration").Attribute("ListType"));
            Assert.Equal("UInt16", (string) controls[2].Element("ListConfiguration").Attribute("ListType"));
            // A name without a definition is skipped, so the control is left with no children.
            Assert.Empty(controls[3].Elements());
            // Template merging keeps the control's own Label, adds the missing Units, never copies
            // Name, and adds copies of the template's children, so the template still holds its
            // one Thumb.
            Assert.Equal("Own", (string) controls[4].Attribute("Label"));
            Assert.Equal("mV", (string) controls[4].Attribute("Units"));
            Assert.Null(controls[4].Attribute("Name"));
            Assert.Single(controls[4].Elements("Thumb"));
            Assert.Single(templatesRoot.Descendants("Thumb"));
        }

        [Fact]
        public void CollectionItemsAreShownByHardwareAttributesAndSpecIds()
        {
            var baseRoot = XElement.Parse(@"
<Config>
  <CollectionItem HWAttribute=""BLE"" /><CollectionItem HWAttribute=""CAN"" />
  <CollectionItem OnlyForSpecs=""4, 5"" /><CollectionItem OnlyForSpecs=""6"" />
  <CollectionItem RemovedFromSpecs=""3, 5"" /><CollectionItem RemovedFromSpecs=""6"" />
  <Geozones><DoutList ItemsCount=""4"" /></Geozones>
</Config>");
            // The attribute list has spaces and an empty entry between commas, and it holds two
            // DOUT entries.
            var hardwareVersion = new HardwareVersion { Attributes = "DOUT1, DOUT2,,BLE" };

            _compiler.RemoveCollectionItemsByAttributes(baseRoot, hardwareVersion);
            _compiler.HideCollectionItemsBySpecIdAttributes(baseRoot, 5);
            _compiler.AdjustGeofencingDoutListCount(baseRoot, hardwareVersion);

            // BLE is in the list and CAN is not; for spec 5, OnlyForSpecs "4, 5" shows and "6"
            // hides, while RemovedFromSpecs "3, 5" hides and "6" shows.
            Assert.Equal(new[] { "true", "false", "true", "false", "false", "true" },
                baseRoot.Elements("CollectionItem").Select(e => (string) e.Attribute("Visible")));
            // ItemsCount 4 is expected to drop to 2 for this hardware.
            Assert.Equal("2", (string) baseRoot.Descendants("DoutList").Single().Attribute("ItemsCount"));
        }

        [Fact]
        public void FeaturesAndHardwareOptionsRemoveUnsupportedElements()
        {
            var baseRoot = XElement.Parse(@"
<Config>
  <A Feature=""1"" /><B Feature=""2"" />
  <C HardwareInformation=""gnss"" /><D HardwareInformation=""LTE"" /><E HardwareInformation="""" />
</Config>");

            // Feature 1 keeps A and drops B; the GNSS option keeps C although its value is written
            // gnss, drops D, and keeps E, whose value is empty.
            _compiler.RemoveElementsIfFeaturesDoNotMatch(baseRoot, new[] { 1 });
            _compiler.RemoveElementsIfHardwareOptionsDoNotMatch(baseRoot, new[] { "GNSS" });
            Assert.Equal(new[] { "A", "C", "E" }, baseRoot.Elements().Select(e => e.Name.LocalName));

            // With no options C goes too, while E, with its empty value, stays.
            _compiler.RemoveElementsIfHardwareOptionsDoNotMatch(baseRoot, new string[0]);
            Assert.Equal(new[] { "A", "E" }, baseRoot.Elements().Select(e => e.Name.LocalName));

            var invalid = XElement.Parse(@"<Config><A Feature=""x"" /></Config>");
            // A Feature that is not a number is expected to raise InvalidConfigurationException
            // carrying that same element.
            var exception = Assert.Throws<InvalidConfigurationException>(() =>
                _compiler.RemoveElementsIfFeaturesDoNotMatch(invalid, new[] { 1 }));
            Assert.Same(invalid.Element("A"), exception.Element);
        }

        [Fact]
        public void RemoveBaseDuplicatesKeepsTheLastUnlessEveryCopyIsConditional()
        {
            const string xml = @"
<Config>
  <NumberInput ParameterId=""1"" Label=""first"" /><NumberInput ParameterId=""1"" Label=""last"" />
  <TextBox ParameterId=""2"" VisibilityDependOnId=""7"" /><TextBox ParameterId=""2"" VisibilityDependOn=""x"" />
  <TextBox ParameterId=""1"" />
</Config>";
            // Both trees parse the same XML, so the two spec ids can be compared.
            var specOne = XElement.Parse(xml);
            var baseRoot = XElement.Parse(xml);

            // Spec id 1 is expected to keep all five elements.
            _compiler.RemoveBaseDuplicates(specOne, 1);
            _compiler.RemoveBaseDuplicates(baseRoot, 5);

            Assert.Equal(5, specOne.Elements().Count());
            // Under spec 5 the first NumberInput goes and the later one labelled last stays, and
            // the TextBox with ParameterId 1 stays too.
            Assert.Equal(new[] { "last", null, null, null },
                baseRoot.Elements().Select(e => (string) e.Attribute("Label")));
            // Both ParameterId 2 TextBoxes carry a visibility condition, one VisibilityDependOnId
            // and one VisibilityDependOn, and both stay.
            Assert.Equal(2, baseRoot.Elements("TextBox").Count(e => (string) e.Attribute("ParameterId") == "2"));
        }

        [Fact]
        public void AddItemsAreSimplifiedAddedAndRemoved()
        {
            // p1 holds a placeholder for p2, so the second item can nest into the first; missing
            // has no placeholder to go into.
            var addItems = new[]
            {
                XElement.Parse(@"<AddItem Guid=""p1""><GroupBox Guid=""g1""><Placeholder Guid=""p2"" /></GroupBox></AddItem>"),
                XElement.Parse(@"<AddItem Guid=""p2""><TextBox Guid=""t1"" /></AddItem>"),
                XElement.Parse(@"<AddItem Guid=""missing""><TextBox Guid=""t2"" /></AddItem>")
            };

            // Simplifying is expected to fold p2 into p1 with t1 placed before its placeholder,
            // and to work on copies, since addItems[0] still has no TextBox afterwards.
            var simplified = _compiler.SimplifyAddItems(addItems, false);
            Assert.Equal(new[] { "p1", "missing" }, Guids(simplified));
            Assert.Equal(new[] { "g1", "t1", "p2" }, Guids(simplified.First().Descendants()));
            Assert.Empty(addItems[0].Descendants("TextBox"));

            var baseRoot = XElement.Parse(@"<Config><Placeholder Guid=""p1"" /></Config>");
            var guidElements = GuidElements(baseRoot);
            // AddElements gets the unsimplified items and still fills placeholder p2 inside the
            // newly added g1; each addition goes before its placeholder, which stays, and t2 finds
            // no target.
            var added = _compiler.AddElements(guidElements, addItems);
            Assert.Equal(new[] { "g1", "p2", "t1" }, Guids(added));
            Assert.Equal(new[] { "g1", "t1", "p2", "p1" }, Guids(baseRoot.Descendants()));

            // The added elements join the target list so that the RemoveItem for t1 can find it.
            guidElements.AddRange(added);
            _compiler.RemoveElements(guidElements, new[] { XElement.Parse(@"<RemoveItem Guid=""t1"" />") });
            Assert.Equal(new[] { "g1", "p2", "p1" }, Guids(baseRoot.Descendants()));

            var templatesDoc = XDocument.Parse(@"<Templates><IOTemplate Guid=""t1"" /><IOTemplate Guid=""t3"" /></Templates>");
            // A RemoveItem without a Guid is expected to remove nothing and raise no error.
            _compiler.RemoveElementsFromTemplate(templatesDoc,
                new[] { XElement.Parse(@"<RemoveItem Guid=""t1"" />"), XElement.Parse("<RemoveItem />") });
            Assert.Equal(new[] { "t3" }, Guids(templatesDoc.Root.Elements()));
        }

        [Fact]
        public void ModifyElementsGivesEachTargetItsOwnChange()
        {
            var baseRoot = XElement.Parse(@"
<Config>
  <GroupBox Guid=""g1""><Label>old 1</Label><Note>kept</Note></GroupBox>
  <GroupBox Guid=""g2""><Label>old 2</Label></GroupBox>
</Config>");
            var modifyItems = new[]
            {
                XElement.Parse(@"<ModifyItem Guid=""g1""><Modify><Label>new 1</Label></Modify></ModifyItem>"),
                XElement.Parse(@"<ModifyItem Guid=""g2""><Modify><Label>new 2</Label><Units>V</Units></Modify></ModifyItem>")
            };

            // Each ModifyItem changes only its own target: the new Label replaces the old one and
            // moves to the end after Note, and Units, absent before, is appended.
            _compiler.ModifyElements(GuidElements(baseRoot), modifyItems);

            var boxes = baseRoot.Elements().ToList();
            Assert.Equal(new[] { "kept", "new 1" }, boxes[0].Elements().Select(e => e.Value));
            Assert.Equal(new[] { "new 2", "V" }, boxes[1].Elements().Select(e => e.Value));
        }

        [Fact]
        public void PlaceholdersAndCommentsGoAndHeaderIsAdded()
        {
            var baseRoot = XElement.Parse(
                @"<Config><!-- note --><GroupBox><Placeholder Guid=""p1"" /><TextBox /></GroupBox></Config>");
            var specOne = new XElement("Config");

            // The comment and the placeholder go, while the GroupBox and its TextBox stay.
            _compiler.RemovePlaceholdersAndComments(baseRoot);
            // Arguments come as version, title, hardware version, FM type and spec id, but the
            // header goes first in the order Version, HwVersion, Title, FmType, SpecId; with spec
            // id 1 no SpecId element is added.
            _compiler.AddHeaderElements(baseRoot, "1.1", "Title", "FMB1", "FMB120", 5);
            _compiler.AddHeaderElements(specOne, "1.1", "Title", "FMB1", "FMB120", 1);

            Assert.Equal(
                "<Config><Version>1.1</Version><HwVersion>FMB1</HwVersion><Title>Title</Title><FmType>FMB120</FmType>" +
                "<SpecId>5</SpecId><GroupBox><TextBox /></GroupBox></Config>",
                baseRoot.ToString(SaveOptions.DisableFormatting));
            Assert.Equal(new[] { "Version", "HwVersion", "Title", "FmType" },
                specOne.Elements().Select(e => e.Name.LocalName));
        }
    }
}
