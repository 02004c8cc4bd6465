/*
 * Declares the enums and logging interface shared by the licensing code, and the P/Invoke entry
 * points into two native libraries, KL2DLL64.DLL and sx32w.dll. The two static classes hold only
 * extern signatures, so the runtime resolves each DLL when one of its functions is first called,
 * and throws DllNotFoundException if the file cannot be loaded. Every sx32w.dll binding takes a
 * packet byte array as its first argument, so that buffer is the only state the managed side
 * passes between those calls.
 */
namespace TalteNix.Licensing
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// Members run 0 through 17 with no gaps or duplicates, and the underlying type is int. The A/B
    /// pairs such as LicenseTypeA and LicenseTypeB are separate members with different values.
    /// </summary>
    [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public enum TalteNixCell
    {
        LicenseTypeA = 0,
        LifetimeA = 1,
        Version = 2,
        LicenseTypeB = 3,
        FloatingLicenses = 4,
        CustomerIdString = 5,
        CLIAutomation = 6,
        PdfCreator = 7,
        LifetimeB = 8,
        MVSPort = 9,
        EnterVolPort = 10,
        EVSPort = 11,
        HardwareId = 12,
        TempDeathDate = 13,
        LastReadDate = 14,
        MaintenanceDate = 15,
        LongFormatTempDeathDateSuperPro = 16,
        LongFormatLastReadDateSuperPro = 17
    }

    /// <summary>
    /// Value 1 is not assigned, so (TalteNixProduct)1 gives a value that Enum.IsDefined rejects.
    /// EnumMember makes each name the serialized form under data-contract serialization.
    /// </summary>
    [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public enum TalteNixProduct : ushort
    {
        [global::System.Runtime.Serialization.EnumMember] None = 0,
        [global::System.Runtime.Serialization.EnumMember] EnterVolForArcGis = 2,
        [global::System.Runtime.Serialization.EnumMember] EnterVolTools = 3,
        [global::System.Runtime.Serialization.EnumMember] EnterVolGeoStats = 4,
        [global::System.Runtime.Serialization.EnumMember] EnterVolGeology = 5,
        [global::System.Runtime.Serialization.EnumMember] EarthVolumetricStudio = 6,
        [global::System.Runtime.Serialization.EnumMember] PdfCreator = 7
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    internal static class KeyLokFortressNative
    {
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "KFUNC")]
        internal static extern uint KFUNC(int arg1, int arg2, int arg3, int arg4);
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "KEYBD")]
        internal static extern uint KEYBD(int arg1);
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "KBLOCK")]
        internal static extern uint KBLOCK(uint task, uint address, uint byteCount, ushort[] pArray);
        /// <summary>
        /// The three strings are marshalled as ANSI. The StringBuilder carries data both ways, and
        /// its capacity should cover SizeBuffer, which as a ushort cannot exceed 65535.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "KEXEC")]
        internal static extern uint KEXEC(string ExeDir, string ExeFile, string UserPin,
                                          global::System.Text.StringBuilder InBuffer, ushort SizeBuffer);
        /// <summary>
        /// A raw nint is passed rather than an array, so the marshaller does no copying: the caller
        /// must allocate unmanaged memory of the right size and free it afterwards.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "KGETGUSN")]
        internal static extern void KGETGUSN(nint pArray);
        /// <summary>
        /// iMaxSN is the only bound the native side receives for the unmanaged block behind
        /// pSNArray.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "KGETSNS")]
        internal static extern uint KGETSNS(nint pSNArray, uint iMaxSN);
        [global::System.Runtime.InteropServices.DllImport("KL2DLL64.DLL", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "GETLASTKEYERROR")]
        internal static extern ulong GETLASTKEYERROR();
    }


    /// <summary>
    /// Missing is 0, so default(LicenseTypeEnum) and any field that was never set read as Missing.
    /// </summary>
    [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public enum LicenseTypeEnum : ushort
    {
        Missing = 0,
        Demo = 1,
        Fixed = 2,
        Floating = 3,
        Enterprise = 4,
        FixedOrDemo = 5
    }

    /// <summary>
    /// Permanent is 0 and is therefore the default value of any unset field.
    /// </summary>
    [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public enum LifetimeType : ushort
    {
        Permanent = 0,
        Temporary = 1
    }

    /// <summary>
    /// Values rise from Information to Error, so a test such as type &gt;= LogType.Warning selects
    /// both warnings and errors.
    /// </summary>
    [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public enum LogType
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }


    /// <summary>
    /// Implementers must supply both overloads, one of which takes no LogType.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface ILogger
    {
        void Log(string message);
        void Log(LogType type, string message);
    }

    /// <summary>
    /// Each binding returns a ushort status code. SecuritySafeCritical allows transparent code to
    /// call these critical externs.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    internal static class SproNative
    {
        /// <summary>
        /// The buffer's size is passed separately, so packetSize must not exceed packet.Length.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproFormatPacket")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproFormatPacket(byte[] packet, uint packetSize);
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproInitialize")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproInitialize(byte[] packet);
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproFindFirstUnit")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproFindFirstUnit(byte[] packet, ushort developerId);
        /// <summary>
        /// Only the packet is passed here, so any search position from RNBOsproFindFirstUnit can
        /// only be carried inside that buffer.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproFindNextUnit")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproFindNextUnit(byte[] packet);
        /// <summary>
        /// The word that is read comes back through the ref parameter, while the return value
        /// carries only the status.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproRead")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproRead(byte[] packet, ushort address, ref ushort data);
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproWrite")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproWrite(byte[] packet, ushort writePassword, ushort address, ushort data, byte accessCode);
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproGetVersion")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproGetVersion(byte[] packet, ref byte majVerion, ref byte minVersion, ref byte revision, ref byte osDrvrType);
        /// <summary>
        /// LPStr marshals serverName as a null-terminated ANSI string.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproSetContactServer")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproSetContactServer(byte[] packet, [MarshalAs(UnmanagedType.LPStr)] string serverName);
        [global::System.Runtime.InteropServices.DllImport("sx32w.dll", CharSet = CharSet.Ansi, EntryPoint = "RNBOsproCheckTerminalService")]
        [global::System.Security.SecuritySafeCritical]
        internal static extern ushort RNBOsproCheckTerminalService(byte[] packet, int check);
    }


}
