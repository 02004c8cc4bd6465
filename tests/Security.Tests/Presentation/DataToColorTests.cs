/*
 * Checks Datamap's range editing, colour lookup, saving and loading, and geology breaks, plus the
 * seeding and saving of DiscreteColorPalette, all on maps built in code. Each test builds a map
 * with CreateDatamap or CreateDatamapFromAvs and usually calls ResetToDefault for a three-range
 * start. It then compares range bounds through the Bounds helper. Log maps are checked by their
 * real-valued bounds, so each expected number is ten raised to a share of the exponent extents.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using TalteNix.Presentation.DataToColor;
using Xunit;

namespace Security.Tests.Presentation
{
    // Datamap's range editing, colours, saving and loading, geology breaks, and the categorical
    // palettes: the parts of DataToColor that reach no Dispatcher and no System.Windows.Media.Color.
    public class DataToColorTests
    {
        /// <summary>
        /// Flattens the ranges into min, max pairs in order, so N ranges give 2N numbers with each
        /// inner break appearing twice. Rounding to six places lets thirds and powers of ten
        /// compare exactly against written literals.
        /// </summary>
        private static double[] Bounds(Datamap map) =>
            map.Ranges.SelectMany(r => new[] { r.Minimum, r.Maximum }).Select(v => Math.Round(v, 6)).ToArray();

        // Splitting a range (AddRange, AddBreakCommand) blends colours through WPF's Color, so it
        // is followed through the code only; the other edits run here.
        [Fact]
        public void RangeEditingKeepsNeighboursInStep()
        {
            var map = Datamap.CreateDatamap(0, 100, false, false);
            Assert.Equal(new[] { 0.0, 100 }, Bounds(map));

            map.ResetToDefault();
            // On 0..100 the default breaks fall at 30 and 50, which are 0.3 and 0.5 of the extent.
            Assert.Equal(new[] { 0.0, 30, 30, 50, 50, 100 }, Bounds(map));
            Assert.True(map.IsDefault && map.Ranges[0].IsFirstValue && !map.Ranges[1].IsFirstValue);

            // Moving a break drags the neighbouring range's start with it.
            map.Ranges[0].Maximum = 10;
            // Range 1 now starts at 10 while its maximum of 50 is unchanged.
            Assert.Equal(new[] { 0.0, 10, 10, 50, 50, 100 }, Bounds(map));
            Assert.False(map.IsDefault);

            map.Invert();
            // Inverting mirrors the breaks about the extents: 100 - 50 = 50 and 100 - 10 = 90.
            Assert.Equal(new[] { 0.0, 50, 50, 90, 90, 100 }, Bounds(map));
            Assert.Equal(0, map.Ranges[0].MinColor.Hue);

            map.EvenlySpaceBreaksCommand.Execute(null);
            // Three ranges on 0..100 are spaced 100 / 3 apart, shown here after rounding to six
            // places.
            Assert.Equal(new[] { 0.0, 33.333333, 33.333333, 66.666667, 66.666667, 100 }, Bounds(map));

            // Deleting the last range extends the one before it to the top; null is ignored.
            map.DeleteRangeCommand.Execute(map.Ranges.Last());
            map.DeleteRangeCommand.Execute(null);
            // The null delete leaves the two remaining ranges untouched.
            Assert.Equal(new[] { 0.0, 33.333333, 33.333333, 100 }, Bounds(map));

            // A range collapsed onto the bottom stays collapsed when the map is rescaled, and is trimmed.
            map.Ranges[0].Maximum = 0;
            // Before the rescale the bounds read 0, 0, 0, 100.
            map.ScaleToNewExtents(0, 10, false);
            Assert.Equal(new[] { 0.0, 10 }, Bounds(map));

            map.SetExtents(1, 3, true);
            // With Log set, extents 1..3 are exponents, so Minimum and Maximum read back as 10^1
            // and 10^3.
            Assert.Equal((10.0, 1000.0, true), (map.Minimum, map.Maximum, map.Log));
        }

        [Fact]
        public void LogMapsSplitInDecadesAndReadExponents()
        {
            var map = Datamap.CreateDatamapFromAvs(0, 4, true, false);
            // The extents 0..4 are exponents, giving data limits of 10^0 and 10^4.
            Assert.Equal((1.0, 10000.0), (map.DataMin, map.DataMax));

            map.ResetToDefault();
            // The default breaks sit at 0.3 and 0.5 of the exponent span 0..4: 10^1.2 ≈ 15.848932
            // and 10^2 = 100.
            Assert.Equal(new[] { 1.0, 15.848932, 15.848932, 100, 100, 10000 }, Bounds(map));

            map.EvenlySpaceBreaksCommand.Execute(null);
            // The even breaks fall at exponents 4/3 and 8/3: 10^1.333… ≈ 21.544347 and 10^2.666… ≈
            // 464.158883.
            Assert.Equal(new[] { 1.0, 21.544347, 21.544347, 464.158883, 464.158883, 10000 }, Bounds(map));

            // Rescaling between log and linear extents keeps each break's share of the scale.
            map.ScaleToNewExtents(0, 300, false);
            // Thirds of the exponent scale become thirds of 0..300.
            Assert.Equal(new[] { 0.0, 100, 100, 200, 200, 300 }, Bounds(map));
            map.ScaleToNewExtents(1, 1000, true);
            // Thirds of the exponent span 0..3 give 10^1 and 10^2.
            Assert.Equal(new[] { 1.0, 10, 10, 100, 100, 1000 }, Bounds(map));

            // By default a log map reads the value as an exponent.
            Assert.Equal(map.GetColor(1000, Datamap.DataProcessingType.ValueIsReal), map.GetColor(3));
            // The default processing type and ValueIsLog agree, and log10(1000) = 3 matches the
            // real value above.
            Assert.Equal(map.GetColor(3), map.GetColor(3, Datamap.DataProcessingType.ValueIsLog));
        }

        [Fact]
        public void GetColorBlendsAcrossTheRanges()
        {
            // A fresh map holds a single range, so its two hues span the whole scale.
            var map = Datamap.CreateDatamap(0, 100, false, false);
            map.Ranges[0].MinColor.Hue = 240;
            map.Ranges[0].MaxColor.Hue = 0;

            var low = map.GetColor(0);
            var high = map.GetColor(100);
            // With hue 240 at the bottom and 0 at the top, the ends come out blue and red. The
            // messages print the channels when an assertion fails.
            Assert.True(low.Blue > 200 && low.Red < 50, $"{low.Red},{low.Green},{low.Blue}");
            Assert.True(high.Red > 200 && high.Blue < 50, $"{high.Red},{high.Green},{high.Blue}");

            // Values outside the scale are clamped to its ends.
            Assert.Equal(low, map.GetColor(-50));
            Assert.Equal(high, map.GetColor(500));
        }

        [Fact]
        public void XmlHoldsRangesAbsoluteOrRelative()
        {
            var map = Datamap.CreateDatamap(20, 60, false, false);
            // 20..60 with the default breaks gives absolute bounds of 20, 32, 40 and 60.
            map.ResetToDefault();

            var absolute = XDocument.Parse(map.SaveToXmlString()).Root;
            Assert.Equal("False", (string)absolute.Attribute("Log"));
            var ranges = absolute.Element("Ranges").Elements().ToList();
            Assert.Equal(new[] { "range0", "range1", "range2" }, ranges.Select(r => r.Name.LocalName));
            // 20 + 0.3 × 40 = 32 and 20 + 0.5 × 40 = 40.
            Assert.Equal(new[] { 20.0, 32, 40, 60 }, new[] { (double)ranges[0].Element("min"), (double)ranges[0].Element("max"), (double)ranges[1].Element("max"), (double)ranges[2].Element("max") });
            Assert.Equal(238, (double)ranges[0].Element("minColor").Element("H"));

            var relative = XDocument.Parse(map.SaveToXmlString(saveRelative: true)).Root.Element("Ranges").Elements().ToList();
            // Relative files store bounds as shares of the extents, rounded here to absorb
            // floating error in 12 / 40.
            Assert.Equal(new[] { 0.0, 0.3, 0.5, 1 }, new[] { (double)relative[0].Element("min"), (double)relative[0].Element("max"), (double)relative[1].Element("max"), (double)relative[2].Element("max") }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void SavedDatamapsLoadBackFromXmlAndJson()
        {
            var map = Datamap.CreateDatamap(20, 60, false, false);
            map.ResetToDefault();
            // A changed hue proves colours, not just bounds, survive the round trip.
            map.Ranges[2].MaxColor.Hue = 90;
            string xml = map.SaveToXmlString(), json = map.SaveToJsonString();

            // Each loader fills a fresh map with the same 20..60 extents, so the absolute bounds
            // must match exactly.
            foreach (Action<Datamap> load in new Action<Datamap>[] { m => m.LoadFromXmlString(xml), m => m.LoadFromJsonString(json) })
            {
                var loaded = Datamap.CreateDatamap(20, 60, false, false);
                load(loaded);
                Assert.Equal(Bounds(map), Bounds(loaded));
                Assert.Equal(map.Ranges.Select(r => (r.MinColor.Hue, r.MaxColor.Hue)), loaded.Ranges.Select(r => (r.MinColor.Hue, r.MaxColor.Hue)));
            }

            // A relative file is fitted into the extents of the map that loads it.
            var wider = Datamap.CreateDatamap(0, 200, false, false);
            wider.LoadFromJsonString(map.SaveToJsonString(saveRelative: true));
            // The shares 0.3 and 0.5 of 0..200 give breaks at 60 and 100.
            Assert.Equal(new[] { 0.0, 60, 60, 100, 100, 200 }, Bounds(wider));
        }

        [Fact]
        public void GeologyBreaksBandEachWholeNumberAndOnlyOnWholeExtents()
        {
            var palette = new DiscreteColorPalette("rocks", 7, 0.1);
            palette.Subsets.Add(new DiscretePaletteSubset(palette.Rand, 1, 0.0, 0.5, 0.5, 1, 0.5, 1));
            var map = Datamap.CreateDatamap(5, 8, false, false);
            map.GenerateGeologyBreaksFromPalette(palette);
            // Extents 5..8 cover the whole numbers 5, 6, 7 and 8. Each gets a band reaching half a
            // unit either side, clipped to the extents, so there are four ranges.
            Assert.Equal(new[] { 5.0, 5.5, 5.5, 6.5, 6.5, 7.5, 7.5, 8 }, Bounds(map));
            Assert.True(map.SolidColorBreaks);

            // Either end off a whole number leaves the map with its single original range.
            foreach (var (min, max) in new[] { (5.0, 8.5), (-2.5, 1.0) })
            {
                var uneven = Datamap.CreateDatamap(min, max, false, false);
                uneven.GenerateGeologyBreaksFromPalette(palette);
                Assert.Equal(new[] { min, max }, Bounds(uneven));
            }
        }

        [Fact]
        public void PalettesRepeatPerSeedAndSaveRampsAsNumbers()
        {
            // The same seed and subsets are built twice to check that draws repeat.
            DiscreteColorPalette Make(int seed)
            {
                var palette = new DiscreteColorPalette("rocks", seed, 0.1);
                palette.Subsets.Add(new DiscretePaletteSubset(palette.Rand, 1, 0.0, 0.5, 0.5, 1, 0.5, 1));
                palette.Subsets.Add(new DiscretePaletteSubset(palette.Rand, 3, 0.5, 1, 0.5, 1, 0.5, 1, ColorRampParameter.Hue));
                return palette;
            }

            // Draws count colours and joins their HSV parts into one comparable string.
            string Draw(DiscreteColorPalette palette, int count) =>
                string.Join(";", Enumerable.Range(0, count).Select(_ => palette.GetColor()).Select(c => $"{c.Hue},{c.Saturation},{c.Value}"));

            var first = Make(7);
            var drawn = Draw(first, 5);
            Assert.Equal(drawn, Draw(Make(7), 5));
            // ResetSeed restarts the sequence, so the same five colours come back.
            first.ResetSeed();
            Assert.Equal(drawn, Draw(first, 5));
            first.ChangeSeed(8);
            Assert.NotEqual(drawn, Draw(first, 5));

            // Unmixed draws ramp: position 1 lands in the heavier Hue subset at its top hue.
            Assert.Equal(1, Make(7).GetColor(false, 1.0).Hue);
            // No subsets: an unset colour.
            Assert.Equal(0, new DiscreteColorPalette("empty", 1, 0).GetColor().Hue);

            var json = JObject.Parse(first.SaveToJsonString());
            Assert.Equal(8, (int)json["Seed"]);
            // Each subset saves its ramp type as a number, and the Hue subset saves as 2.
            Assert.Equal(new[] { 0, 2 }, json["PaletteSubsets"].Select(s => (int)s["RampType"]));
        }
    }
}
