// Stand-in for the C/C++ runtime's start-up and exit support that 007's Module1.ModuleLifetime.cs calls when the
// loader brings the mixed-mode module up and takes it down (the module and app-domain exit lists,
// the start-up state, the load-failure exceptions). Compiled into App as part of the partial
// Module1. Plain: the exit lists are native memory holding encoded function pointers.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    /// <summary>The module exit list: first entry, next free entry and capacity.</summary>
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static ulong __exit_list_size;

    /// <summary>The app-domain exit list.</summary>
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    internal static ulong __exit_list_size_app_domain;

    /// <summary>Outside DllMain no load reason is in progress, so managed code is safe.</summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static Go9vnDDOeu6ota33ZgED.NativeStartupState __scrt_current_native_startup_state;

    internal static bool ent;
    internal static bool enr;
    internal static bool enw;
    internal static bool enz;
    internal static int env;
    internal static int enu;
    internal static int ExitCode;
    internal static bool IsInitialized;
    internal static object LockPrimary;
    internal static object LockSecondary;
    internal static object LockTertiary;
    internal static object LockQuaternary;

    private static readonly nint pointerCookie = (nint)Environment.TickCount64 | 1;

    /// <summary>Encodes a pointer with the process cookie; DecodePointer undoes it.</summary>
    internal static unsafe void* EncodePointer(void* pointer) => (void*)((nint)pointer ^ pointerCookie);

    private static unsafe void* DecodePointer(void* pointer) => (void*)((nint)pointer ^ pointerCookie);

    /// <summary>The exit lists are built only where managed code may run.</summary>
    internal static bool PrepareAndCheckStored() => __scrt_is_safe_for_managed_code();

    /// <summary>Adds a function to the module exit list, doubling the list when it is full; -1 when
    /// the list was never built.</summary>
    internal static unsafe int _atexit_m(delegate*<void> function)
    {
        if (__onexitbegin_m == null)
        {
            return -1;
        }
        delegate*<void>* first = (delegate*<void>*)DecodePointer(__onexitbegin_m);
        delegate*<void>* next = (delegate*<void>*)DecodePointer(__onexitend_m);
        if ((ulong)(next - first) == __exit_list_size)
        {
            first = (delegate*<void>*)Marshal.ReAllocHGlobal((IntPtr)first, (IntPtr)(long)(__exit_list_size * 2 * (ulong)sizeof(nint)));
            next = first + __exit_list_size;
            __exit_list_size *= 2;
            __onexitbegin_m = (delegate*<void>*)EncodePointer(first);
        }
        *next = (delegate*<void>)EncodePointer(function);
        __onexitend_m = (delegate*<void>*)EncodePointer(next + 1);
        return 0;
    }

    /// <summary>Runs the module exit list newest first and frees it.</summary>
    internal static unsafe void _exit_callback() => RunExitList(ref __onexitbegin_m, ref __onexitend_m);

    /// <summary>Runs the app-domain exit list newest first and frees it.</summary>
    internal static unsafe void _app_exit_callback() => RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);

    private static unsafe void RunExitList(ref delegate*<void>* begin, ref delegate*<void>* end)
    {
        if (begin == null)
        {
            return;
        }
        delegate*<void>* first = (delegate*<void>*)DecodePointer(begin);
        delegate*<void>* next = (delegate*<void>*)DecodePointer(end);
        begin = null;
        end = null;
        while (next > first)
        {
            ((delegate*<void>)DecodePointer(*--next))();
        }
        Marshal.FreeHGlobal((IntPtr)first);
    }

    /// <summary>The CRT's exit work that does not end the process: output is flushed.</summary>
    internal static void _cexit() => Console.Out.Flush();

    /// <summary>The module's own exit function: it is no longer initialised.</summary>
    internal static void OnExit() => IsInitialized = false;

    /// <summary>Native exit runs in the process's default domain.</summary>
    internal static bool hjk() => AppDomain.CurrentDomain.IsDefaultAppDomain();

    /// <summary>Or in a domain being unloaded.</summary>
    internal static bool hjl() => AppDomain.CurrentDomain.IsFinalizingForUnload();

    /// <summary>Initialises the native runtime in the default domain; _cexit then runs at exit.</summary>
    internal static void hjo()
    {
        enw = true;
        enr = true;
    }

    /// <summary>The module's start-up: the exit lists, the unload events, then the started state,
    /// inside the lock scope that InvokeStartup leaves.</summary>
    internal static unsafe void hkc(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* cookie)
    {
        Monitor.Enter(LockPrimary ??= new object());
        _initatexit_m();
        _initatexit_app_domain();
        RegisterUnloadEvents(cookie);
        env = 1;
        ent = true;
        enz = true;
        IsInitialized = true;
        __scrt_current_native_startup_state = Go9vnDDOeu6ota33ZgED.NativeStartupState.Initialized;
    }

    /// <summary>The last domain is gone: the native runtime exits.</summary>
    internal static unsafe void hkf() => ExitNativeRuntime(null);

    internal static void ExitLockScope()
    {
        if (LockPrimary != null && Monitor.IsEntered(LockPrimary))
        {
            Monitor.Exit(LockPrimary);
        }
    }
}

namespace BmU5g0DOGDNVCempanbP
{
    /// <summary>The C++ module failed to load.</summary>
    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message)
        {
        }

        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace qG5esFDO6o9wSC05Y6uJ
{
    /// <summary>The load failure, and a second failure while handling it.</summary>
    internal class ModuleLoadExceptionHandlerException : BmU5g0DOGDNVCempanbP.ModuleLoadException
    {
        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        internal Exception NestedException { get; }
    }
}

namespace MU7ow3DORriwlBA2JVhK
{
    /// <summary>The start-up cookie (see xs).</summary>
    internal struct DrtxjZDONFxVqFNH95V3
    {
    }
}

namespace Go9vnDDOeu6ota33ZgED
{
    /// <summary>How far the native start-up has come.</summary>
    internal enum NativeStartupState
    {
        Default,
        Initialized
    }
}
