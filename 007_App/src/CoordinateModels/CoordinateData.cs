/*
 * Pairs a read-only list of coordinates with a units string; both setters store the given
 * reference as is, with no checks, so null is accepted.
 */
using System.Collections.Generic;

namespace CoordinateModels
{
	public class CoordinateData
	{
		private IReadOnlyList<double> coordinates;

		private string units;

		public IReadOnlyList<double> Coordinates
		{
			get
			{
				return this.coordinates;
			}
			set
			{
				this.coordinates = value;
			}
		}

		public string Units
		{
			get
			{
				return this.units;
			}
			set
			{
				this.units = value;
			}
		}
	}
}
