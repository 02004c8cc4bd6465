using System;

namespace TalteNix.Core.Math
{
	/// <summary>
	///   Sort order of a point collection.
	/// </summary>
	public enum PointSortOrder
	{
		/// <summary>
		/// These integer values are explicit. Changing them would alter any value that was stored
		/// as a number.
		/// </summary>
		Unsorted = 0,
		SortedByDistance = 1,
		SortedById = 2
	}

	/// <summary>
	///   Indicator for added or found (enclosing) point in a sorted collection.
	/// </summary>
	public enum PointStatus
	{
		/// <summary>
		/// Added is 0 and Found is 1. Keep these explicit values stable.
		/// </summary>
		Added = 0, // added point
		Found = 1 // found enclosing point
	}
}
