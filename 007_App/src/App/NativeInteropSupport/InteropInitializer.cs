/*
 * Base class whose static constructor sets IsInitialized; deriving buffer classes trigger it on
 * first construction.
 */
namespace App.NativeInteropSupport
{
    internal class InteropInitializer
    {
        public static bool IsInitialized;

        public InteropInitializer()
        {
        }

        static InteropInitializer()
        {
            InteropInitializer.IsInitialized = true;
        }
    }
}
