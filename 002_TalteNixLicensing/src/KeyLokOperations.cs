namespace TalteNix.Licensing
{
    /// <summary>
    /// Operation codes sent to the protection key. 
    /// </summary>
    internal static class KeyLokOperations
    {
        // Closes all file descriptors.
        internal const int TERMINATE = -1;

        // Checks whether a protection key is connected (but not the type of device).
        internal const int KLCHECK = 1;

        // Checks whether passwords are correct.
        internal const int READAUTH = 2;

        // Indicates the serial number of the key as a number.
        internal const int GETSN = 3;

        // Reads the global shared variable in the key.
        internal const int GETVARWORD = 4;

        // Authenticates the passwords.
        internal const int WRITEAUTH = 5;

        // Writes the global shared variable in the key.
        internal const int WRITEVARWORD = 6;

        // Decreases the value of a cell of the flash variables.
        internal const int DECREMENTMEM = 7;

        // Reads the expiration date set in the key.
        internal const int GETEXPDATE = 8;

        // Checks the lease expiration date.
        internal const int CKLEASEDATE = 9;

        // Sets the expiration date in the key.
        internal const int SETEXPDATE = 10;

        // Sets the maximum number of networked software instances in the key.
        internal const int SETMAXUSERS = 11;

        // Reads the maximum number of networked software instances set in the key.
        internal const int GETMAXUSERS = 12;

        // Updates the remote Update Cheksums in a Fortress licence.
        internal const int DOREMOTEUPDATE = 21;

        // Sets the serial number in a Fortress firm code.
        internal const int SETLONGSN = 31;

        // Reads the maximum number of networked software instances set in a key.
        internal const int GETABSOLUTEMAXUSERS = 32;

        // Reads the hardware type of the protection key.
        internal const int GETDONGLETYPE = 33;

        // Checks the date/time of the time clock.
        internal const int CKREALCLOCK = 82;

        // Reads a block (with authentication if required).
        internal const uint READBLOCK = 84u;

        // Writes a block (with authentication if required).
        internal const uint WRITEBLOCK = 85u;

        // Defines the target serial number.
        internal const int SELECTTARGETSN = 88;

        // Returns the entire serial number (in byte strings).
        internal const int GETLONGSN = 89;

        // Sets the action to switch on the LED.
        internal const int LEDON = 90;

        // Sets the action to switch off the LED.
        internal const int LEDOFF = 91;
    }
}
