/*
 * Maps numeric data to colors through an ordered list of DatamapRange segments over a data extent
 * held in DataMin and DataMax. Each segment spans a start and an end position and has its own
 * start and end HSV color. Ranges come from the constructor, ResetToDefault, AddRanges, AddRange
 * and the geology generators, or are read back from JSON or XML. EnforceExtents, ScaleToNewExtents
 * and the load methods then fit them to an extent. GetColor and CreateImage turn the ranges into
 * HueRange and ColorShiftPoint arrays for an HsvLegacyColormap, interpolated in Oklab or HSV and
 * in linear or log10 space. Minimum and Maximum are not stored but read from the first and last
 * range, so most methods need at least one range, and RaisePropertyChanged clears IsDefault
 * whenever a listener is attached.
 */
namespace TalteNix.Presentation.DataToColor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;

    using Colors;

    using static Colors.Interpolation;

    using TalteNix.Core.Annotations;

    using Newtonsoft.Json.Linq;

    using TalteNix.Wpf.Light.Mvvm;

    /// <summary>
    /// Handlers attached to PropertyChanged also decide whether edits clear IsDefault, because
    /// RaisePropertyChanged resets that flag only when a handler exists.
    /// </summary>
    public class Datamap : INotifyPropertyChanged
    {
        /// <summary>
        /// Tells GetColor whether its input is a base-10 exponent. ValueIsLog always raises 10 to
        /// the input, ValueIsLogWhenDatamapLog does so only while Log is set, and ValueIsReal uses
        /// the input unchanged.
        /// </summary>
        public enum DataProcessingType
        {
            ValueIsReal,
            ValueIsLog,
            ValueIsLogWhenDatamapLog
        }

        /// <summary>
        /// Tolerance the geology generators use to decide that Minimum and Maximum are whole
        /// numbers.
        /// </summary>
        private const double Epsilon = 1e-09;

        /// <summary>
        /// When true, ValueToPercentage, Invert, ResetToDefault, AddRanges, AddRange and
        /// EvenlySpaceBreaks space positions by their base-10 logarithm instead of linearly.
        /// </summary>
        private bool log;
        private bool perceptualColorspace;
        /// <summary>
        /// Backing list for Ranges, kept in ascending order of position; Minimum and Maximum are
        /// read from its first and last entries.
        /// </summary>
        private ObservableCollection<DatamapRange> ranges;
        /// <summary>
        /// fixedColorBreaks and solidColorBreaks are kept mutually exclusive by their property
        /// setters; AddRange writes this field directly to bypass that.
        /// </summary>
        private bool fixedColorBreaks;
        private bool solidColorBreaks;
        private bool isDefault;
        /// <summary>
        /// The data extent, separate from Minimum and Maximum, which live on the ranges themselves.
        /// </summary>
        private double dataMin;
        private double dataMax;

        /// <summary>
        /// Passes log twice, so when log is true the given extent is read as exponents: -1 and 2
        /// give DataMin 0.1 and DataMax 100.
        /// </summary>
        public static Datamap CreateDatamapFromAvs(double dataMin, double dataMax, bool log, bool perceptualColorspace)
        {
            return new Datamap(dataMin, dataMax, log, log, perceptualColorspace);
        }

        /// <summary>
        /// The extent is taken as real values even when log is true; log then affects only the
        /// interpolation.
        /// </summary>
        public static Datamap CreateDatamap(double dataMin, double dataMax, bool log, bool perceptualColorspace)
        {
            return new Datamap(dataMin, dataMax, log, false, perceptualColorspace);
        }

        /// <summary>
        /// Builds one range across the extent, hue 255 at its start and 0 at its end. That range is
        /// created from dataMin and dataMax as passed, before the power-of-ten conversion applied
        /// to the fields.
        /// </summary>
        private Datamap(double dataMin, double dataMax, bool logInterpolate, bool initializeAsLog = false, bool perceptualColorspace = true)
        {
            Log = logInterpolate;
            PerceptualColorspace = perceptualColorspace;
            // With initializeAsLog the arguments are exponents, so 2 becomes 100 here.
            this.dataMin = initializeAsLog ? Math.Pow(10, dataMin) : dataMin;
            this.dataMax = initializeAsLog ? Math.Pow(10, dataMax) : dataMax;
            ranges = new ObservableCollection<DatamapRange>();
            var first = new DatamapRange(this, dataMin, dataMax);
            first.MinColor.Hue = 255;
            first.MaxColor.Hue = 0;
            first.IsFirstValue = true;
            ranges.Add(first);

            // AddBreakCommand calls the parameterless AddRange, which splits the last range;
            // DeleteRangeCommand receives the range to remove as its parameter.
            AddBreakCommand = Command.CreateSync(AddRange);
            EvenlySpaceBreaksCommand = Command.CreateSync(EvenlySpaceBreaks);
            GenerateGeologyBreaksCommand = Command.CreateSync(GenerateGeologyBreaks);
            DeleteRangeCommand = Command.CreateSyncParam<DatamapRange>(DeleteRange);
            // Log and PerceptualColorspace above go through RaisePropertyChanged; IsDefault is set
            // after them so a new map starts out marked as default.
            IsDefault = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting DataMin or DataMax raises no PropertyChanged and moves no range; the Minimum and
        /// Maximum setters, EnforceExtents and SetExtents do that.
        /// </summary>
        public double DataMin
        {
            get { return dataMin; }
            set
            {
                if (!value.Equals(dataMin))
                {
                    dataMin = value;
                }
            }
        }

        public double DataMax
        {
            get { return dataMax; }
            set
            {
                if (!value.Equals(dataMax))
                {
                    dataMax = value;
                }
            }
        }

        /// <summary>
        /// IsDefault raises no notification. RaisePropertyChanged sets it to false on any change
        /// seen by a listener, so methods that want it true assign it after their last
        /// notification.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                if (!value.Equals(IsDefault))
                {
                    isDefault = value;
                }
            }
        }

        /// <summary>
        /// UI commands, assigned once in the constructor.
        /// </summary>
        public ICommand EvenlySpaceBreaksCommand { get; set; }

        public ICommand GenerateGeologyBreaksCommand { get; set; }

        public ICommand AddBreakCommand { get; set; }

        public ICommand DeleteRangeCommand { get; set; }

        /// <summary>
        /// Gets or sets the min relative value.
        /// </summary>
        public double Minimum
        {
            // Reads the start of the first range, or 0 with no ranges. The setter moves that start
            // and needs at least one range, since First throws on an empty list.
            get
            {
                return ranges.Any() ? ranges.First().Minimum : 0;
            }

            set
            {
                if (!value.Equals(Minimum))
                {
                    ranges.First().Minimum = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the max relative value.
        /// </summary>
        public double Maximum
        {
            // Reads the end of the last range. The setter compares against ranges.Last() directly,
            // so it throws on an empty list even when given 0.
            get
            {
                return ranges.Any() ? ranges.Last().Maximum : 0;
            }

            set
            {
                if (!value.Equals(ranges.Last().Maximum))
                {
                    ranges.Last().Maximum = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Exposes the live collection; callers that insert or remove through it must call nothing
        /// else, but IsFirstValue is refreshed only by methods that call UpdateRanges.
        /// </summary>
        public IList<DatamapRange> Ranges { get { return ranges; } }

        /// <summary>
        /// Turning this on switches SolidColorBreaks off first; turning it off leaves
        /// SolidColorBreaks alone. Only the true branch calls the other setter, and it passes
        /// false, so the two setters cannot recurse into each other without end. When on, the Sync
        /// methods copy colors across each break.
        /// </summary>
        public bool FixedColorBreaks
        {
            get { return fixedColorBreaks; }
            set
            {
                if (!value.Equals(fixedColorBreaks))
                {
                    if (value) SolidColorBreaks = false;

                    fixedColorBreaks = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// When on, CreateImage paints each range flat in its start color, and DeleteRange closes
        /// the gap left by a middle range.
        /// </summary>
        public bool SolidColorBreaks
        {
            get { return solidColorBreaks; }
            set
            {
                if (!value.Equals(solidColorBreaks))
                {
                    if (value) FixedColorBreaks = false;

                    solidColorBreaks = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Changing Log alone moves no break; ScaleToNewExtents converts positions between linear
        /// and log spacing.
        /// </summary>
        public bool Log
        {
            get { return log; }
            set
            {
                if (!value.Equals(log))
                {
                    log = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Selects Oklab instead of HSV as the ColorSpace for the colormap built in GetColor and
        /// CreateImage.
        /// </summary>
        public bool PerceptualColorspace
        {
            get { return perceptualColorspace; }
            set
            {
                if (!value.Equals(perceptualColorspace))
                {
                    perceptualColorspace = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets a bitmap source from a datamap json file
        /// </summary>
        public static BitmapSource LoadPreviewFromJson(string data)
        {
            // Reads Preview as a base64 string, which is how Json.NET writes the byte array stored
            // by SaveToJsonString, and decodes it with GDI+. Returns null when the string is empty
            // and, after a message box, on any exception.
            try
            {
                var imageBytes = JObject.Parse(data)["Preview"].Value<string>();

                if (!string.IsNullOrEmpty(imageBytes))
                {
                    using (var imgStream = new MemoryStream(System.Convert.FromBase64String(imageBytes)))
                    {
                        var image = new Bitmap(imgStream);

                        // The pixels are locked in the image's own format but handed to WPF as
                        // premultiplied 32-bit BGRA at 96 DPI, with the locked stride and a buffer
                        // size of stride times height.
                        var imgData = image.LockBits(
                            new Rectangle(0, 0, image.Width, image.Height),
                            ImageLockMode.ReadOnly,
                            image.PixelFormat);

                        var source = BitmapSource.Create(
                            imgData.Width,
                            imgData.Height,
                            96,
                            96,
                            System.Windows.Media.PixelFormats.Pbgra32,
                            null,
                            imgData.Scan0,
                            imgData.Stride * imgData.Height,
                            imgData.Stride);

                        // BitmapSource.Create runs before UnlockBits, so Scan0 still points at
                        // locked memory while it is read.
                        image.UnlockBits(imgData);

                        return source;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading datamap", ex.Message);
            }

            return null;
        }

        public void ClearRanges()
        {
            // The replacement is built before clearing because its colors come from the current
            // first and last range, so at least one range must exist. The result is one range from
            // DataMin to DataMax, from the old start color to the old end color, with solid mode
            // off.
            var firstRange = new DatamapRange(this);
            firstRange.Minimum = DataMin;
            firstRange.Maximum = DataMax;
            firstRange.MinColor.CopyFrom(Ranges.FirstOrDefault().MinColor);
            firstRange.MaxColor.CopyFrom(Ranges.LastOrDefault().MaxColor);

            SolidColorBreaks = false;
            Ranges.Clear();
            Ranges.Add(firstRange);
            UpdateRanges();

            // IsDefault is cleared before the notification; an empty property name tells WPF
            // bindings that every property may have changed.
            IsDefault = false;
            RaisePropertyChanged(string.Empty);
        }

        public void Invert()
        {
            // The mirrored ranges are collected in a separate list, so Minimum and Maximum, read
            // from the live first and last range, stay fixed while the loop runs.
            var newRange = new List<DatamapRange>();

            for (var i = 0; i < Ranges.Count; i++)
            {
                var oldRange = Ranges[i];
                var range = new DatamapRange(this);
                // Each range is mirrored in relative space, log-aware when Log is set, and its
                // colors are swapped. For a linear extent of 0..10, range 2..5 has positions 0.2
                // and 0.5 and becomes 5..8 (1 - 0.5 and 1 - 0.2).
                var oldMinPos = GetRelativePosition(oldRange.Minimum, Minimum, Maximum, Log);
                var oldMaxPos = GetRelativePosition(oldRange.Maximum, Minimum, Maximum, Log);

                range.Minimum = GetPositionFromRelative(1 - oldMaxPos, Minimum, Maximum, Log);
                range.Maximum = GetPositionFromRelative(1 - oldMinPos, Minimum, Maximum, Log);

                range.MinColor.CopyFrom(oldRange.MaxColor);
                range.MaxColor.CopyFrom(oldRange.MinColor);

                newRange.Add(range);
            }

            // Mirroring turns the ascending order into descending, so the list is reversed to
            // restore ascending order.
            newRange.Reverse();

            Ranges.Clear();

            foreach (var range in newRange)
            {
                Ranges.Add(range);
            }

            IsDefault = false;
            RaisePropertyChanged(string.Empty);
        }

        public void ResetToDefault()
        {
            // Preset of three joined ranges whose neighbouring ends share a hue, so the gradient
            // has no jump at either break.
            var rangeOne = new DatamapRange(this);
            rangeOne.Minimum = DataMin;
            // Breaks sit at 30% and 50% of the extent, measured in log space when Log. A linear
            // 0..100 gives 0..30, 30..50 and 50..100; a log 1..1000 gives breaks near 7.94
            // (10^0.9) and 31.6 (10^1.5). GetPositionFromRelative checks the old ranges' Minimum
            // and Maximum and returns 0 if they are equal.
            rangeOne.Maximum = GetPositionFromRelative(.3, DataMin, DataMax, Log);
            rangeOne.MinColor.Hue = 238;
            rangeOne.MinColor.Saturation = 1;
            rangeOne.MinColor.Value = 1;
            rangeOne.MaxColor.Hue = 169;
            rangeOne.MaxColor.Saturation = 1;
            rangeOne.MaxColor.Value = 1;

            var rangeTwo = new DatamapRange(this);
            rangeTwo.Minimum = rangeOne.Maximum;
            rangeTwo.Maximum = GetPositionFromRelative(.5, DataMin, DataMax, Log);
            rangeTwo.MinColor.Hue = 169;
            rangeTwo.MinColor.Saturation = 1;
            rangeTwo.MinColor.Value = 1;
            rangeTwo.MaxColor.Hue = 72;
            rangeTwo.MaxColor.Saturation = 1;
            rangeTwo.MaxColor.Value = 1;

            var rangeThree = new DatamapRange(this);
            rangeThree.Minimum = rangeTwo.Maximum;
            rangeThree.Maximum = DataMax;
            rangeThree.MinColor.Hue = 72;
            rangeThree.MinColor.Saturation = 1;
            rangeThree.MinColor.Value = 1;
            rangeThree.MaxColor.Hue = 0;
            rangeThree.MaxColor.Saturation = 1;
            rangeThree.MaxColor.Value = 1;

            SolidColorBreaks = false;
            Ranges.Clear();
            Ranges.Add(rangeOne);
            Ranges.Add(rangeTwo);
            Ranges.Add(rangeThree);
            UpdateRanges();

            // IsDefault is set after the notification, because RaisePropertyChanged clears it
            // whenever a listener is attached.
            RaisePropertyChanged(string.Empty);
            IsDefault = true;
        }

        public void ScaleToNewExtents(double min, double max, bool newIsLog)
        {
            // Builds the rescaled ranges in a new list so that Minimum and Maximum, read from the
            // live ranges, keep their old values for every iteration.
            var newRanges = new List<DatamapRange>();

            for (var i = 0; i < Ranges.Count; i++)
            {
                var range = Ranges[i];
                var newRange = new DatamapRange(this);

                // Same scale on both sides: the fraction is taken on raw values, also when both
                // are log. For old 0..10 and new 100..200, range 2..5 becomes 120..150.
                if ((newIsLog && Log) || (!newIsLog && !Log))
                {
                    var oldPortion = (Maximum - Minimum);
                    var newPortion = (max - min);

                    // Ends that sit exactly on the old extent snap to 0 and 1, so the outer ranges
                    // land exactly on min and max without rounding error.
                    var relativeMin = (range.Minimum == Minimum) ? 0 : ((range.Minimum - Minimum) / oldPortion);
                    var relativeMax = (range.Maximum == Maximum) ? 1 : ((range.Maximum - Minimum) / oldPortion);

                    newRange.Minimum = min + (relativeMin * newPortion);
                    newRange.Maximum = min + (relativeMax * newPortion);
                }
                else if (newIsLog && !Log)
                {
                    // Linear to log: a fraction f becomes min × 10^(f × decades). With min 1 and
                    // max 1000 (3 decades), f = 0.5 gives about 31.6 and f = 1 gives 1000.
                    var old = Maximum - Minimum;
                    var newSpan = Math.Log10(max) - Math.Log10(min);

                    var relativeMin = (range.Minimum == Minimum) ? 0 : (range.Minimum - Minimum) / old;
                    var relativeMax = (range.Maximum == Maximum) ? 1 : (range.Maximum - Minimum) / old;

                    newRange.Minimum = relativeMin == 0 ? min : min * Math.Pow(10, relativeMin * newSpan);
                    newRange.Maximum = relativeMax == 0 ? min : min * Math.Pow(10, relativeMax * newSpan);
                }
                else
                {
                    // Log to linear: each break keeps its fraction of the old decades. Example: old
                    // 1..1000, new 0..300, range 10..100 becomes 100..200.
                    var oldSpan = Math.Log10(Maximum) - Math.Log10(Minimum);
                    var newPortion = max - min;

                    newRange.Minimum = min + (Math.Log10(range.Minimum) - Math.Log10(Minimum)) / oldSpan * newPortion;
                    newRange.Maximum = min + (Math.Log10(range.Maximum) - Math.Log10(Minimum)) / oldSpan * newPortion;
                }

                // Colors are carried over unchanged; only positions move.
                newRanges.Add(newRange);
                newRange.MinColor.CopyFrom(range.MinColor);
                newRange.MaxColor.CopyFrom(range.MaxColor);
            }

            Ranges.Clear();
            foreach (var b in newRanges)
            {
                Ranges.Add(b);
            }

            // Log changes only after the loop, because every iteration chooses its branch by
            // comparing newIsLog with the old Log.
            Log = newIsLog;

            // Pads, clamps and trims the rescaled ranges to min..max. A call with min and max both
            // 0 falls back to DataMin and DataMax there.
            EnforceExtents(min, max);
        }

        /// <summary>
        /// Add/Remove ranges at the beginning and end of this datamap that does not fall between min and max.
        /// Also Trim off any ranges fully outside the bounds, and preserve minimum extremes if necessary.
        /// </summary>
        public void EnforceExtents(double min = 0, double max = 0, bool trim = true, bool trimColors = true)
        {
            // Both bounds 0 act as a marker for using DataMin and DataMax, so an explicit 0..0
            // extent cannot be requested.
            if (min == 0 && max == 0)
            {
                min = DataMin;
                max = DataMax;
            }

            // A zero-width extent collapses the map to one range with the old first start color
            // and last end color. This return also skips the DataMin and DataMax update and the
            // IsDefault restore below.
            if (max == min)
            {
                IsDefault = false;
                var onlyRange = new DatamapRange(this);
                onlyRange.MinColor.CopyFrom(Ranges.FirstOrDefault().MinColor);
                onlyRange.MaxColor.CopyFrom(Ranges.LastOrDefault().MaxColor);
                onlyRange.Minimum = min;
                onlyRange.Maximum = max;
                Ranges.Clear();
                Ranges.Add(onlyRange);

                // exit loading datamap from enforceExtents
                return;
            }

            // The Minimum and Maximum setters below raise PropertyChanged, which can clear
            // IsDefault, so the flag is saved and restored only if nothing had to change.
            var preserveDatamapAsDefault = IsDefault;

            var touched = false;
            // Padding: if the ranges begin above min, a flat range in the first start color fills
            // the gap. For ranges 10..90 and extent 0..100, 0..10 is added here and 90..100 below.
            if (ranges.FirstOrDefault().Minimum > min && ranges.FirstOrDefault().Maximum > min)
            {
                var extendMin = new DatamapRange(this);
                extendMin.Minimum = min;
                extendMin.Maximum = ranges.FirstOrDefault().Minimum;
                extendMin.MinColor.CopyFrom(ranges.FirstOrDefault().MinColor);
                extendMin.MaxColor.CopyFrom(ranges.FirstOrDefault().MinColor);

                Ranges.Insert(0, extendMin);
                touched = true;
            }

            // The matching flat range at the top, in the last end color, appended after the
            // current last range.
            if (ranges.LastOrDefault().Maximum < max)
            {
                var extendMax = new DatamapRange(this);
                extendMax.Maximum = max;
                extendMax.Minimum = ranges.LastOrDefault().Maximum;
                extendMax.MinColor.CopyFrom(ranges.LastOrDefault().MaxColor);
                extendMax.MaxColor.CopyFrom(ranges.LastOrDefault().MaxColor);

                Ranges.Insert(Ranges.Count, extendMax);
                touched = true;
            }

            // Renumbers IsFirstValue, because a range may have been inserted at index 0.
            UpdateRanges();

            var newRanges = new List<DatamapRange>();

            // Clamps every range into min..max, recording in touched whether anything moved.
            foreach (var range in Ranges)
            {
                // Fix min override
                if (range.Minimum < min)
                {
                    if (trimColors)
                    {
                        // blendNumber is the position of the new start within the old range,
                        // measured from its start: range 0..10 cut at 4 gives 1 - 6/10 = 0.4. It
                        // is computed before Minimum changes, since it reads the old ends.
                        var blendNumber = 1.0 - ((range.Maximum - min) / (range.Maximum - range.Minimum));
                        range.MinColor.BlendFrom(range.MaxColor, range.MinColor, blendNumber);
                    }

                    range.Minimum = min;
                    touched = true;
                }

                // Fix maximum override
                if (range.Maximum < min)
                {
                    range.Maximum = min;
                    touched = true;
                }

                // Fix min override
                if (range.Maximum > max)
                {
                    if (trimColors)
                    {
                        // Position of the new end within the old range: range 0..10 cut at 6 gives
                        // 1 - 4/10 = 0.6, again computed before Maximum is overwritten.
                        var blendNumber = 1.0 - ((range.Maximum - max) / (range.Maximum - range.Minimum));
                        range.MaxColor.BlendFrom(range.MaxColor, range.MinColor, blendNumber);
                    }

                    range.Maximum = max;
                    touched = true;
                }

                // Fix maximum override
                if (range.Minimum > max)
                {
                    range.Minimum = max;
                    touched = true;
                }

                // Trim any out-of-range datamaps
                if (!trim ||
                    range.Maximum != range.Minimum)
                {
                    // With trim on, ranges squeezed to zero width are dropped; a range wholly
                    // below min is set to min..min by the two checks above and is removed here.
                    newRanges.Add(range);
                }
            }

            // When every range was trimmed away, one fresh range across min..max stands in so the
            // map is never left empty.
            if (!newRanges.Any())
            {
                newRanges.Add(new DatamapRange(this, min, max));
            }

            // Replaces Ranges with the kept list and renumbers IsFirstValue.
            AddRangesWithinIndicies(newRanges, 0, newRanges.Count - 1);

            // fix extents (prevents legacy save data past Datamap extents from causing strange datamap behavior)
            DataMin = min;
            DataMax = max;
            // The setters write the first and last range, pinning the outer ends exactly to the
            // extent after clamping.
            Maximum = max;
            Minimum = min;

            // IsDefault comes back only if the map was default before and no range was added or
            // clamped.
            if (preserveDatamapAsDefault && !touched)
            {
                IsDefault = true;
            }
        }

        /// <summary>
        /// Reads a map written by SaveToJsonString into this map. With preserveExtents the loaded
        /// ranges are fitted to this map's current Minimum..Maximum; otherwise they are kept as
        /// stored.
        /// </summary>
        public void LoadFromJsonString(string data, bool preserveExtents = true)
        {
            var newRanges = new List<DatamapRange>();

            try
            {
                var oldDatamap = JObject.Parse(data);
                // Relative files hold positions as fractions, so only absolute files set Log and
                // the data extent. The keys Relative, Solid Color Breaks and Ranges must exist.
                var isRelative = oldDatamap["Relative"].Value<bool>();
                if (!isRelative)
                {
                    Log = oldDatamap["Log"].Value<bool>();
                }

                // A missing PerceptualColorspace key reads as false.
                PerceptualColorspace = oldDatamap["PerceptualColorspace"]?.Value<bool>() ?? false;
                SolidColorBreaks = oldDatamap["Solid Color Breaks"].Value<bool>();
                var rangesJson = (JArray)oldDatamap["Ranges"];
                var firstRange = rangesJson.FirstOrDefault();
                var lastRange = rangesJson.LastOrDefault();
                double min = 0;
                double max = 0;
                // min and max come from the first and last range in file order, before any
                // sorting.
                if (firstRange != null && lastRange != null)
                {
                    max = lastRange["Max"]["Position"].Value<double>();
                    min = firstRange["Min"]["Position"].Value<double>();
                    if (!isRelative)
                    {
                        // Only DataMin and DataMax change here; Minimum and Maximum still read the
                        // ranges present before loading, and the fitting below uses them.
                        DataMin = min;
                        DataMax = max;
                    }
                }

                foreach (var range in rangesJson)
                {
                    var loadedRange = new DatamapRange(this);

                    var minPos = range["Min"];
                    var maxPos = range["Max"];

                    if (isRelative)
                    {
                        // A stored position becomes a linear fraction of the file's min..max and
                        // is then placed on this map's Minimum..Maximum, in log space when Log. A
                        // fraction of 0.5 on a log map spanning 1..100 lands at 10.
                        loadedRange.Minimum = GetPositionFromRelative(GetRelativePosition(minPos["Position"].Value<double>(), min, max), Minimum, Maximum, Log);
                        loadedRange.Maximum = GetPositionFromRelative(GetRelativePosition(maxPos["Position"].Value<double>(), min, max), Minimum, Maximum, Log);
                    }
                    else
                    {
                        loadedRange.Minimum = minPos["Position"].Value<double>();
                        loadedRange.Maximum = maxPos["Position"].Value<double>();
                    }

                    loadedRange.MinColor.Hue = minPos["Hue"].Value<double>();
                    loadedRange.MinColor.Saturation = minPos["Saturation"].Value<double>();
                    loadedRange.MinColor.Value = minPos["Value"].Value<double>();
                    // Alpha is forced to 1 whatever the file holds.
                    loadedRange.MinColor.Alpha = 1.0;
                    loadedRange.MaxColor.Hue = maxPos["Hue"].Value<double>();
                    loadedRange.MaxColor.Saturation = maxPos["Saturation"].Value<double>();
                    loadedRange.MaxColor.Value = maxPos["Value"].Value<double>();
                    loadedRange.MaxColor.Alpha = 1.0;

                    newRanges.Add(loadedRange);
                }

                if (preserveExtents)
                {
                    // Ranges are sorted by start so the two scans below can walk them in order.
                    newRanges.Sort((l, r) => l.Minimum.CompareTo(r.Minimum));

                    var i = 0;
                    // Forward scan for where Minimum falls. If Minimum equals a range start, that
                    // range stays. If Minimum lies below the range, a flat pad is inserted. If
                    // Minimum lies inside the range, the range is cut with its start color
                    // interpolated. A range lying wholly below Minimum is skipped. With ranges
                    // 0..5 and 5..10 and Minimum 2, range 0..5 becomes 2..5.
                    while (i < newRanges.Count)
                    {
                        var range = newRanges[i];
                        var rangeMinimum = range.Minimum;

                        if (Minimum == rangeMinimum)
                        {
                            break;
                        }

                        if (Minimum < rangeMinimum)
                        {
                            var inserted = new DatamapRange(this);
                            inserted.Minimum = Minimum;
                            inserted.Maximum = newRanges[i].Minimum;
                            inserted.MinColor.CopyFrom(newRanges[i].MinColor);
                            inserted.MaxColor.CopyFrom(newRanges[i].MinColor);
                            newRanges.Insert(i, inserted);
                            break;
                        }

                        if (Minimum > range.Minimum)
                        {
                            if (Minimum >= range.Maximum)
                            {
                                i++;
                            }
                            else
                            {
                                newRanges[i].MinColor.CopyFrom(newRanges[i].InterpolateColorValue(Minimum));
                                newRanges[i].Minimum = Minimum;
                                break;
                            }
                        }
                    }

                    // Backward scan for Maximum with the same four cases from the top. With
                    // Maximum 8, range 5..10 becomes 5..8; the ranges kept are those from i
                    // through j.
                    var j = newRanges.Count - 1;
                    while (j >= 0)
                    {
                        var range = newRanges[j];
                        var rangeMaximum = range.Maximum;

                        if (Maximum == rangeMaximum)
                        {
                            break;
                        }

                        if (Maximum < rangeMaximum)
                        {
                            if (Maximum <= range.Minimum)
                            {
                                j--;
                            }
                            else
                            {
                                newRanges[j].MaxColor.CopyFrom(newRanges[j].InterpolateColorValue(Maximum));
                                newRanges[j].Maximum = Maximum;
                                break;
                            }
                        }

                        if (Maximum > rangeMaximum)
                        {
                            var inserted = new DatamapRange(this);
                            inserted.Minimum = newRanges[j].Maximum;
                            inserted.Maximum = Maximum;
                            inserted.MinColor.CopyFrom(newRanges[j].MaxColor);
                            inserted.MaxColor.CopyFrom(newRanges[j].MaxColor);

                            // A top pad goes after index j, and j is advanced so the pad is inside
                            // the kept slice.
                            newRanges.Insert(j + 1, inserted);
                            j++;
                            break;
                        }
                    }

                    // Only ranges i through j are kept; ranges skipped by either scan are dropped.
                    AddRangesWithinIndicies(newRanges, i, j);
                }
                else
                {
                    AddRangesWithinIndicies(newRanges, 0, newRanges.Count - 1);
                }

                RaisePropertyChanged(string.Empty);
            }
            catch (Exception ex)
            {
                // On any exception a message box is shown. Ranges stay as they were, but Log,
                // PerceptualColorspace, SolidColorBreaks and the extent keep any values already
                // assigned.
                MessageBox.Show("Error loading datamap", ex.Message);
            }
        }

        /// <summary>
        /// Reads a map written by SaveToXmlString and always fits it to this map's current
        /// Minimum..Maximum, using the same forward and backward scans as the JSON loader.
        /// </summary>
        public void LoadFromXmlString(string data)
        {
            var newRanges = new List<DatamapRange>();

            try
            {
                var oldDatamap = XDocument.Parse(data);
                var oldLog = oldDatamap.Root.Attribute("Log").Value;
                var oldPerceptual = oldDatamap.Root.Attribute("PerceptualColorspace")?.Value ?? "false";
                var oldSolid = oldDatamap.Root.Attribute("SolidColorBreaks").Value;
                // The attributes Log, SolidColorBreaks and Relative are required;
                // PerceptualColorspace defaults to false.
                var oldRel = bool.Parse(oldDatamap.Root.Attribute("Relative").Value);
                Log = bool.Parse(oldLog);
                PerceptualColorspace = bool.Parse(oldPerceptual);
                SolidColorBreaks = bool.Parse(oldSolid);
                foreach (var range in oldDatamap.Root.Elements("Ranges").FirstOrDefault().Elements())
                {
                    // Only children whose names begin with "range" are read, matching the range0,
                    // range1 and so on written by SaveToXmlString.
                    if (range.Name.ToString().StartsWith("range"))
                    {
                        var loadedRange = new DatamapRange(this);

                        loadedRange.Minimum = double.Parse(range.Elements("min").FirstOrDefault().Value);
                        loadedRange.Maximum = double.Parse(range.Elements("max").FirstOrDefault().Value);

                        if (oldRel)
                        {
                            // Relative positions are mapped linearly onto the current
                            // Minimum..Maximum, matching the linear fractions SaveToXmlString
                            // writes.
                            loadedRange.Minimum = GetPositionFromRelative(loadedRange.Minimum);
                            loadedRange.Maximum = GetPositionFromRelative(loadedRange.Maximum);
                        }

                        var minRangeColor = range.Elements("minColor").FirstOrDefault();
                        loadedRange.MinColor.Hue = double.Parse(minRangeColor.Elements("H").FirstOrDefault().Value);
                        loadedRange.MinColor.Saturation = double.Parse(minRangeColor.Elements("S").FirstOrDefault().Value);
                        loadedRange.MinColor.Value = double.Parse(minRangeColor.Elements("V").FirstOrDefault().Value);
                        loadedRange.MinColor.Alpha = 1.0;

                        var maxRangeColor = range.Elements("maxColor").FirstOrDefault();
                        loadedRange.MaxColor.Hue = double.Parse(maxRangeColor.Elements("H").FirstOrDefault().Value);
                        loadedRange.MaxColor.Saturation = double.Parse(maxRangeColor.Elements("S").FirstOrDefault().Value);
                        loadedRange.MaxColor.Value = double.Parse(maxRangeColor.Elements("V").FirstOrDefault().Value);
                        loadedRange.MaxColor.Alpha = 1.0;

                        newRanges.Add(loadedRange);
                    }
                }

                newRanges.Sort((l, r) => l.Minimum.CompareTo(r.Minimum));

                var i = 0;
                // Unlike the JSON loader, these scans have no index bound; stepping past the list
                // throws, and the catch below turns that into the error message.
                while (true)
                {
                    var range = newRanges[i];
                    var rangeMinimum = range.Minimum;

                    if (Minimum == rangeMinimum)
                    {
                        break;
                    }

                    if (Minimum < rangeMinimum)
                    {
                        var inserted = new DatamapRange(this);
                        inserted.Minimum = Minimum;
                        inserted.Maximum = newRanges[i].Minimum;
                        inserted.MinColor.CopyFrom(newRanges[i].MinColor);
                        inserted.MaxColor.CopyFrom(newRanges[i].MinColor);
                        newRanges.Insert(i, inserted);
                        break;
                    }

                    if (Minimum > range.Minimum)
                    {
                        if (Minimum >= range.Maximum)
                        {
                            i++;
                        }
                        else
                        {
                            newRanges[i].MinColor.CopyFrom(newRanges[i].InterpolateColorValue(Minimum));
                            newRanges[i].Minimum = Minimum;
                            break;
                        }
                    }
                }

                var j = newRanges.Count - 1;
                while (true)
                {
                    var range = newRanges[j];
                    var rangeMaximum = range.Maximum;

                    if (Maximum == rangeMaximum)
                    {
                        break;
                    }

                    if (Maximum < rangeMaximum)
                    {
                        if (Maximum <= range.Minimum)
                        {
                            j--;
                        }
                        else
                        {
                            newRanges[j].MaxColor.CopyFrom(newRanges[j].InterpolateColorValue(Maximum));
                            newRanges[j].Maximum = Maximum;
                            break;
                        }
                    }

                    if (Maximum > rangeMaximum)
                    {
                        var inserted = new DatamapRange(this);
                        inserted.Minimum = newRanges[j].Maximum;
                        inserted.Maximum = Maximum;
                        inserted.MinColor.CopyFrom(newRanges[j].MaxColor);
                        inserted.MaxColor.CopyFrom(newRanges[j].MaxColor);

                        newRanges.Insert(j + 1, inserted);
                        j++;
                        break;
                    }
                }

                AddRangesWithinIndicies(newRanges, i, j);
                RaisePropertyChanged(string.Empty);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading datamap", ex.Message);
            }
        }

        /// <summary>
        /// Writes flags and ranges as JSON; DataMin, DataMax and FixedColorBreaks are not part of
        /// the output.
        /// </summary>
        public string SaveToJsonString(bool saveRelative = false, Bitmap previewImage = null)
        {
            var output = new JObject(
                new JProperty("Log", Log),
                new JProperty("PerceptualColorspace", PerceptualColorspace),
                new JProperty("Solid Color Breaks", SolidColorBreaks),
                new JProperty("Relative", saveRelative));

            if (previewImage != null)
            {
                var converter = new ImageConverter();
                // ImageConverter turns the bitmap into an encoded byte array; Json.NET stores it
                // as base64, which LoadPreviewFromJson reads back.
                var imageBytes = (byte[])converter.ConvertTo(previewImage, typeof(byte[]));
                output.Add(new JProperty("Preview", imageBytes));
            }

            var newRanges = new JArray();
            foreach (var range in Ranges)
            {
                // With saveRelative, positions are stored as fractions of Minimum..Maximum in log
                // space when Log; LoadFromJsonString maps them back onto the target map's extent.
                // Alpha is always written as 1.
                newRanges.Add(new JObject(
                    new JProperty("Min", new JObject(
                        new JProperty("Position", saveRelative ? GetRelativePosition(range.Minimum, Minimum, Maximum, Log) : range.Minimum),
                        new JProperty("Hue", range.MinColor.Hue),
                        new JProperty("Saturation", range.MinColor.Saturation),
                        new JProperty("Value", range.MinColor.Value),
                        new JProperty("Alpha", 1.0))),
                    new JProperty("Max", new JObject(
                        new JProperty("Position", saveRelative ? GetRelativePosition(range.Maximum, Minimum, Maximum, Log) : range.Maximum),
                        new JProperty("Hue", range.MaxColor.Hue),
                        new JProperty("Saturation", range.MaxColor.Saturation),
                        new JProperty("Value", range.MaxColor.Value),
                        new JProperty("Alpha", 1.0)))));
            }

            output.Add("Ranges", newRanges);

            var result = output.ToString();

            return result;
        }

        /// <summary>
        /// Same content as the JSON form, minus the preview, but relative positions here are linear
        /// fractions of Minimum..Maximum even when Log is set.
        /// </summary>
        public string SaveToXmlString(bool saveRelative = false)
        {
            var xml = new XDocument(new XElement("Root"));
            xml.Root.SetAttributeValue("Log", Log.ToString());
            xml.Root.SetAttributeValue("PerceptualColorspace", PerceptualColorspace.ToString());
            xml.Root.SetAttributeValue("SolidColorBreaks", SolidColorBreaks.ToString());
            xml.Root.SetAttributeValue("Relative", saveRelative.ToString());

            xml.Root.Add(new XElement("Ranges"));

            foreach (var range in Ranges)
            {
                // Each element is named "range" plus its index, the prefix LoadFromXmlString
                // filters on.
                var newRange = new XElement("range" + ranges.IndexOf(range),
                        new XElement("min", saveRelative ? GetRelativePosition(range.Minimum) : range.Minimum),
                        new XElement("max", saveRelative ? GetRelativePosition(range.Maximum) : range.Maximum),
                        new XElement("minColor",
                            new XElement("H", range.MinColor.Hue),
                            new XElement("S", range.MinColor.Saturation),
                            new XElement("V", range.MinColor.Value),
                            new XElement("A", "1")),
                        new XElement("maxColor",
                            new XElement("H", range.MaxColor.Hue),
                            new XElement("S", range.MaxColor.Saturation),
                            new XElement("V", range.MaxColor.Value),
                            new XElement("A", "1")));
                xml.Root.Elements("Ranges").FirstOrDefault().Add(newRange);
            }

            return xml.ToString();
        }

        /// <summary>
        /// Replaces this map's flags and ranges with copies of another map's. With maintainExtents
        /// the old DataMin and DataMax come back, but the ranges keep the source's positions.
        /// </summary>
        public void CopyFromDatamap(Datamap map, bool maintainExtents = false)
        {
            var max = DataMax;
            var min = DataMin;

            FixedColorBreaks = map.FixedColorBreaks;
            SolidColorBreaks = map.SolidColorBreaks;
            Log = map.Log;
            PerceptualColorspace = map.PerceptualColorspace;
            ranges.Clear();

            DataMax = map.DataMax;
            DataMin = map.DataMin;

            foreach (var range in map.Ranges)
            {
                // Each copy is owned by this map and filled in before Add. Until then it is not in
                // ranges, so SyncNextRangeMin and SyncPreviousRangeMax, which look it up with
                // IndexOf, would find -1 and change no neighbour.
                var newRange = new DatamapRange(this);
                newRange.IsFirstValue = range.IsFirstValue;
                newRange.MaxColor.CopyFrom(range.MaxColor);
                newRange.MinColor.CopyFrom(range.MinColor);
                newRange.Maximum = range.Maximum;
                newRange.Minimum = range.Minimum;
                Ranges.Add(newRange);
            }

            if (maintainExtents)
            {
                DataMax = max;
                DataMin = min;
            }

            RaisePropertyChanged(string.Empty);
        }

        public Datamap CopyDatamap()
        {
            // Builds an independent copy. The constructor's placeholder range is cleared, and
            // every range is recreated with the copy as owner, so later edits to either map do not
            // reach the other.
            var copy = new Datamap(Minimum, Maximum, Log, false);
            copy.FixedColorBreaks = FixedColorBreaks;
            copy.SolidColorBreaks = SolidColorBreaks;
            copy.Log = Log;
            copy.PerceptualColorspace = PerceptualColorspace;
            copy.Ranges.Clear();

            copy.DataMax = DataMax;
            copy.DataMin = DataMin;

            foreach (var range in Ranges)
            {
                var newRange = new DatamapRange(copy);
                newRange.IsFirstValue = range.IsFirstValue;
                newRange.MaxColor.CopyFrom(range.MaxColor);
                newRange.MinColor.CopyFrom(range.MinColor);
                newRange.Maximum = range.Maximum;
                newRange.Minimum = range.Minimum;
                copy.Ranges.Add(newRange);
            }

            // IsDefault is assigned last, after all other properties have been set.
            copy.IsDefault = IsDefault;

            return copy;
        }

        /// <summary>
        /// With logVal the arguments are exponents: -1 and 3 give DataMin 0.1 and DataMax 1000.
        /// </summary>
        public void SetExtents(double min, double max, bool logVal)
        {
            Log = logVal;
            DataMin = logVal ? Math.Pow(10, min) : min;
            DataMax = logVal ? Math.Pow(10, max) : max;
            // The Minimum and Maximum setters stretch only the first and last range to the new
            // extent; interior breaks stay where they were.
            Minimum = DataMin;
            Maximum = DataMax;
        }

        /// <summary>
        /// Returns value's fraction of min..max, clamped to 0..1. In log mode it uses logarithms:
        /// min 1, max 100 and value 10 give 0.5.
        /// </summary>
        private double ValueToPercentage(double value, double min, double max)
        {
            var position = 0.0;
            if (Log)
            {
                // A non-positive input is given the logarithm 1e-12, so it sits about where the
                // value 1 would.
                var logMin = min <= 0 ? 1e-12 : Math.Log10(min);
                var logMax = max <= 0 ? 1e-12 : Math.Log10(max);
                var logValue = value <= 0 ? 1e-12 : Math.Log10(value);
                var logRange = logMax - logMin;
                position = (logValue - logMin) / logRange;
            }
            else
            {
                position = (value - min) / (max - min);
            }

            return Math.Min(1.0, Math.Max(0.0, position));
        }

        /// <summary>
        /// Pairs two coordinates for a break: its data fraction within Minimum..Maximum and its
        /// index fraction rangeIndex / Count. With 4 ranges on a linear 0..100 map, a break at 30
        /// before range 2 gives 0.3 and 0.5.
        /// </summary>
        private ColorShiftPoint CreateShift(double value, int rangeIndex)
        {
            return new ColorShiftPoint(ParametricCoord1D.NewU(ValueToPercentage(value, Minimum, Maximum)), ParametricCoord1D.NewU((double)rangeIndex / (double)Ranges.Count));
        }

        private HsvColor FixColor(HsvColor input)
        {
            // tint should be below 360 to map properly, but be greater than 300 to position black on bottom of HSV gradient
            // hue between 300 and 359 have no effect on the visuals, but move black to the bottom of the gradient
            return new HsvColor(1.0, Math.Min(359, input.Hue), input.Sat, input.Val);
        }

        /// <summary>
        /// Evaluates the colormap at one value. On a log map spanning 1..100, the default type
        /// turns an input of 1 into 10, and the color is taken at fraction 0.5.
        /// </summary>
        public RgbColor GetColor(double value, DataProcessingType valueType = DataProcessingType.ValueIsLogWhenDatamapLog)
        {
            switch (valueType)
            {
                case DataProcessingType.ValueIsLog:
                    value = Math.Pow(10, value);
                    break;
                case DataProcessingType.ValueIsLogWhenDatamapLog:
                    if (Log)
                    {
                        value = Math.Pow(10, value);
                    }

                    break;
                case DataProcessingType.ValueIsReal:
                    break;
            }

            // One HueRange per range, from its start to its end color. Unlike CreateImage,
            // SolidColorBreaks is not consulted here. The arrays and the colormap are rebuilt on
            // every call, so the cost per value grows with the range count.
            var hueRanges = Ranges.Select(r => new HueRange(FixColor(r.MinColor.Color), FixColor(r.MaxColor.Color))).ToArray();
            // One shift per break, the start of every range after the first, indexed from 1.
            var shifts = Ranges.Skip(1).Select((r, i) => CreateShift(r.Minimum, i + 1)).ToArray();

            IColormap hsvColormap = new HsvLegacyColormap(hueRanges, PerceptualColorspace ? ColorSpace.Oklab : ColorSpace.Hsv);

            return ColormapToImage.CreateColor(ParametricCoord1D.NewU(ValueToPercentage(value, Minimum, Maximum)), shifts, hsvColormap);
        }

        /// <summary>
        /// Renders the same colormap as GetColor to a bitmap of the given size, optionally drawing
        /// the breaks.
        /// </summary>
        public WriteableBitmap CreateImage(bool includeRangeBreaks, int width, int height)
        {
            // Break drawing is switched off above 50 ranges.
            if (Ranges.Count > 50)
            {
                includeRangeBreaks = false;
            }

            // In solid mode both ends of a HueRange take the range's start color, so each range
            // paints flat.
            var hueRanges =
                (SolidColorBreaks ?
                Ranges.Select(r => new HueRange(FixColor(r.MinColor.Color), FixColor(r.MinColor.Color))) :
                Ranges.Select(r => new HueRange(FixColor(r.MinColor.Color), FixColor(r.MaxColor.Color)))).ToArray();

            var shifts = Ranges.Skip(1).Select((r, i) => CreateShift(r.Minimum, i + 1)).ToArray();
            IColormap hsvColormap = new HsvLegacyColormap(hueRanges.ToArray(), PerceptualColorspace ? ColorSpace.Oklab : ColorSpace.Hsv);

            var image = ColormapToImage.CreateImage(width, height, includeRangeBreaks, shifts, hsvColormap);

            return image;
        }

        /// <summary>
        /// Replaces all ranges with ones cut at the given break values, which are read as
        /// ascending: the first entry is taken as the lowest and the last as the highest. Colors
        /// are blended from the old overall start and end colors at each endpoint's fraction of the
        /// extent.
        /// </summary>
        public void AddRanges(List<double> values)
        {
            // The old start and end colors are captured before the list is cleared.
            var minColor = Ranges.FirstOrDefault().MinColor;
            var maxColor = Ranges.LastOrDefault().MaxColor;

            // Clearing happens before the check, so with null or empty values the list is left
            // empty and no notification is raised.
            ranges.Clear();

            if (values != null && values.Count > 0)
            {
                // The extent grows to cover values outside it; a last value above DataMax raises
                // DataMax, which makes appendRange false.
                if (values.FirstOrDefault() < DataMin)
                    DataMin = values.FirstOrDefault();

                if (values.LastOrDefault() > DataMax)
                    DataMax = values.LastOrDefault();

                var appendRange = values.LastOrDefault() < DataMax;

                for (var i = 0; i < values.Count; i++)
                {
                    // The first range starts at DataMin, and each later one starts at the previous
                    // value.
                    var min = i == 0 ? DataMin : values[i - 1];
                    var max = values[i];

                    // A repeated value would give a zero-width range, so it is skipped.
                    if (min == max)
                    {
                        continue;
                    }

                    var range = new DatamapRange(this)
                    {
                        Minimum = min,
                        Maximum = max
                    };

                    if (Log)
                    {
                        // Log fractions use decades from DataMin: with DataMin 1 and DataMax 1000,
                        // range 10..100 gets 1/3 and 2/3.
                        var dataMin = Math.Log10(DataMin);
                        var plottingRange = Math.Log10(DataMax) - dataMin;

                        var minP = (Math.Log10(min) - dataMin) / plottingRange;
                        var maxP = (Math.Log10(max) - dataMin) / plottingRange;

                        range.MinColor.BlendFrom(maxColor, minColor, minP);
                        range.MaxColor.BlendFrom(maxColor, minColor, maxP);
                    }
                    else
                    {
                        // Linear fractions measure the value from DataMin across the extent:
                        // DataMin 100, DataMax 200, range 120..150 gets 0.2 and 0.5.
                        var minP = min == DataMin ? 0 : (min - DataMin) / (DataMax - DataMin);
                        var maxP = (max - DataMin) / (DataMax - DataMin);

                        range.MinColor.BlendFrom(maxColor, minColor, minP);
                        range.MaxColor.BlendFrom(maxColor, minColor, maxP);
                    }

                    Ranges.Add(range);
                }

                // When the last value stops short of DataMax, a final range runs to DataMax, from
                // the previous end color to the old overall end color.
                if (appendRange)
                {
                    var newRange = new DatamapRange(this)
                    {
                        Minimum = Ranges.LastOrDefault().Maximum,
                        Maximum = DataMax
                    };

                    newRange.MinColor.CopyFrom(Ranges.LastOrDefault().MaxColor);
                    newRange.MaxColor.CopyFrom(maxColor);

                    Ranges.Add(newRange);
                }

                UpdateRanges();
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Sends an all-properties notification, which also clears IsDefault when a listener is
        /// attached.
        /// </summary>
        public void RefreshVisuals()
        {
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Splits a range to add one. Index 0 splits the first range, an index at or past Count
        /// splits the last, and any other index carves a new range out of the two ranges meeting at
        /// that break. Midpoints are geometric when Log.
        /// </summary>
        public void AddRange(int newRangeIndex)
        {
            // Fixed mode is switched off through the field so that neighbour syncing during the
            // split does not copy colors. It is restored through the property at the end, which
            // raises PropertyChanged.
            var fixedColorBreaks = FixedColorBreaks;
            this.fixedColorBreaks = false;

            if (newRangeIndex == 0)
            {
                // Splits the first range at its midpoint: 0..10 becomes 0..5 and 5..10. The new
                // half's end color is the blend at 0.5, and the old range now starts with that
                // color.
                var range = ranges[0];

                var newRange = new DatamapRange(this)
                {
                    Minimum = range.Minimum,
                    Maximum = GetMidRangeValue(range.Minimum, range.Maximum, Log, 0.5)
                };

                newRange.MinColor.CopyFrom(range.MinColor);
                newRange.MaxColor.BlendFrom(newRange.MinColor, range.MaxColor, .5);

                ranges.Insert(0, newRange);
                range.Minimum = newRange.Maximum;
                range.MinColor.CopyFrom(newRange.MaxColor);
            }
            else if (newRangeIndex >= ranges.Count)
            {
                // Splits the last range the same way, with the new range taking the upper half and
                // the old range ending at the shared mid color.
                var range = ranges.Last();

                var newRange = new DatamapRange(this)
                {
                    Minimum = GetMidRangeValue(range.Minimum, range.Maximum, Log, 0.5),
                    Maximum = range.Maximum
                };

                range.Maximum = newRange.Minimum;
                newRange.MaxColor.CopyFrom(range.MaxColor);
                newRange.MinColor.BlendFrom(range.MinColor, range.MaxColor, .5);
                range.MaxColor.CopyFrom(newRange.MinColor);

                ranges.Add(newRange);
            }
            else
            {
                // For previous 0..10 and current 10..20, the new range spans 5..15; previous
                // becomes 0..5 and current 15..20. The adjoining ends share the blended mid
                // colors, so there is no jump in color at either new break.
                var currentRange = ranges[newRangeIndex];
                var previousRange = ranges[newRangeIndex - 1];

                var middleRange = new DatamapRange(this)
                {
                    Minimum = GetMidRangeValue(previousRange.Maximum, previousRange.Minimum, Log, 0.5),
                    Maximum = GetMidRangeValue(currentRange.Minimum, currentRange.Maximum, Log, 0.5)
                };

                middleRange.MinColor.BlendFrom(previousRange.MinColor, previousRange.MaxColor, .5);
                middleRange.MaxColor.BlendFrom(currentRange.MinColor, currentRange.MaxColor, .5);
                previousRange.MaxColor.CopyFrom(middleRange.MinColor);
                currentRange.MinColor.CopyFrom(middleRange.MaxColor);

                ranges.Insert(newRangeIndex, middleRange);
                previousRange.Maximum = middleRange.Minimum;
                currentRange.Minimum = middleRange.Maximum;
            }

            this.FixedColorBreaks = fixedColorBreaks;
            UpdateRanges();
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Pulls the following range's start to current.Maximum, and drags its end along if the
        /// start overtakes it. In fixed mode the break colors are copied across too. Nothing
        /// happens for the last range or one not in the list.
        /// </summary>
        internal void SyncNextRangeMin(DatamapRange current)
        {
            var index = ranges.IndexOf(current);

            if (index != -1 && index != ranges.Count - 1)
            {
                var range = ranges[index + 1];
                range.Minimum = current.Maximum;

                if (range.Maximum < range.Minimum)
                {
                    range.Maximum = range.Minimum;
                }

                if (FixedColorBreaks)
                {
                    range.MinColor.CopyFrom(current.MaxColor);
                }
            }
        }

        /// <summary>
        /// Pulls the preceding range's end to current.Minimum, collapsing that range to zero width
        /// if its start passes the new end. Nothing happens for the first range or one not in the
        /// list.
        /// </summary>
        internal void SyncPreviousRangeMax(DatamapRange current)
        {
            var index = ranges.IndexOf(current);

            if (index > 0)
            {
                var range = ranges[index - 1];
                range.Maximum = current.Minimum;

                if (range.Minimum >= range.Maximum)
                {
                    range.Minimum = range.Maximum;
                }

                // Also pushes the following range's start up to current.Maximum when it sits at or
                // below it; a following range that starts above is left alone.
                if (index != ranges.Count - 1)
                {
                    var nextRange = ranges[index + 1];
                    if (nextRange.Minimum <= current.Maximum)
                    {
                        nextRange.Minimum = current.Maximum;
                    }
                }

                if (FixedColorBreaks)
                {
                    range.MaxColor.CopyFrom(current.MinColor);
                }
            }
        }

        /// <summary>
        /// Fits PropertyChangedEventHandler, so it can be attached to a range's PropertyChanged; it
        /// forwards any range change as an all-properties change of the map.
        /// </summary>
        internal void CurrentRangeOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Inverse of GetRelativePosition: 0.25 on 0..100 gives 25, and in log space on 1..10000
        /// gives 10. Returns 0 whenever this map's Minimum equals Maximum, whatever bounds are
        /// passed.
        /// </summary>
        internal double GetPositionFromRelative(double relativePosition, double min = 0, double max = 0, bool logSpace = false)
        {
            if (Maximum != Minimum)
            {
                // Both bounds 0 act as a marker for using Minimum and Maximum.
                if (min == 0 && max == 0)
                {
                    min = Minimum;
                    max = Maximum;
                }

                double value;
                if (logSpace)
                {
                    // Bounds are floored at 1e-11 before the logarithm, so non-positive bounds
                    // still give a finite log.
                    min = Math.Log10(Math.Max(min, 0.00000000001));
                    max = Math.Log10(Math.Max(max, 0.00000000001));

                    value = (relativePosition * (max - min)) + min;
                    return Math.Pow(10, value);
                }

                // A relative position of exactly 0 returns min itself, with no rounding from the
                // multiplication.
                value = relativePosition == 0 ? min : (relativePosition * (max - min)) + min;
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Fraction of position within min..max, in log space when log is set: 25 on 0..100 gives
        /// 0.25, and 100 on 1..10000 gives 0.5. The result is not clamped, so positions outside the
        /// bounds give values below 0 or above 1.
        /// </summary>
        internal double GetRelativePosition(double position, double min = 0, double max = 0, bool log = false)
        {
            if (Maximum != Minimum)
            {
                if (min == 0 && max == 0)
                {
                    min = Minimum;
                    max = Maximum;
                }

                if (log)
                {
                    var range = Math.Log10(Math.Max(max, 0.00000000001)) - Math.Log10(Math.Max(min, 0.00000000001));
                    return (Math.Log10(Math.Max(position, 0.00000000001)) - Math.Log10(Math.Max(min, 0.00000000001))) / range;
                }

                return (position - min) / (max - min);
            }

            return 0;
        }

        /// <summary>
        /// Creates a geology break style datamap that uses the provided discrete color palette
        /// </summary>
        public void GenerateGeologyBreaksFromPalette(DiscreteColorPalette palette, bool mixed = true)
        {
            // The seed reset runs before the checks, so it also happens when the method returns
            // early. Non-integer extents return silently here, without the message
            // GenerateGeologyBreaks shows.
            palette.ResetSeed();
            if (Log)
            {
                MessageBox.Show("Cannot apply geology breaks to log data!");
                return;
            }

            if (Math.Abs(Minimum % 1.0) > Epsilon || Math.Abs(Maximum % 1.0) > Epsilon)
            {
                return;
            }

            var range = (int)(Maximum - Minimum);
            if (range <= 0)
            {
                return;
            }

            var numBreaks = range;
            // Between 51 and 449 breaks the user is asked to confirm; from 450 up the request is
            // refused.
            if (numBreaks > 50 && numBreaks < 450)
            {
                var result = MessageBox.Show($"{numBreaks} Breaks will be created, continue?", "Datamap Warning", MessageBoxButton.YesNo);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else if (numBreaks >= 450)
            {
                MessageBox.Show($"Cannot apply geology breaks, number of breaks ({numBreaks}) exceeds limits.");
                return;
            }

            // Each integer gets its own range centred on it, with half-width ranges at the ends.
            // Minimum 0 and Maximum 3 give 0..0.5, 0.5..1.5, 1.5..2.5 and 2.5..3, and Maximum 1
            // gives just 0..0.5 and 0.5..1.
            var numberMin = Minimum;
            var numberMax = Maximum;
            var currentValue = numberMin;
            Ranges.Clear();

            // First range
            var firstRange = new DatamapRange(this)
            {
                IsFirstValue = true,
                Minimum = currentValue
            };
            // Only start colors are set; the palette is asked with fraction 0 for the first range,
            // 1 for the last and i divided by Maximum for the middle ones.
            firstRange.MinColor.CopyFrom(palette.GetColor(mixed, 0));
            currentValue += .5;
            firstRange.Maximum = currentValue;
            Ranges.Add(firstRange);

            // Middle
            if (numberMax - numberMin >= 1.5)
            {
                for (var i = 0; i < numberMax - numberMin - 1.0; i++)
                {
                    var middleRange = new DatamapRange(this)
                    {
                        Minimum = currentValue
                    };
                    currentValue++;
                    middleRange.Maximum = currentValue;
                    middleRange.MinColor.CopyFrom(palette.GetColor(mixed, i / numberMax));
                    Ranges.Add(middleRange);
                }
            }

            // Last range
            if (!(currentValue >= numberMax))
            {
                var lastRange = new DatamapRange(this)
                {
                    Minimum = currentValue,
                    Maximum = numberMax
                };

                lastRange.MinColor.CopyFrom(palette.GetColor(mixed, 1));
                Ranges.Add(lastRange);
            }

            // Solid mode makes CreateImage paint each range flat in the start color set above.
            SolidColorBreaks = true;
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Point at a fraction of the way from start to end; in log mode the exponents are
        /// interpolated, so 0.5 between 1 and 100 gives 10, while linear 0..10 gives 5.
        /// </summary>
        private double GetMidRangeValue(double start, double end, bool log, double fraction)
        {
            if (log)
            {
                var logStart = Math.Log10(start);
                var logEnd = Math.Log10(end);
                return Math.Pow(10, GetMidRangeValue(logStart, logEnd, false, fraction));
            }

            return start + (end - start) * fraction;
        }

        /// <summary>
        /// Replaces Ranges with ranges[startIndex..endIndex] inclusive, so an end index below the
        /// start leaves it empty. The parameter hides the field of the same name; the Ranges
        /// property still reaches the field.
        /// </summary>
        private void AddRangesWithinIndicies(List<DatamapRange> ranges, int startIndex, int endIndex)
        {
            Ranges.Clear();

            for (var i = startIndex; i <= endIndex; i++)
            {
                Ranges.Add(ranges[i]);
            }

            UpdateRanges();
        }

        /// <summary>
        /// Handler for AddBreakCommand; passing Count selects the branch that splits the last
        /// range.
        /// </summary>
        private void AddRange()
        {
            AddRange(Ranges.Count);
        }

        /// <summary>
        /// A null argument is ignored, and a range not in the list leaves the collection unchanged.
        /// </summary>
        private void DeleteRange(DatamapRange obj)
        {
            if (obj == null)
                return;

            var index = ranges.IndexOf(obj);
            // Deleting the last range extends the one before it to the deleted range's end, so
            // Maximum is unchanged.
            if (index > 0 && index + 1 == ranges.Count)
            {
                var prev = ranges[index - 1];
                if (prev != null)
                {
                    prev.Maximum = obj.Maximum;
                }
            }

            // extend previous range max to next range min
            if (solidColorBreaks && index > 0 && index + 1 < ranges.Count)
            {
                // In solid mode, removing a middle range stretches the previous range up to the
                // next one so no gap is left; outside solid mode nothing is moved for a middle
                // range.
                ranges[index - 1].Maximum = ranges[index + 1].Minimum;
            }

            ranges.Remove(obj);

            RaisePropertyChanged(string.Empty);
        }

        private void DeleteRanges()
        {
            // Collapses the map to one range over the old Minimum..Maximum. The extent is captured
            // first because each deletion of the last range moves its neighbour's end.
            var newMin = Minimum;
            var newMax = Maximum;
            while (Ranges.Count > 1)
            {
                DeleteRange(Ranges[Ranges.Count - 1]);
            }

            Ranges[0].Minimum = newMin;
            Ranges[0].Maximum = newMax;
        }

        private void UpdateRanges()
        {
            // Flags the range at index 0 as first and clears the flag on the others; needed after
            // any insertion at the front or any replacement of the list.
            foreach (var range in ranges)
            {
                range.IsFirstValue = ranges.IndexOf(range) == 0;
            }
        }

        [NotifyPropertyChangedInvocator]
        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // IsDefault is cleared only when a handler is attached, so edits made with no listener
            // keep the map marked as default.
            var handler = PropertyChanged;
            if (handler != null)
            {
                IsDefault = false;
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Create a new datamap using the scheme of a geology style section plot
        /// Block fill color are randomly generated and an extra wide color break
        /// is placed in the middle of each datamap range.
        /// Only performed when data for the datamap is integers.
        /// </summary>
        private void GenerateGeologyBreaks()
        {
            // Random-hue version of GenerateGeologyBreaksFromPalette, with the same layout of one
            // range centred on each integer, but with a lower limit: 250 breaks are refused.
            if (Log)
            {
                MessageBox.Show("Cannot apply geology breaks to log data!");
                return;
            }

            if (Math.Abs(Minimum % 1.0) <= Epsilon && Math.Abs(Maximum % 1.0) <= Epsilon)
            {
                var range = (int)(Maximum - Minimum);
                if (range > 0)
                {
                    var numBreaks = range;
                    if (numBreaks > 50 && numBreaks < 250)
                    {
                        var result = MessageBox.Show($"{numBreaks} Breaks will be created, continue?", "Datamap Warning", MessageBoxButton.YesNo);
                        if (result != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    else if (numBreaks >= 250)
                    {
                        MessageBox.Show($"Cannot apply geology breaks, number of breaks ({numBreaks}) exceeds limits.");
                        return;
                    }

                    var numberMin = Minimum;
                    var numberMax = Maximum;
                    var currentValue = numberMin;
                    Ranges.Clear();
                    // Random.Next excludes its upper bound, so hues fall in 0..359.
                    var randomizer = new Random();

                    // First range
                    var firstRange = new DatamapRange(this);
                    firstRange.IsFirstValue = true;
                    firstRange.Minimum = currentValue;
                    firstRange.MinColor.Hue = randomizer.Next(0, 360);
                    currentValue += .5;
                    firstRange.Maximum = currentValue;
                    Ranges.Add(firstRange);

                    // Middle
                    if (numberMax - numberMin >= 1.5)
                    {
                        for (var i = 0; i < numberMax - numberMin - 1.0; i++)
                        {
                            var middleRange = new DatamapRange(this);
                            middleRange.Minimum = currentValue;
                            currentValue += 1;
                            // The clamp keeps a middle range from ending past Maximum.
                            middleRange.Maximum = currentValue > numberMax ? numberMax : currentValue;
                            middleRange.MinColor.Hue = randomizer.Next(0, 360);
                            Ranges.Add(middleRange);
                        }
                    }

                    // Last range
                    if (!(currentValue >= numberMax))
                    {
                        var lastRange = new DatamapRange(this);
                        lastRange.Minimum = currentValue;
                        lastRange.Maximum = numberMax;
                        lastRange.MinColor.Hue = randomizer.Next(0, 360);
                        Ranges.Add(lastRange);
                    }

                    // Only hues were set, and only on start colors; solid mode makes each range
                    // paint flat in that color.
                    SolidColorBreaks = true;
                    RaisePropertyChanged(string.Empty);
                }
            }
            else
            {
                MessageBox.Show("Cannot apply geology breaks, data is not integer valued.");
            }
        }

        private void EvenlySpaceBreaks()
        {
            // Keeps the range count and colors and re-spaces every break evenly over
            // Minimum..Maximum. Three ranges on 0..90 become 0..30, 30..60 and 60..90; on a log
            // 1..1000 they become 1..10, 10..100 and 100..1000. Nothing happens with a
            // non-positive extent or no ranges.
            var extent = Maximum - Minimum;
            if (extent > 0 && Ranges.Count > 0)
            {
                if (Log)
                {
                    var interval = (Math.Log10(Maximum) - Math.Log10(Minimum)) / Ranges.Count;
                    var current = Math.Log10(Minimum);
                    for (var i = 0; i < Ranges.Count; i++)
                    {
                        Ranges[i].Minimum = Math.Pow(10, current);
                        current += interval;
                        Ranges[i].Maximum = Math.Pow(10, current);
                    }
                }
                else
                {
                    var interval = extent / Ranges.Count;
                    var current = Minimum;
                    for (var i = 0; i < Ranges.Count; i++)
                    {
                        Ranges[i].Minimum = current;
                        current += interval;
                        Ranges[i].Maximum = current;
                    }
                }
            }
        }
    }
}
