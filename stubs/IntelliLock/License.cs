// Stand-in for the IntelliLock licensing library (IntelliLock.Licensing), which is not served. Its
// licence verification is not in the tree, so this stand-in never holds a valid licence: a License
// is an empty one, with no entries, no expiry and no hardware lock, which every check refuses.
using System;

namespace IntelliLock.Licensing
{
    public class License
    {
        public DateTime ExpirationDate { get; } = DateTime.MinValue;

        public bool ExpirationDate_Enabled { get; }

        public bool HardwareLock_Enabled { get; }

        /// <summary>The value stored under key, or null when the licence holds none (it holds none).</summary>
        public string GetValue(string key)
        {
            return null;
        }
    }
}
