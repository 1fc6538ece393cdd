/*
 * Checks how XmlSerializer maps configuration XML onto the shared model classes. The tests cover
 * controls chosen by element name, attributes renamed or defaulted, and parameter types taken from
 * child configurations. They also cover presets, thresholds, lock settings, and the comparer that
 * treats IoItems with equal IoId as equal. Each test deserializes an inline XML string through
 * Read and checks the typed result.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Configuration.Generator.Enums;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using Configuration.Generator.Shared.XmlModels.Comparers;
using Configuration.Generator.Shared.XmlModels.Presets;
using Configuration.Generator.Shared.XmlModels.UiControls;
using Xunit;

namespace Configuration.Generator.Tests
{
    public class XmlModelsTests
    {
        /// <summary>
        /// Builds a new XmlSerializer for T on each call; if the root element does not match what T
        /// expects, Deserialize throws.
        /// </summary>
        private static T Read<T>(string xml)
        {
            return (T) new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        [Fact]
        public void ViewConfigurationReadsControlsByElementName()
        {
            var view = Read<ViewConfiguration>(@"
<ViewConfiguration Name=""Main"" Orientation=""Horizontal"">
  <GroupBox Label=""Engine"">
    <NumberInput ParameterId=""11"" Increment=""0.5"" TextWrap=""Wrap"" />
    <TableControl ParameterId=""12"">
      <Column Name=""Speed""><TextBox ParameterId=""13"" /></Column>
      <Column Name=""Mode""><DropDownList ParameterId=""14"" /></Column>
    </TableControl>
  </GroupBox>
  <DropDownList ParameterId=""21""><CollectionConfiguration CollectionType=""Byte"" /></DropDownList>
  <List ParameterId=""22""><ListConfiguration ListType=""UInt16"" /></List>
  <List ParameterId=""23"" ParameterType=""Int32""><ListConfiguration ListType=""UInt16"" /></List>
  <EcoCalculator AccelerationId=""31"">
    <EcoDrivingParameters DefaultDriveType=""2"">
      <WeightParameter DefaultWeight=""1500"" MinWeight=""500"" MaxWeight=""40000"" WeightIncrement=""100"" />
      <PowerParameter DefaultPower=""90"" MinPower=""10"" MaxPower=""600"" PowerIncrement=""5"" />
    </EcoDrivingParameters>
  </EcoCalculator>
</ViewConfiguration>");

            Assert.Equal(Orientation.Horizontal, view.Orientation);
            // The element names pick the concrete types, with EcoCalculator giving a
            // CalculatorModel.
            Assert.Equal(new[] { typeof(GroupBox), typeof(DropDownList), typeof(List), typeof(List), typeof(CalculatorModel) },
                view.UiControls.Select(c => c.GetType()));

            var group = view.UiControls[0];
            var number = Assert.IsType<NumberInput>(group.NestedControls[0]);
            Assert.Equal(0.5, number.Increment);
            Assert.Equal(TextWrapping.Wrap, number.TextWrap);
            var table = Assert.IsType<TableControl>(group.NestedControls[1]);
            // TableControl sets neither Increment nor TextWrap, so they read as 1 and NoWrap.
            Assert.Equal(1, table.Increment);
            Assert.Equal(TextWrapping.NoWrap, table.TextWrap);
            // Columns keep document order, and each column holds its own nested controls.
            Assert.Equal(new[] { "Speed", "Mode" }, table.Columns.Select(c => c.Name));
            Assert.IsType<DropDownList>(table.Columns[1].UiControls.Single());
            Assert.Equal(14, table.Columns[1].UiControls[0].ParameterId);

            // ParameterType comes from the child's CollectionType or ListType unless the element
            // sets ParameterType itself, as the third List does with Int32.
            Assert.Equal("Byte", view.UiControls[1].ParameterType);
            Assert.Equal("UInt16", view.UiControls[2].ParameterType);
            Assert.Equal("Int32", view.UiControls[3].ParameterType);

            var parameters = ((CalculatorModel) view.UiControls[4]).EcoDrivingParameters;
            // DefaultDriveType fills DriveType, and DefaultWeight fills Weight through the
            // attribute name set on VehicleWeightParameter.
            Assert.Equal(2, parameters.DriveType);
            Assert.Equal(new[] { 1500, 500, 40000, 100 }, new[] { parameters.WeightParameter.Weight,
                parameters.WeightParameter.MinWeight, parameters.WeightParameter.MaxWeight,
                parameters.WeightParameter.WeightIncrement });
            // DefaultPower likewise fills Power.
            Assert.Equal(90, parameters.PowerParameter.Power);
        }

        [Fact]
        public void PresetsThresholdsAndTstLocksAreRead()
        {
            // Name is read from a child element, while Cell, Changes and Parameter carry their
            // data in attributes; the two Cells keep document order.
            var preset = Read<PresetRoot>(@"
<PresetRoot>
  <Preset Id=""3"">
    <Name>City</Name>
    <Cell Row=""1"" Column=""2"" Value=""50"" />
    <Cell Row=""2"" Column=""2"" Value=""90"" />
    <Changes Message=""Speed limits set""><Parameter Id=""101"" ToValue=""50"" /></Changes>
  </Preset>
</PresetRoot>").Preset;
            Assert.Equal("City", preset.Name);
            Assert.Equal(new[] { "50", "90" }, preset.Cells.Select(c => c.Value));
            Assert.Equal("Speed limits set", preset.Changes.Message);
            Assert.Equal("50", preset.Changes.Parameters.Single(p => p.Id == 101).ToValue);

            var threshold = Read<ThresholdConfiguration>(
                @"<ThresholdConfiguration StartId=""100"" Offset=""2"" Increment=""0.1"" Min=""-5"" Max=""5"" Units=""V"" />");
            Assert.Equal(100, threshold.StartId);
            // Min is read as a decimal, so -5 compares equal to -5m.
            Assert.Equal(-5m, threshold.Min);
            Assert.Equal("V", threshold.Units);

            var tstLock = Read<TstLockConfiguration>(
                @"<TstLockConfiguration LockCount=""4"" ParameterStartId=""200"" Collection=""Locks"">
                    <CollectionConfiguration CollectionType=""Byte"" />
                  </TstLockConfiguration>");
            Assert.Equal(4, tstLock.LockCount);
            // The nested CollectionConfiguration is read as its own object with its own
            // CollectionType.
            Assert.Equal("Byte", tstLock.CollectionConfiguration.CollectionType);
        }

        [Fact]
        public void IoItemComparerByIdDropsRepeatedIds()
        {
            var items = new[] { new IoItem { IoId = 1 }, new IoItem { IoId = 2 }, new IoItem { IoId = 1 } };

            // Distinct keeps the first item for each IoId, so the second IoId 1 is dropped and the
            // order 1, 2 remains.
            Assert.Equal(new[] { 1, 2 }, items.Distinct(new IoItemComparerById()).Select(i => i.IoId));
        }
    }
}
