/*
 * Holds two static strings: Empty, copied from EmptyStringHolder.Value when the outer static
 * constructor runs, and NullPlaceholder, which is set to null.
 */
namespace ConstantStrings
{
	internal struct StringConstants
	{
		public static string Empty;

		public static string NullPlaceholder;

		static StringConstants()
		{
			StringConstants.Empty = StringConstants.EmptyStringHolder.Value;
			StringConstants.NullPlaceholder = null;
		}

		public struct EmptyStringHolder
		{
			public static readonly string Value;

			static EmptyStringHolder()
			{
				EmptyStringHolder.Value = "";
			}
		}
	}
}
