/*
 * Internal class with only an empty public constructor and no state.
 */
namespace ScriptLoading
{
	internal class ScriptInitializer
	{
		public ScriptInitializer()
		{
		}
	}
}
