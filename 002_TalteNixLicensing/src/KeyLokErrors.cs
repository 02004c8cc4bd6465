namespace TalteNix.Licensing
{
    /// <summary>
    /// Result codes returned by the protection key. 
    /// </summary>
    internal static class KeyLokErrors
    {
        /*
         * Result codes
         */

        // No error.
        internal const long KEY_ERROR_NOERROR = 0;

        // No valid response to wake - up challenge, HID - extensions only.
        internal const long KEY_ERROR_FORTRESS_NOAUTHENTICATION = 0x20000301;

        // Content of protected folder not found.
        internal const long KEY_ERROR_FORTRESS_NOFOLDER = 0x20000302;

        // PIN code required Error.
        internal const long KEY_ERROR_FORTRESS_WRONGPIN = 0x20000303;

        // Error encountered during External Interface execution: missing File, unsupported parameters or other error.
        internal const long KEY_ERROR_EXE_ERROR = 0x20000304;

        // The device REAL-CLOCK is not set.
        internal const long KEY_ERROR_NO_REALCLOCK = 0x20000018;

        // The device REAL-CLOCK has zero power (battery).
        internal const long KEY_ERROR_RTC_NO_POWER = 0x20000019;
    }
}
