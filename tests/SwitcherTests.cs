using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Switcher;
using Components.UI.Switcher.SimulatedInputNS;
using Components.UI.VideoControls.Interfaces;
using Xunit;

namespace FrontEnd.Tests
{
    public class SwitcherTests
    {
        // M/E state as XML: a change names its path, as the pane's change table keys it, and the
        // full XML carries the new value.
        [Fact]
        public void MEStateChangeReportsItsPathAndReachesTheXml()
        {
            var me = new SimulatedInputME(3, "cam1", "cam2", "cam3", "cam4", "k1", "k2", "k3", "k4", "black");
            var changes = new List<AttributeChangedEventArgs>();
            me.AttributeChanged += (s, e) => changes.Add(e);

            me.overlay[1].tbar.position = 0.5;
            me.source_b.source = "ddr1";

            Assert.Equal(new[] { "simulated_input.overlay#1.tbar.position", "simulated_input.source_b.source" }, changes.Select(c => c.attrChgd));
            Assert.Equal(0.5, changes[0].NewValue);
            XElement xml = me.ToXElement();
            Assert.Equal("3", (string)xml.Attribute("simulated_input_number"));
            Assert.Equal("ddr1", (string)xml.Element("source_b").Attribute("source"));
            XElement dsk2 = xml.Elements("overlay").Single(o => (string)o.Attribute("z_order_position") == "1");
            Assert.Equal(0.5, (double)dsk2.Element("tbar").Attribute("position"));
        }

        // A silent set changes the value but is marked so it stays out of the change message.
        [Fact]
        public void SilentSetIsMarked()
        {
            var main = new SimulatedInputMain("cam1", "cam2", "k1", "k2", "k3", "k4", "black");
            string path = null;
            main.AttributeChanged += (s, e) => path = e.attrChgd;

            main.tbar.positionSilent = "0.25";

            Assert.Equal("simulated_input.tbar.position_silent", path);
            Assert.Equal("0.25", main.tbar.position);
        }

        // Fade to black is the overlay after the keyers, so with two keyers it sits at z-order 2,
        // where the pane's change table looks for it.
        [Fact]
        public void FadeToBlackFollowsTheKeyersThatExist()
        {
            var main = new SimulatedInputMain("cam1", "cam2", "k1", "k2", null, null, "black");

            Assert.Equal(3, main.overlay.Count);
            Assert.Equal("black", main.overlay[2].source);
            Assert.Equal(2, main.overlay[2].z_order_position);
        }

        // Inputs: the button order keeps each page's ids in document order; a slot with no id
        // still takes a button place, and the first page's size sets the buttons per page.
        [Fact]
        public void ButtonOrderIsPerPageAndBlankSlotsCount()
        {
            var cfg = XElement.Parse("<order number_of_pages='2'><page><column id='cam1'/><column/><column id='black'/></page><page><column id='ddr1'/></page></order>");

            InputConfiguration.SetupInputSwitcherBtnOrder(cfg);

            Assert.Equal(2, SwitcherInputs.NumberOfPages);
            Assert.Equal(3, SwitcherInputs.NumberOfButtonsPerPages);
            Assert.Equal(new[] { "cam1", "black" }, SwitcherInputs.ListOfInputSwitcherBtnOrder[0]);
            Assert.Equal(new[] { "ddr1" }, SwitcherInputs.ListOfInputSwitcherBtnOrder[1]);
        }

        // Comp bins: clearing a slot empties it and tells listeners "Clear" (the M/E then deletes
        // the slot's memory preset); a rename is heard as "Alias".
        [Fact]
        public void ClearingACompSlotEmptiesItAndIsHeard()
        {
            var slot = new CompDataItem("switcher") { Index = 3, Filename = "comp.xml", ThumbnailFile = "comp.png", Status = CompDataItem.CompItemStatus.New };
            var heard = new List<string>();
            slot.PropertyChanged += (s, e) => heard.Add(e.PropertyName);

            slot.Alias = "Wide";
            slot.Clear();

            Assert.Equal(string.Empty, slot.Filename);
            Assert.Equal(CompDataItem.CompItemStatus.Empty, slot.Status);
            Assert.Equal("Alias", heard.First());
            Assert.Equal("Clear", heard.Last());
        }
    

        // The main M/E's program source set silently (a reply from the engine) is marked so it
        // stays out of the outgoing change message.
        [Fact]
        public void MainSourceSetSilentlyIsMarked()
        {
            IMASimulatedInput main = new SimulatedInputMain("cam1", "cam2", "k1", "k2", "k3", "k4", "black");
            string path = null;
            main.AttributeChanged += (s, e) => path = e.attrChgd;

            main.main_source_Silent = "ddr1";

            Assert.Equal("simulated_input.main_source_silent", path);
            Assert.Equal("ddr1", main.main_source);
        }

        // Compositions: keyers and rows apply to comps until switched off; closing the comp bin
        // mid-way aborts the composition.
        [Fact]
        public void CompositionApplyFlagsAndAbort()
        {
            var comps = new Compositions(null);

            comps.SetDskApplyToComp(2, false);
            comps.CompStart();
            comps.CompAbort();

            Assert.True(comps.GetDskApplyToComp(1));
            Assert.False(comps.GetDskApplyToComp(2));
            Assert.True(comps.GetRowApplyToComp(4));
            Assert.Equal(CompositionEventArgs.CompositionAction.Abort, comps.CompositionActinStatus);
        }

        // Output names: an output is "MIX n" (the crosspoint id of index n - 1) until the output
        // panel renames it, and a rename is heard by the titles bound to it.
        [Fact]
        public void OutputIsMixNUntilRenamed()
        {
            Assert.Equal("MIX 7", OutputList.GetDisplayName(6));
            OutputListItem output = OutputList.Instance[6];
            string heard = null;
            output.PropertyChanged += (s, e) => heard = e.PropertyName;

            output.DisplayName = "Stage";

            Assert.Equal(6, output.Index);
            Assert.Equal("DisplayName", heard);
            Assert.Equal("Stage", OutputList.GetDisplayName(6));
        }

        // The M/E states are keyed by the type parsed from each simulated-input column's id (upper-cased
        // by the column list) and from each pane's upper-cased layer name; a pane meets the state of
        // the column it drives. (Column and SimulatedInputData need the switcher's WPF statics.)
        [Fact]
        public void ColumnIdsAndPaneNamesParseIntoOneStateKey()
        {
            var columns = new[] { "DDR1", "DDR8", "V1", "V8", "PREVIEW", "PREVIZ", "ME_PREVIEW", "ME_FOLLOW", "WEB_FOLLOW" }
                .Select(id => (eSimInpDataType)Enum.Parse(typeof(eSimInpDataType), id)).ToList();

            Assert.Equal(columns.Count, columns.Distinct().Count());
            Assert.Equal(eSimInpDataType.V8, Enum.Parse(typeof(eSimInpDataType), eLayerPrefix.v8.ToString().ToUpper()));
        }
    }
}
