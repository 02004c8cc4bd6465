using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TalteNix.Presentation.DataToColor
{
    /// <summary>
    /// Holds weighted subsets and picks one per request; every subset draws from this palette's
    /// Rand, so one seed fixes the whole colour sequence.
    /// </summary>
    public class DiscreteColorPalette
    {
        private int seed;
        /// <summary>
        /// Last colour handed out, fed to random-walk subsets as their starting point; ResetSeed
        /// and ChangeSeed clear it so the walk restarts.
        /// </summary>
        private ColorViewModel previousColor;

        /// <summary>
        /// Creates an instance of a palette to generate random individual colors.
        /// </summary>
        /// <param name="name">A name to keep track of in the collection of palettes.</param>
        /// <param name="seed">An optional seed to initialize the pseudorandom generator and deal with catagorical variables. This value is input into the new Random(int) function.</param>
        /// <param name="stepSize">The relational between subsequent colors, if those are considered between different variables in the same palette. 0 is the same color, 1 would be the maximum step between colors.</param>
        public DiscreteColorPalette(string name, int seed, double stepSize)
        {
            this.seed = seed;
            this.StepSize = stepSize;
            // Created once here and handed to each subset by reference, so all subsets consume one
            // shared random stream.
            this.Rand = new Random(seed);
            this.Name = name;
            this.Subsets = new List<DiscretePaletteSubset>();
        }

        /// <summary>
        /// This is the maximum extent of the step size between colors.
        /// </summary>
        public double StepSize { get; set; }

        /// <summary>
        /// The pseudorandom number generator used to create colors based on a random walk.
        /// </summary>
        public Random Rand { get; private set; }

        /// <summary>
        /// A list of the subsets defining parts of the palette.
        /// </summary>
        public IList<DiscretePaletteSubset> Subsets { get; private set; }

        /// <summary>
        /// The seed used to initialize the pseudorandom generator.
        /// </summary>
        public int Seed => this.seed;

        /// <summary>
        /// This shuffles all colors around, preferentially putting colors with similar weights closer together.
        /// </summary>
        public bool Mixed { get; set; }

        /// <summary>
        /// Identifies the palette.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Samples the palette at a particular location, based on list of subsets within the object.
        /// </summary>
        /// <param name="mixed">If true, the methods will focus on deterministic selection. The parameter rampPosition will be ignored, even if set to a value.</param>
        /// <param name="rampPosition">The ramping parameter of color, to be used when mixed is false.</param>
        /// <returns>An object containing 3 doubles, one in each channel (red, green, blue), each in the range (0,1)</returns>
        public ColorViewModel GetColor(bool mixed = true, double rampPosition = 0.0)
        {
            ColorViewModel c = new ColorViewModel();
            // With no subsets the freshly constructed, unset ColorViewModel is returned.
            if (this.Subsets.Any())
            {
                if (mixed)
                {
                    ///  sum the weights, then take a random sample
                    double sample = Rand.NextDouble() * this.Subsets.AsEnumerable().Sum(s => s.Weight);

                    ///  go through intervals of the sum of the wieghts until we get to the random sample of the sum of the weights:
                    double cursor = 0.0;
                    // Weighted pick: with weights 1 and 3 the sum is 4, so a sample of 0.9 lands
                    // in subset 0 and 2.5 in subset 1.
                    for (int i = 0; i < this.Subsets.Count; i++)
                    {
                        /// inside an interval, generate the random color sample and return the color
                        /// this preferentially puts colors adjacent to intervals with similar weights
                        if (cursor + this.Subsets[i].Weight >= sample)
                        {
                            // Copying into c keeps the returned object distinct from the one the
                            // subset built.
                            c.CopyFrom(this.Subsets[i].GetNextColor());
                            // Runs in both branches so a later random-walk request continues from
                            // whatever colour came last.
                            this.previousColor = c;
                            return c;
                        }
                        else
                        {
                            cursor = cursor + this.Subsets[i].Weight;
                        }
                    }
                }
                else
                {
                    double cursor = 0.0;
                    for (int i = 0; i < this.Subsets.Count; i++)
                    {
                        // Maps rampPosition from 0 to 1 onto the summed weights, so with weights 1
                        // and 3, a position of 0.5 gives 2.0 and falls in subset 1.
                        double trueRampPosition = rampPosition * this.Subsets.AsEnumerable().Sum(s => s.Weight);
                        if (cursor + this.Subsets[i].Weight >= trueRampPosition)
                        {
                            // The subset gets the raw rampPosition, not the position inside its
                            // own interval, so each ramp spans the whole 0 to 1 range.
                            c.CopyFrom(this.Subsets[i].GetNextColor(rampPosition, this.previousColor, this.StepSize));
                            this.previousColor = c;
                            return c;
                        }
                        else
                        {
                            cursor = cursor + this.Subsets[i].Weight;
                        }
                    }
                }
            }
            // Also reached if no interval catches the sample, which needs a weight sum that is
            // zero or negative.
            return c;
        }

        /// <summary>
        /// Saves the data within the object to a JSON-format string.
        /// </summary>
        public string SaveToJsonString()
        {
            // Palette fields are written first and the subsets go under PaletteSubsets, the key
            // LoadFromJsonString reads.
            JObject jProfile = new JObject(
                new JProperty("Name", this.Name),
                new JProperty("Mixed", this.Mixed),
                new JProperty("StepSize", this.StepSize),
                new JProperty("Seed", this.seed)
                );

            JArray jSubsets = new JArray();
            foreach (DiscretePaletteSubset subset in this.Subsets)
            {
                // RampType is written as its integer enum value under both RampType and Ramp; the
                // loader reads only RampType.
                jSubsets.Add(new JObject(
                    new JProperty("RampType", subset.RampType),
                    new JProperty("Seed", subset.Seed),
                    new JProperty("Ramp", subset.RampType),
                    new JProperty("Weight", subset.Weight),
                    new JProperty("MinSat", subset.SaturationMinimum),
                    new JProperty("MaxSat", subset.SaturationMaximum),
                    new JProperty("MinVal", subset.ValueMinimum),
                    new JProperty("MaxVal", subset.ValueMaximum),
                    new JProperty("MinHue", subset.HueMinimum),
                    new JProperty("MaxHue", subset.HueMaximum)
                    ));
            }

            jProfile.Add("PaletteSubsets", jSubsets);

            return jProfile.ToString();
        }

        /// <summary>
        /// Resets the seed of the pulled from random number generator.
        /// </summary>
        public void ResetSeed()
        {
            // Subsets keep references to the old generator, so each must be re-pointed at the new
            // one or they would carry on the old sequence.
            this.Rand = new Random(this.seed);
            this.previousColor = null;
            foreach (DiscretePaletteSubset subset in this.Subsets)
            {
                subset.ResetSeed(this.Rand);
            }
        }

        /// <summary>
        /// Changes the seed of the pulled from random number generator.
        /// </summary>
        public void ChangeSeed(int seed)
        {
            // Seed, generator and subsets all change together so Seed keeps matching the stream in
            // use.
            this.seed = seed;
            this.Rand = new Random(this.seed);
            this.previousColor = null;
            foreach (DiscretePaletteSubset subset in this.Subsets)
            {
                subset.ResetSeed(this.Rand);
            }
        }

        /// <summary>
        /// Loads serialized data into a new instance of a color palette.
        /// </summary>
        /// <param name="data">A string of data serialized from object.</param>
        /// <returns>An instance of the object stored in a JSON string.</returns>
        public static DiscreteColorPalette LoadFromJsonString(string data)
        {
            try
            {
                JObject jProfile = JObject.Parse(data);
                ///  Instantiate basic palette object
                DiscreteColorPalette p = new DiscreteColorPalette((string)jProfile["Name"], (int)jProfile["Seed"], (double)jProfile["StepSize"]);
                p.Mixed = (bool)jProfile["Mixed"];

                ///  Instantiate and fill subsets
                foreach (JToken j in (JArray)jProfile["PaletteSubsets"])
                {
                    int seed = (int)j["Seed"];
                    // Values are read as float and widened, so loaded doubles can differ slightly
                    // from the saved ones.
                    double weight = (float)j["Weight"];
                    double minSat = (float)j["MinSat"];
                    double maxSat = (float)j["MaxSat"];
                    double minVal = (float)j["MinVal"];
                    double maxVal = (float)j["MaxVal"];
                    double minHue = (float)j["MinHue"];
                    double maxHue = (float)j["MaxHue"];
                    ColorRampParameter rampType = (ColorRampParameter)((int)j["RampType"]);
                    // The saved subset Seed is read but not passed on; every subset shares the new
                    // palette's Rand.
                    DiscretePaletteSubset newSubset = new DiscretePaletteSubset(p.Rand, weight, minHue, maxHue, minSat, maxSat, minVal, maxVal, rampType);
                    p.Subsets.Add(newSubset);
                }
                return p;
            }
            catch (Exception e)
            {
                // Failures are shown to the user and the method returns null, so callers must
                // check for null.
                MessageBox.Show(e.Message);
            }
            return null;
        }
    }
}
