using System;

namespace Avs.Bridge
{
	/// <summary>
	/// Reads a field's metadata: its counts, coordinate units and each node or cell datum.
	/// </summary>
	public interface IFieldReader : IDisposable
	{
		int NumberOfCoordinates { get; }

		int NumberOfCells { get; }

		int NumberOfNodeData { get; }

		int NumberOfCellData { get; }

		string GetCoordinateUnits();

		FieldDataInfo GetNodeData(int index);

		FieldDataInfo GetCellData(int index);

		/// <summary>
		/// A node or cell datum: its name, units and whether it is vector data.
		/// </summary>
		public class FieldDataInfo
		{
			public FieldDataInfo(string name, string units, bool isVector)
			{
				this.Name = name;
				this.Units = units;
				this.IsVector = isVector;
			}

			public string Name { get; }

			public string Units { get; }

			public bool IsVector { get; }
		}
	}
}
