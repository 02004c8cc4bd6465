/*
 * Bridges raw native memory blocks and the managed objects the app uses for scripts, datamaps,
 * opacity functions, licensing and logging. Many native blocks hold a GCHandle value in a
 * pointer-size slot. The Get…Target methods turn that value back into an object with
 * GCHandle.FromIntPtr, the Set…Target methods swap the object behind the same handle, and the
 * Free… methods release the handle and zero the slot. Assign…Target combines these: it disposes
 * the old target before storing a new one. Other helpers free or reset native blocks, copy memory
 * ranges, and pass strings and numbers to services resolved through ServiceLocator.
 */
using System;
using System.Collections.Generic;

using TalteNix.Core.Messages;

using Evs.Display;

using EvsValues.Configuration;
using EvsValues.Network;

using std;

internal partial class Module1
{
    /// <summary>
    /// Registers OnExit through a function pointer, so the process exit sequence can call it.
    /// </summary>
    internal static unsafe void RegisterExitHandler() => _atexit_m((delegate*<void>)(&OnExit));

    /// <summary>
    /// The block's first pointer-size field holds a native allocation, which is freed only when
    /// that field is non-zero. ReleaseHandle2 and ReleaseHandle3 apply the same rule to their own
    /// block types.
    /// </summary>
    internal static unsafe void ReleaseHandle1(NativeResourceA* handle)
    {
        if (*(nint*)handle != 0)
            NativeFree(*(nuint*)handle);
    }

    internal static unsafe void ReleaseHandle2(NativeResourceB* handle)
    {
        if (*(nint*)handle != 0)
            NativeFree(*(nuint*)handle);
    }

    internal static unsafe void ReleaseHandle3(NativeResourceC* handle)
    {
        if (*(nint*)handle != 0)
            NativeFree(*(nuint*)handle);
    }

    internal static unsafe void DisposeStdN(std.StdBlockN* handle) {}

    internal static unsafe void DisposeStdP(std.StdBlockP* handle) {}

    internal static unsafe void DisposeStdQ(std.StdBlockQ._Bxty* handle) {}

    internal static unsafe void DisposeStdS(std.StdBlockS._Bxty* handle) {}

    /// <summary>
    /// Allocates storage for *_Capacity plus one chars. The extra slot is counted only while the
    /// size is computed, and the caller's capacity is restored before returning.
    /// </summary>
    internal static unsafe char* AllocateCharBuffer(CharAllocator* _Al, ulong* _Capacity)
    {
        // The capacity is raised by one here and lowered again after allocation. The caller's
        // value is therefore unchanged on success, but stays raised if ThrowLengthError leaves
        // through an exception.
        ++*(nint*)_Capacity;
        void* buffer;
        ulong count = *_Capacity;
        // Limiting count to long.MaxValue keeps the byte size 2 * count within ulong range.
        if (count > long.MaxValue)
            ThrowLengthError();

        // Each char is two bytes. For example, capacity 15 becomes count 16, which is 32 bytes and
        // goes to @new. Capacity 2047 becomes count 2048, which is 4096 bytes and takes the
        // AllocateAligned path.
        ulong bytes = 2 * count;
        // A zero byte count yields a null buffer rather than a zero-size allocation.
        if (bytes == 0)
            buffer = null;
        else if (bytes >= 4096)
            buffer = AllocateAligned(bytes);
        else
            buffer = @new(bytes);

        --*(nint*)_Capacity;
        return (char*)buffer;
    }

    /// <summary>
    /// The native block's address is stored in the handle's first slot, and the GCHandle value sits
    /// 8 bytes into that block. The script object found there reports whether it is compiled.
    /// </summary>
    internal static unsafe bool IsCompiled(ScriptHandle* handle) => GetGcHandleTargetAi((RawBlock09*)(*(nint*)handle + 8)).Compiled;

    /// <summary>
    /// Copies `length` doubles out of native memory into a new managed array, then hands the array
    /// to the script host under the converted name.
    /// </summary>
    internal static unsafe void SetNamedDoubleArray(ScriptHandle* handle, sbyte* name, double* data, int length)
    {
        // A length of zero gives an empty array, and a negative length makes the array allocation
        // throw before anything is copied.
        var doubles = new double[length];
        nint udt = (nint)(double*)data;
        System.Runtime.InteropServices.Marshal.Copy(udt, doubles, 0, length);
        var name_sptr = ToManaged(name);

        // This reads the same offset-8 GCHandle as IsCompiled. The cast on the next line throws
        // InvalidCastException if the target is not a ManagedScriptHost.
        var wpfNative = GetGcHandleTargetAi((RawBlock09*)(*(nint*)handle + 8));
        ((ManagedScriptHost)wpfNative).SetVariable(name_sptr, doubles);
    }

    /// <summary>
    /// Like IsCompiled, but the GCHandle sits at offset 8 of the block and is resolved as an
    /// IManagedResource.
    /// </summary>
    internal static unsafe bool IsCompiledDelegate(Layout8Alt.Block8Alt* handle) => GetGcHandleTarget((RawBlock08*)(*(nint*)handle + 8)).Compiled;

    /// <summary>
    /// Resets the shared execution state's script name to an empty string.
    /// </summary>
    internal static unsafe void ClearExecutingScriptName(ScriptNameHandle* handle)
    {
        ServiceLocator.Current.GetInstance<IScriptExecutionState>().ExecutingScriptName = "";
    }

    internal static unsafe void DisposeStdAf(std.StdBlockAf* handle) {}

    internal static unsafe void DisposeStdAg(std.StdBlockAg* handle) {}

    [System.Security.SecuritySafeCritical]
    internal static unsafe IManagedResource? GetGcHandleTarget(RawBlock08* handle)
    {
        // The block's first pointer-size slot holds a GCHandle converted to IntPtr. FromIntPtr
        // throws InvalidOperationException when that slot is zero.
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (IManagedResource?)safe_handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeGcHandle(RawBlock08* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Free();
        *(nint*)handle = default;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ManagedScript? GetGcHandleTargetAi(RawBlock09* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (ManagedScript?)safe_handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeGcHandleAi(RawBlock09* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Free();
        *(nint*)handle = default;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ManagedScriptHost? GetGcHandleTargetAj(RawBlock10* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (ManagedScriptHost?)safe_handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeGcHandleAj(RawBlock10* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Free();
        *(nint*)handle = default;
    }

    /// <summary>
    /// Replaces the handle's target only when it differs by reference. The previous non-null target
    /// is disposed first, so assigning the same object leaves it alive and undisposed. Assigning
    /// null disposes the old object and stores null in the existing handle.
    /// </summary>
    internal static unsafe void AssignHandleTarget(msclr.AutoGcRootAc* handle, IManagedResource _new_ptr)
    {
        if (GetGcHandleTarget((RawBlock08*)handle) != _new_ptr)
        {
            if (GetGcHandleTarget((RawBlock08*)handle) != null)
            {
                // The target is fetched a third time here and checked for null again before
                // Dispose is called.
                IManagedResource? _current_ptr = GetGcHandleTarget((RawBlock08*)handle);
                if (_current_ptr != null)
                    _current_ptr.Dispose();
            }

            SetGcHandleTarget((RawBlock08*)handle, _new_ptr);
        }
    }

    /// <summary>
    /// The same replace-and-dispose rule as AssignHandleTarget, applied to ManagedScript targets in
    /// RawBlock09 slots.
    /// </summary>
    internal static unsafe void AssignHandleTargetAi(msclr.AutoGcRootAd* handle, ManagedScript _new_ptr)
    {
        if (GetGcHandleTargetAi((RawBlock09*)handle) != _new_ptr)
        {
            if (GetGcHandleTargetAi((RawBlock09*)handle) != null)
            {
                ManagedScript? _current_ptr = GetGcHandleTargetAi((RawBlock09*)handle);
                if (_current_ptr != null)
                    _current_ptr.Dispose();
            }

            SetGcHandleTargetAi((RawBlock09*)handle, _new_ptr);
        }
    }

    /// <summary>
    /// The same replace-and-dispose rule, applied to ManagedScriptHost targets in RawBlock10 slots.
    /// </summary>
    internal static unsafe void AssignHandleTargetAj(msclr.AutoGcRootAe* handle, ManagedScriptHost _new_ptr)
    {
        if (GetGcHandleTargetAj((RawBlock10*)handle) != _new_ptr)
        {
            if (GetGcHandleTargetAj((RawBlock10*)handle) != null)
            {
                ManagedScriptHost? _current_ptr = GetGcHandleTargetAj((RawBlock10*)handle);
                if (_current_ptr != null)
                    _current_ptr.Dispose();
            }

            SetGcHandleTargetAj((RawBlock10*)handle, _new_ptr);
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RawBlock08* SetGcHandleTarget(RawBlock08* handle, IManagedResource t)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Target = t;
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RawBlock09* SetGcHandleTargetAi(RawBlock09* handle, ManagedScript t)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Target = t;
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RawBlock10* SetGcHandleTargetAj(RawBlock10* handle, ManagedScriptHost t)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Target = t;
        return handle;
    }

    /// <summary>
    /// Stores the value from GetOrCreateWpfValue for the working datamap directly in the handle's
    /// first slot. GetDatamap later treats that value as a block address and reads its GCHandle at
    /// offset 8.
    /// </summary>
    internal static unsafe DatamapHandle* SetDatamapHandle(DatamapHandle* handle, NativeHandleStruct* workingDatamap)
    {
        var wpfNative = GetOrCreateWpfValue(workingDatamap);
        *(nint*)handle = wpfNative;

        return handle;
    }

    internal static unsafe TalteNix.Presentation.DataToColor.Datamap GetDatamap(DatamapHandle* handle) => GetDatamapTarget((RawBlock67*)(*(nint*)handle + 8)).Datamap;

    /// <summary>
    /// Mirrors SetDatamapHandle for an opacity function. GetOpacityFunction reads the GCHandle at
    /// offset 8 of the stored block.
    /// </summary>
    internal static unsafe Layout8Extra.Block8Extra* SetOpacityFunctionHandle(Layout8Extra.Block8Extra* handle, NativeHandleStruct* workingFunction)
    {
        var wpfNative = GetOrCreateWpfValue(workingFunction);
        *(nint*)handle = wpfNative;

        return handle;
    }

    internal static unsafe TalteNix.Presentation.DataToColor.OpacityFunction GetOpacityFunction(Layout8Extra.Block8Extra* handle) => GetFunctionTarget((RawBlock107*)(*(nint*)handle + 8)).Function;

    internal static unsafe void DisposeStdAm(std.StdBlockAm* handle) => TidyAm(handle);

    internal static unsafe void DisposeStdAn(std.StdBlockAn* handle) => TidyAn(handle);

    [System.Security.SecuritySafeCritical]
    internal static unsafe HandleNamespace04.HandleType04? GetFunctionTarget(RawBlock107* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (HandleNamespace04.HandleType04?)safe_handle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe HandleNamespace05.HandleType05? GetDatamapTarget(RawBlock67* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (HandleNamespace05.HandleType05?)safe_handle.Target;
    }

    /// <summary>
    /// Returns the pointer it was given, unchanged.
    /// </summary>
    internal static unsafe OpaqueHandle* Identity(OpaqueHandle* handle) => handle;

    internal static unsafe std.StdBlockAl* CopyRangeAl(std.StdBlockAl* _First, std.StdBlockAl* _Last, std.StdBlockAl* _Dest) => CopyRangeAlCore(_First, _Last, _Dest);

    internal static unsafe double* CopyRangeDouble(double* _First, double* _Last, double* _Dest) => CopyRangeDoubleCore(_First, _Last, _Dest);

    /// <summary>
    /// Builds report entries from text in which each line holds tab-separated fields: a name, an
    /// integer, and two doubles.
    /// </summary>
    internal static unsafe List<ReportEntry> ParseReportLines(NativeString* report)
    {
        var list = new List<ReportEntry>();
        var reportString = ToManaged(report);
        // Splits on '\n' only and drops empty entries, so blank lines and a trailing newline
        // produce no entries.
        var lines = reportString.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        for (var i = 0; i < lines.Length; ++i)
        {
            var line = lines[i];
            var parts = line.Split('\t');
            // Lines with fewer than four fields are skipped, and fields past the fourth are
            // ignored. For example, "Well\t3\t1.5\t2.25" becomes ReportEntry("Well", 3, 1.5,
            // 2.25).
            if (parts.Length >= 4)
            {
                // All numbers are parsed with the invariant culture, so "1.5" reads the same under
                // any locale. A field that fails to parse throws FormatException, and no list is
                // returned.
                list.Add(new ReportEntry(
                    parts[0],
                    int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        return list;
    }

    /// <summary>
    /// These no-op delete overloads differ only in their tag type, which selects which overload a
    /// call binds to.
    /// </summary>
    internal static unsafe void delete(void* first, void* second, DeleteTagA tag) { }

    internal static unsafe void ReleaseReportHandle(ReportStringHandle* handle) => CloseStreamHandle((NativeString*)handle);

    internal static unsafe void ReleasePolHandle(PolHandle* handle) => ReleasePolHandleCore((PolHandleCore*)handle);

    internal static unsafe void ReleasePolHandleDirect(PolHandleCore* handle) => ReleasePolHandleCore(handle);

    /// <summary>
    /// A predicate that accepts every argument. AlwaysTrueAs7, AlwaysTrueNHN, AlwaysTrueHVG and
    /// AlwaysTrueUkI do the same for other argument types.
    /// </summary>
    internal static unsafe bool AlwaysTrue(PredicateArgA* _Arg) => true;

    internal static unsafe void delete(void* first, void* second, DeleteTagB tag) { }

    internal static unsafe void DisposeStdBw(std.StdBlockBw* handle) => TidyBw(handle);

    /// <summary>
    /// Both casts point at the same block. Nodes are freed before the head, and each call receives
    /// the block and the value in its first slot.
    /// </summary>
    internal static unsafe void DisposeStdBz(std.StdBlockBz* handle)
    {
        std.StdBlockCe* _Ptr = (std.StdBlockCe*)handle;
        std.StdBlockCf* _Xtraptr = (std.StdBlockCf*)handle;

        FreeNodesCe(_Ptr, *(nint*)_Xtraptr);
        FreeHeadCe(_Ptr, *(nint*)_Xtraptr);
    }

    internal static unsafe void DisposeStdBu(std.StdBlockBu* handle) {}

    internal static unsafe void DisposeStdBt(std.StdBlockBt* handle) {}

    /// <summary>
    /// The owned native object is deleted only when the first slot is non-zero.
    /// </summary>
    internal static unsafe void ReleaseStdCn(std.StdBlockCn* handle)
    {
        if (*(nint*)handle != 0)
            DeleteCn(*(nuint*)handle);
    }

    internal static unsafe void DisposeStdCm(std.StdBlockCm* handle) {}

    internal static unsafe void DisposeStdBd(std.StdBlockBd* handle) => TidyBd(handle);

    [System.Security.SecuritySafeCritical]
    internal static unsafe QwtTarget? GetQwtTarget(Block39* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (QwtTarget?)safe_handle.Target;
    }

    /// <summary>
    /// Copies [_First, _Last) into _Dest and returns the position just past the last written byte
    /// in the destination. For example, First 0x1000, Last 0x1010 and Dest 0x2000 return 0x2010.
    /// </summary>
    internal static unsafe byte* CopyBytesWithAlloc(byte* _First, byte* _Last, byte* _Dest, ByteAllocator* _Al)
    {
        byte* _Next = _Last;

        CopyBytes(_First, _Next, _Dest);

        return (byte*)((nint)_Next - (nint)_First + (nint)_Dest);
    }

    internal static unsafe byte* CopyBytes(byte* _First, byte* _Last, byte* _Dest) => CopyBytesCore(_First, _Last, _Dest);

    internal static unsafe void delete(void* first, void* second, DeleteTagC tag) { }

    /// <summary>
    /// Takes ownership of _Right's node pointer and leaves _Right empty, then releases the node
    /// this block held before.
    /// </summary>
    internal static unsafe std.StdBlockDe* MoveAssignDe(std.StdBlockDe* handle, std.StdBlockDe* _Right)
    {
        NativeNodeDe* _Old_p;
        // _Right is cleared before *handle is read. When both pointers are the same block, the old
        // value read next is therefore already zero, nothing is freed, and the node pointer is
        // written back intact.
        NativeNodeDe* _Orphan_me = *(NativeNodeDe**)_Right;
        *(nint*)_Right = 0;
        _Old_p = *(NativeNodeDe**)handle;
        *(nint*)handle = (nint)_Orphan_me;

        if (_Old_p != null)
        {
            NativeNodeDe* _Node = (NativeNodeDe*)_Old_p;
            if (_Node != null)
            {
                // The node's contents are released before its 16-byte storage is deleted.
                ReleaseNodeDe(_Node);
                delete(_Node, 16);
            }
        }

        return handle;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe object? GetObjectTarget(Block43* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return safe_handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeObjectHandle(Block43* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Free();
        *(nint*)handle = default;
    }

    /// <summary>
    /// When the first slot is non-zero, the 16-byte node it points to has its connection released
    /// and is then deleted. ReleaseStdDe does the same with a NativeNodeDe.
    /// </summary>
    internal static unsafe void ReleaseStdDk(std.StdBlockDk* handle)
    {
        if (*(nint*)handle != 0)
        {
            Layout16Extra.Block16Extra* _Node = *(Layout16Extra.Block16Extra**)handle;
            if (_Node != null)
            {
                ReleaseConnection(_Node);
                delete(_Node, 16);
            }
        }
    }

    internal static unsafe void ReleaseStdDe(std.StdBlockDe* handle)
    {
        if (*(nint*)handle != 0)
        {
            NativeNodeDe* _Node = *(NativeNodeDe**)handle;
            if (_Node != null)
            {
                ReleaseNodeDe(_Node);
                delete(_Node, 16);
            }
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe DisposableTarget? GetJDUqlTarget(RawBlock15* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (DisposableTarget?)safe_handle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ModuleInformation? GetModuleInformationTarget(RawBlock14* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (ModuleInformation?)safe_handle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe EvsGroup? GetEvsGroupTarget(RawBlock05* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (EvsGroup?)safe_handle.Target;
    }

    /// <summary>
    /// Returns the number of UTF-16 units needed to hold _count bytes of _str converted by
    /// MultiByteToWideChar, plus one extra unit.
    /// </summary>
    internal static unsafe ulong ComputeWideCharCount(sbyte* _str, ulong _count)
    {
        // The count must fit MultiByteToWideChar's int length parameter.
        if (_count > int.MaxValue)
            throw new System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");

        // With a null output buffer and zero size, the call only measures the required length and
        // writes nothing.
        ulong _bytes_copied = (ulong)MultiByteToWideChar(
            3, 0, _str, (int)_count, null, 0);

        // "Handle the case where there is no error because _count might legitimately be 0."
        if ((_bytes_copied == 0) && (_count != 0))
            throw new System.ArgumentException(
                "Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");

        // For example, five bytes that convert to five UTF-16 units return 6, and a zero count
        // returns 1.
        return _bytes_copied + 1;
    }

    /// <summary>
    /// Converts an OLE Automation date number to DateTime. The input is clamped to the range
    /// FromOADate accepts, so out-of-range values give the earliest or latest date instead of
    /// throwing.
    /// </summary>
    internal static System.DateTime DateFromNumber(double dateAsNumber)
    {
        double clampedNumber;
        const double dotNetMinimumNumber = -657434.99999999;
        const double dotNetMaximumNumber = 2958465.99999999;
        // For example, 3,000,000 becomes 2958465.99999999 and -700,000 becomes -657434.99999999.
        // NaN fails both comparisons and reaches FromOADate unchanged.
        if (dateAsNumber < dotNetMinimumNumber)
            clampedNumber = dotNetMinimumNumber;
        else
            clampedNumber = dateAsNumber > dotNetMaximumNumber ? dotNetMaximumNumber : dateAsNumber;

        return System.DateTime.FromOADate(clampedNumber);
    }

    /// <summary>
    /// Queues a value-set request on the script host instead of applying it here. The target is
    /// identified by module display name, optional port, category and property name.
    /// </summary>
    internal static unsafe void SetScriptValueAsync(NativeString* value, NativeString* moduleDisplayName, NativeString* portName, NativeString* category, NativeString* propertyName)
    {
        var valueQueue = ServiceLocator.Current.GetInstance<IScriptHostBase>();

        // A null or empty port string becomes a null port name in the argument.
        string? maybePortName = portName == null || IsEmpty(portName) ? null : ToManaged(portName);
        var id = new IScriptArgument(ToManaged(moduleDisplayName), maybePortName, ToManaged(category), ToManaged(propertyName));
        valueQueue.QueueSetValue(ToManaged(value), id);
    }

    /// <summary>
    /// Sends the converted message to the message reporter as a Trace-level application log entry.
    /// </summary>
    internal static unsafe void log_to_diagnostics(sbyte* message)
    {
        ServiceLocator.Current.GetInstance<IMessageReporter>().Report(MessageType.Log, MessageSource.Application, MessageSeverity.Trace, ToManaged(message));
    }

    /// <summary>
    /// Returns 1 when the licence has the "evs.pdf" feature and 0 otherwise.
    /// </summary>
    internal static int IncludesPdfLicense()
    {
        var validator = ServiceLocator.Current.GetInstance<IApplicationContext>();
        // This wait has no timeout, so the call blocks until licensing is ready. The PDF answer
        // wait on the next line gives up after 10 seconds and the check continues either way.
        validator.WhenLicensingReady.Wait();
        validator.WhenPdfAnswered.Wait(System.TimeSpan.FromSeconds(10));

        if (validator.HasFeature("evs.pdf"))
            return 1;

        // If the feature is missing, licences are refreshed once with a 10-second wait. Any
        // failure, including a faulted task, is swallowed, and the feature check is then repeated.
        try
        {
            validator.RefreshLicensesAsync().Wait(System.TimeSpan.FromSeconds(10));
        }
        catch (System.Exception)
        {
        }

        return validator.HasFeature("evs.pdf") ? 1 : 0;
    }

    /// <summary>
    /// True while the application state includes the splash screen.
    /// </summary>
    internal static bool IsApplicationLoading() => ServiceLocator.Current.GetInstance<EvsCore.Services.IApplicationStateManager>().ContainsState(ApplicationState.SplashScreen);

    internal static int GetLogicalProcessorsToLeaveFree() => UserOptions.Instance.LogicalProcessorsToFree;

    /// <summary>
    /// A non-zero first slot points to an 8-byte node whose GC root is released before the node is
    /// deleted. ReleaseStdDz does the same.
    /// </summary>
    internal static unsafe void ReleaseVitHandle(VitHandle* handle)
    {
        if (*(nint*)handle != 0)
        {
            VitHandle.Node* _Node = (VitHandle.Node*)(*(nint*)handle);
            if (_Node != null)
            {
                ReleaseEa((msclr.AutoGcRootEa*)_Node);
                delete(_Node, 8);
            }
        }
    }

    internal static unsafe void DisposeStdDu(NativeBlock* handle) => TidyDu(handle);

    internal static unsafe void ReleaseZxHandle(ZxHandle* handle) => NativeFree(*(nuint*)handle);

    internal static unsafe void ReleaseIYmHandle(YmHandle* handle) => NativeFree(*(nuint*)handle);

    internal static unsafe void ReleaseStdDz(std.StdBlockDz* handle)
    {
        if (*(nint*)handle != 0)
        {
            VitHandle.Node* _Node = (VitHandle.Node*)(*(nint*)handle);
            if (_Node != null)
            {
                ReleaseEa((msclr.AutoGcRootEa*)_Node);
                delete(_Node, 8);
            }
        }
    }

    internal static unsafe void DisposeStdEb(std.StdBlockEb* handle) => TidyEb(handle);

    [System.Security.SecuritySafeCritical]
    internal static unsafe EafTarget? GetEafTarget(RawBlock11* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (EafTarget?)safe_handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeEeHandle(RawBlock11* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Free();
        *(nint*)handle = default;
    }

    internal static unsafe bool AlwaysTrueAs7(PredicateArgB* _Arg) => true;

    /// <summary>
    /// Tidies the block that the first slot points to, and only when that slot is non-zero.
    /// ReleaseStdEl does the same for a StdBlockEb.
    /// </summary>
    internal static unsafe void ReleaseStdEh(std.StdBlockEh* handle)
    {
        if (*(nint*)handle != 0)
            TidyDu(*(NativeBlock**)handle);
    }

    internal static unsafe void ReleaseStdEl(std.StdBlockEl* handle)
    {
        if (*(nint*)handle != 0)
            TidyEb(*(std.StdBlockEb**)handle);
    }

    internal static unsafe void DisposeStdEp(std.StdBlockEp* handle) => TidyEq((std.StdBlockEq*)handle);

    internal static unsafe bool AlwaysTrueNHN(PredicateArgC* _Arg) => true;

    internal static unsafe bool AlwaysTrueHVG(PredicateArgD* _Arg) => true;

    internal static unsafe bool AlwaysTrueUkI(PredicateArgE* _Arg) => true;

    /// <summary>
    /// _Pos counts doubles, not bytes. Position 3 is 24 bytes past the array start held in the
    /// block's first slot.
    /// </summary>
    internal static unsafe double* GetDoubleAt(std.StdBlockAn* handle, ulong _Pos) => (*(double**)handle) + _Pos;

    internal static unsafe void delete(void* first, void* second, DeleteTagD tag) { }

    /// <summary>
    /// A non-zero first slot points to a 112-byte options buffer, whose contents are released
    /// before its storage is deleted.
    /// </summary>
    internal static unsafe void ReleaseF7Handle(std.StdBlockEr* handle)
    {
        if (*(nint*)handle != 0)
        {
            OptionsBuffer* _Node = *(OptionsBuffer**)handle;
            if (_Node != null)
            {
                ReleaseOptionsBuffer(_Node);
                delete(_Node, 112);
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeJDUqlHandle(RawBlock15* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Free();
        *(nint*)handle = default;
    }

    /// <summary>
    /// The replace-and-dispose rule of AssignHandleTarget, applied to DisposableTarget in
    /// RawBlock15 slots.
    /// </summary>
    internal static unsafe void AssignJDUqlTarget(msclr.AutoGcRootDf* handle, DisposableTarget _new_ptr)
    {
        if (GetJDUqlTarget((RawBlock15*)handle) != _new_ptr)
        {
            if (GetJDUqlTarget((RawBlock15*)handle) != null)
            {
                DisposableTarget? _current_ptr = GetJDUqlTarget((RawBlock15*)handle);
                if (_current_ptr != null)
                    _current_ptr.Dispose();
            }

            SetJDUqlTarget((RawBlock15*)handle, _new_ptr);
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RawBlock15* SetJDUqlTarget(RawBlock15* handle, DisposableTarget t)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        safe_handle.Target = t;
        return handle;
    }

    internal static unsafe void DisposeA331(EmptyStructA* handle) {}

    internal static unsafe void DisposeX36(EmptyStructB* handle) {}

    internal static unsafe void ReleaseTNpHandle(TnpHandle* handle) => ReleaseTnpHandleCore((TnpHandleCore*)handle);

    /// <summary>
    /// Tests the stored bits, read as a native-size integer, against zero instead of comparing the
    /// value as a double.
    /// </summary>
    internal static unsafe bool IsZeroDouble(double* _Val) => *(nint*)_Val == 0;

    [System.Security.SecuritySafeCritical]
    internal static unsafe HandleTargetType01? GetHi1Target(Block18* handle)
    {
        nint val = *(nint*)handle;

        System.Runtime.InteropServices.GCHandle safe_handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(val);
        return (HandleTargetType01?)safe_handle.Target;
    }
}
