/*
 * Reports module nesting depth by calling NativeModule on every read of the property; nothing is
 * cached.
 */
using System;

namespace App.ModuleInspection
{
    public sealed class ModuleNestingInfo : IModuleNestingProvider
    {
        #region privates
        #endregion privates

        #region publics
        public ModuleNestingInfo()
        {
        }

        public int ModuleNestingDepth
        {
            get
            {
                int result = NativeModule.GetModuleNestingDepth();
                // Keeps this instance reachable until the native call has returned.
                System.GC.KeepAlive(this);
                return result;
            }
        }
        #endregion publics

        #region data
        #endregion data
    }
}
