namespace TalteNix.Licensing
{
    /// <summary>
    /// Access codes used to validate, read and write the protection key. 
    /// </summary>
    internal static class KeyLokCodes
    {
        // Validation codes.
        internal const int Validate1 = 1834;

        /// <summary>
        /// Second of three validation codes. Changing any one value alters the whole validation
        /// set.
        /// </summary>
        internal const int Validate2 = 36434;

        internal const int Validate3 = 4721;

        // Client identification codes.
        internal const int ClientID1 = 26866;

        /// <summary>
        /// Second client identification code, paired with ClientID1.
        /// </summary>
        internal const int ClientID2 = 65358;

        // Read access codes.
        internal const int Read1 = 46653;

        /// <summary>
        /// Read access codes come as a set of three, like the write codes below.
        /// </summary>
        internal const int Read2 = 29846;

        internal const int Read3 = 23813;

        // Write access codes.
        internal const int Write1 = 32976;

        internal const int Write2 = 40390;

        internal const int Write3 = 60374;
    }
}
