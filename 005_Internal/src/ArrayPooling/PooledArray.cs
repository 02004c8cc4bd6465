using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Text.Formatting;

namespace ArrayPooling
{
	internal static class PooledArray<T>
	{
		/// <summary>
		/// The shared pool may hand back an array longer than minimumLength, so callers must track
		/// the length they asked for.
		/// </summary>
		internal static T[] Rent(int minimumLength)
		{
			return ArrayPool<T>.Shared.Rent(minimumLength);
		}

		/// <summary>
		/// Each rented array should be returned once and not used afterwards. With clearArray
		/// false, old contents stay visible to the next renter.
		/// </summary>
		internal static void Return(T[] array, bool clearArray = false)
		{
			ArrayPool<T>.Shared.Return(array, clearArray);
		}
	}
}
