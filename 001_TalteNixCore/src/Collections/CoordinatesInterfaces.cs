using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using TalteNix.Core.Collections;

namespace TalteNix.Core.Collections
{
	/// <summary>
	///   An ordered collection of [x, y, z] coordinates.
	/// </summary>
	public interface ICoordinates : IList< Point3D >
	{
		/// <summary>
		///   Returns a rectange bounding all the points within the collection.
		/// </summary>
		Rect3D  Bounds { get; }
		
		/// <summary>
		///   Returns the number of dimensions that the coordinates span. 
		/// </summary>
		/// <value> 
		///   The dimension count.
		/// </value>
		int  Dimensions { get; }
		
		/// <summary>
		///   Returns the actualy number of dimensions that these coordinates contain.
		///   Must be between 1 and 3. Usually this is contant outseide of Resizing.
		/// </summary>
		/// <value>
		///   The number of storage dimensions.
		/// </value>
		int  StorageDimensions { get; }
		
		/// <summary>
		///   Gets or sets the units for the underlying data. Defaults to pixels. 
		/// 
		///   This is merely a string used to display the data. It is the responsibility 
		///   of the consumer of this information to perform any conversions to and 
		///   from the data itself from that string.
		/// 
		///   This will be appended as a suffix on any data representation, so make
		///   sure to also postifx it especially with digit representations.
		/// </summary>
		/// <value>
		///   The Units.
		/// </value>
		string  Units { get; set; }
		
		/// <summary>
		///   Invalidates the points bounds, which will cause it to be recalculated when next requested.
		/// </summary>
		void  InvalidateBounds();

		/// <summary>
		///   Sets the number of dimensions that this ICoordinates stores. This may be either
		///   2 for windows coordinates or 1 or 3 for 3D.
		/// 
		///   Calling this function will discard all exisiting points, since re-sizeing from
		///   3d to 2d involves conversions and could lose information.
		/// </summary>
		void  SetSize( int size );


		/// <summary>
		///   Resizes the coordinates. If the new size does not include the 3rd dimension it
		///   will be discarded.
		/// </summary>
		void  Resize ( int newSize );
		
		/// <summary>
		/// Adds an enumerable of points to the and invalidates the Bounds.
		/// </summary>
		void  AddRange( IEnumerable< Point3D > points );


		/// <summary>
		///   Returns a copy of this Coordinates instance.
		/// </summary>
		ICoordinates Clone();

		/// <summary>
		///   Returns a new _empty_ Coordinates instance configured for the same number 
		///   of dimensions and the same units, but containing no points.
		/// </summary>
		ICoordinates CloneEmpty();


		/// <summary>
		///   Returns coordinates in 2D with the same units, but only utilizing the x and y of the original.
		/// </summary>
		ICoordinates2D ToCoordinates2D();
	}
}

namespace TalteNix.Core.Collections
{
	/// <summary>
	///   An ordered collection of [x, ,y] or [x, z] coordinates 
	/// </summary>
	public interface ICoordinates2D : IList< Point >
	{
		/// <summary>
		/// This is the 2D counterpart of the Bounds in ICoordinates. InvalidateBounds has to be
		/// called after the points change so the bounds are recalculated.
		/// </summary>
		Rect Bounds { get; }
		
		/// <summary>
		///   Returns the number of dimensions that the coordinates span. 
		/// </summary>
		/// <value> 
		///   The dimension count.
		/// </value>
		int  Dimensions { get; }
		
		/// <summary>
		///   Returns the actualy number of dimensions that these coordinates contain.
		///   Must be between 1 and 3. Usually this is contant outseide of Resizing.
		/// </summary>
		int  StorageDimensions { get; }

		/// <summary>
		///   Gets or sets the units for the underlying data. Defaults to pixels. 
		/// 
		///   This is merely a string used to display the data. It is the responsibility 
		///   of the consumer of this information to perform any conversions to and 
		///   from the data itself from that string.
		/// 
		///   This will be appended as a suffix on any data representation, so make
		///   sure to also postifx it especially with digit representations.
		/// </summary>
		/// <value>
		///   The Units.
		/// </value>
		string  Units { get; set; }

		/// <summary>
		///   Invalidates the points bounds, which will cause it to be recalculated when next requested.
		/// </summary>
		void  InvalidateBounds();

		/// <summary>
		///   Sets the number of dimensions that this ICCoordinates stores. This may be either
		///   2 for windows coordinates or 1 or 3 for 3D.
		/// 
		///   Calling this function will discard all exisiting points, since re-sizeing from
		///   3d to 2d involves conversions and could lose information.
		/// </summary>
		void SetSize( int size );


		/// <summary>
		///   Resizes the coordinates. If the new size does not include the 3rd dimension it
		///   will be discarded.
		/// </summary>
		void  Resize ( int newSize );
		
		/// <summary>
		/// Adds an enumerable of points to the and invalidates the Bounds.
		/// </summary>
		void AddRange( IEnumerable< Point > points );


		/// <summary>
		///   Returns a copy of this ICoordinates2D instance.
		/// </summary>
		ICoordinates2D Clone();

		/// <summary>
		///   Returns a new _empty_ ICoordinates2D instance configured for the same number 
		///   of dimensions and the same units, but containing no points as to a copy.
		/// </summary>
		ICoordinates2D CloneEmpty();


		/// <summary>
		///   Returns these coordinates as 3D coordinates with the same units.
		/// </summary>
		ICoordinates ToCoordinates3D();
	}
}
