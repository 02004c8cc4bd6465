using Newtonsoft.Json.Linq;
using System;
using System.Windows.Media.Media3D;

namespace TalteNix.Presentation.DataToColor
{
    /// <summary>
    /// A subset of the discrete color palette. Each subset has boundaries on and within a color space, specifying minima and maxima in each channel. 
    /// A color is generally drawn from a uniform distribution.
    /// </summary>
    public class DiscretePaletteSubset
    {
        private Random rand;

        /// <summary>
        /// Creates an instance of a subset of a color palette. All channels need to be nonnegative and normalized.
        /// </summary>
        /// <param name="rand">The random number generator from the parent palette.</param>
        /// <param name="weight">The relative weight of the color subset compared to other subsets, in (0,infty).</param>
        /// <param name="hueMin">The minimum value for hue, in (0,1).</param>
        /// <param name="hueMax">The maximum value for hue, in (0,1). Greater than hueMin.</param>
        /// <param name="satMin">The minimum value for saturation, in (0,1).</param>
        /// <param name="satMax">The maximum value for saturation, in (0,1). Greater than satMin.</param>
        /// <param name="valMin">The minimum value for value, in (0,1).</param>
        /// <param name="valMax">The maximum value for value, in (0,1). Greater than valMin.</param>
        /// <param name="rampType">The current type of color ramp for the HSVA subset. The 4th channel (A) generally is not subject to this.</param>
        public DiscretePaletteSubset(Random rand, double weight, double hueMin, double hueMax, double satMin, double satMax, double valMin, double valMax, ColorRampParameter rampType = ColorRampParameter.None)
        {
            this.rand = rand;
            this.Weight = weight;
            this.HueMinimum = hueMin;
            this.HueMaximum = hueMax;
            this.SaturationMinimum = satMin;
            this.SaturationMaximum = satMax;
            this.ValueMinimum = valMin;
            this.ValueMaximum = valMax;
            this.RampType = rampType;
        }

        ///  Properties
        public ColorRampParameter RampType { get; set; }

        public int Seed { get; private set; }

        public double Weight { get; set; }

        public double HueMinimum { get; set; }
        public double HueMaximum { get; set; }
        public double SaturationMinimum { get; set; }
        public double SaturationMaximum { get; set; }
        public double ValueMinimum { get; set; }
        public double ValueMaximum { get; set; }

        /// <summary>
        /// Draws a colour; rampPosition is used only by the Hue, Saturation and Value ramps,
        /// previousColor and stepSize only by RandomWalk.
        /// </summary>
        public ColorViewModel GetNextColor(double rampPosition = 0d, ColorViewModel previousColor = null, double stepSize = 0d)
        {
            ///  Since this data is structured so that each RampType shares these basic properties, then only make what is needed.
            int precision = 10000;
            // Random.Next needs integer bounds, so ranges are scaled by 10000: hue 0.25 to 0.5
            // gives Next(2500, 5000), about 0.2500 to 0.4999.
            double h = (double)rand.Next((int)(this.HueMinimum * precision), (int)(this.HueMaximum * precision)) / (double)precision;
            // The upper bound is exclusive, and Next throws if the scaled minimum exceeds the
            // scaled maximum.
            double s = (double)rand.Next((int)(this.SaturationMinimum * precision), (int)(this.SaturationMaximum * precision)) / (double)precision;
            // These three draws happen for every ramp type, even RandomWalk and the channel
            // replaced by the ramp, so the shared stream always advances.
            double v = (double)rand.Next((int)(this.ValueMinimum * precision), (int)(this.ValueMaximum * precision)) / (double)precision;
            ColorViewModel c = new ColorViewModel();
            switch (this.RampType)
            {
                // Draws its own values from the same generator after the three above.
                case ColorRampParameter.RandomWalk:
                    c.CopyFrom(GetRandomWalkColor(previousColor, stepSize));
                    break;
                case ColorRampParameter.None:
                    c.Hue = h;
                    c.Saturation = s;
                    c.Value = v;
                    break;
                case ColorRampParameter.Hue:
                    // Linear in rampPosition: hue 0.2 to 0.6 at position 0.5 gives 0.4.
                    c.Hue = HueMinimum + (rampPosition * (HueMaximum - HueMinimum));
                    c.Saturation = s;
                    c.Value = v;
                    break;
                case ColorRampParameter.Saturation:
                    c.Hue = h;
                    c.Saturation = SaturationMinimum + (rampPosition * (SaturationMaximum - SaturationMinimum));
                    c.Value = v;
                    break;
                case ColorRampParameter.Value:
                    c.Hue = h;
                    c.Saturation = s;
                    c.Value = ValueMinimum + (rampPosition * (ValueMaximum - ValueMinimum));
                    break;
            }
            // A RampType outside these cases returns an unset ColorViewModel.
            return c;
        }

        /// <summary>
        /// This is used to reinitialize the pulled random samples from the original parent palette color to ensure data is 
        /// colored appropriately.
        /// </summary>
        /// <param name="rand">A new instantiated random number generator, generally passed from the parent palette object's Rand.</param>
        public void ResetSeed(Random rand)
        {
            // Only the reference changes; the Seed property is left as it is.
            this.rand = rand;
        }

        /// <summary>
        /// Serializes the color subset to a JSON-format string.
        /// </summary>
        /// <returns>A JSON-format string</returns>
        public string SaveToJsonString()
        {
            // Unlike the palette's saver, RampType is not written here.
            JObject jSubsetData = new JObject(
                new JProperty("Seed", this.Seed),
                new JProperty("Weight", this.Weight),
                new JProperty("MinSat", this.SaturationMinimum),
                new JProperty("MaxSat", this.SaturationMaximum),
                new JProperty("MinVal", this.ValueMinimum),
                new JProperty("MaxVal", this.ValueMaximum),
                new JProperty("MinHue", this.HueMinimum),
                new JProperty("MaxHue", this.HueMaximum)
                );
            return jSubsetData.ToString();
        }

        /// <summary>
        /// Creates a new instance of a random color palette from a JSON-format string.
        /// </summary>
        /// <param name="data">A JSON-format string format with the relevant subset data.</param>
        /// <param name="parent">The palette containing the original color</param>
        /// <returns></returns>
        public static DiscretePaletteSubset CreateFromJsonString(string data, DiscreteColorPalette parent)
        {
            JObject jSubsetData = JObject.Parse(data);
            int seed = (int)jSubsetData["Seed"];
            double weight = (float)jSubsetData["Weight"];
            double minSat = (float)jSubsetData["MinSat"];
            double maxSat = (float)jSubsetData["MaxSat"];
            double minVal = (float)jSubsetData["MinVal"];
            double maxVal = (float)jSubsetData["MaxVal"];
            double minHue = (float)jSubsetData["MinHue"];
            double maxHue = (float)jSubsetData["MaxHue"];
            // The subset always starts with RampType None, since the string holds no ramp.
            return new DiscretePaletteSubset(parent.Rand, weight, minHue, maxHue, minSat, maxSat, minVal, maxVal, ColorRampParameter.None);
        }

        /// <summary>
        /// Draws two angles from the generator; the Point3D returned is always the default one and
        /// the walk is never applied.
        /// </summary>
        private Point3D ConstrainedRandomWalk(Point3D startingPoint, double stepSize, Point3D min, Point3D max)
        {
            Point3D step = new Point3D();
            double t = rand.NextDouble() * Math.PI;
            double p = rand.NextDouble() * 2 * Math.PI;
            return step;
        }

        private ColorViewModel GetRandomWalkColor(ColorViewModel previousColor, double stepSize)
        {
            ColorViewModel viewModel = new ColorViewModel();
            // With no previous colour the walk starts from a uniform draw inside the bounds, the
            // same way as the None ramp.
            if (previousColor == null)
            {
                int precision = 10000;
                double h = (double)this.rand.Next((int)(this.HueMinimum * precision), (int)(this.HueMaximum * precision)) / (double)precision;
                double s = (double)this.rand.Next((int)(this.SaturationMinimum * precision), (int)(this.SaturationMaximum * precision)) / (double)precision;
                double v = (double)this.rand.Next((int)(this.ValueMinimum * precision), (int)(this.ValueMaximum * precision)) / (double)precision;
                viewModel.Hue = h;
                viewModel.Saturation = s;
                viewModel.Value = v;

            }
            else
            {
                ///  Define random walk parameters
                double azimuth = rand.NextDouble() * Math.PI;
                double polar = rand.NextDouble() * 2 * Math.PI;

                ///  Widen hue steps around a central hue
                double peakHue = 140;
                double peakGain = 2;
                double peakWidth = 20;

                ///  Find change in state
                double deltaH = (1 + peakGain * Math.Exp(-Math.Pow(previousColor.Hue - peakHue, 2) / (2 * peakWidth * peakWidth))) * 180 * stepSize * Math.Sin(azimuth) * Math.Cos(polar);
                double deltaS = stepSize * Math.Sin(azimuth) * Math.Sin(polar);
                double deltaV = stepSize * Math.Cos(azimuth);

                ///  Get Next State and return through ViewModel
                double h = previousColor.Hue + deltaH > this.HueMaximum ? previousColor.Hue + deltaH - this.HueMaximum + this.HueMinimum : previousColor.Hue + deltaH;
                double s = previousColor.Saturation + deltaS > this.SaturationMaximum ? previousColor.Saturation + deltaS - this.SaturationMaximum + this.SaturationMinimum : previousColor.Saturation + deltaS;
                double v = previousColor.Value + deltaV > this.ValueMaximum ? previousColor.Value + deltaV - this.ValueMaximum + this.ValueMinimum : previousColor.Value + deltaV;
                // Values below the minimum wrap the other way; each wrap is applied once, so a
                // step wider than the range can still leave the bounds.
                viewModel.Hue = h < this.HueMinimum ? this.HueMaximum - this.HueMinimum + h : h;
                viewModel.Saturation = s < this.SaturationMinimum ? this.SaturationMaximum - this.SaturationMinimum + s : s;
                viewModel.Value = v < this.ValueMinimum ? this.ValueMaximum - this.ValueMinimum + v : v;
            }

            return viewModel;
        }
    }
}
