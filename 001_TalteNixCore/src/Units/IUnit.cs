using System.Collections.Generic;

namespace TalteNix.Core.Units
{
	/// <summary>
	///   The interface for various types of units of measurement (i.e. SI, Metric, Clinical)
	/// </summary>
	public interface IUnit
	{
		///<summary>
		///   Gets the name.
		///</summary>
		string  Name { get; }

		///<summary>
		///   Gets the default symbol.
		///</summary>
		string DefaultSymbol { get; }

		///<summary>
		///   Gets all symbols.
		///</summary>
		IEnumerable< string > Symbols { get; }
	}
}
