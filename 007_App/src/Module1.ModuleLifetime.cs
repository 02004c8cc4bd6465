/*
 * Handles the managed side of loading and unloading a C++ module. RunManagedEntry raises the
 * counter enu and calls hkc. If that throws, HandleUnloadFailure undoes the count and a load
 * exception is thrown that carries the message held in the cookie. The cookie is a GCHandle whose
 * address sits in the first 8 bytes at the passed pointer, and several entry points store their
 * own failure text there first. On unload, the first notification runs the app exit callback and
 * calls hkf once the count reaches zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void InvokeStartup()
	{
		Module1.ExitLockScope();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static int _initatexit_m()
	{
		// result stays 0 unless PrepareAndCheckStored returns true and the exit list is set up.
		int result = 0;
		checked
		{
			if (Module1.PrepareAndCheckStored())
			{
				// This is a 256-byte block of function pointers. At 8 bytes per pointer it holds
				// 32 entries, which matches the capacity stored in __exit_list_size.
				IntPtr hglobal = Marshal.AllocHGlobal(256);
				unsafe
				{
					Module1.__onexitbegin_m = (delegate*<void>*)Module1.EncodePointer((void*)hglobal);
				}
				unsafe
				{
					Module1.__onexitend_m = Module1.__onexitbegin_m;
				}
				Module1.__exit_list_size = 32UL;
				result = 1;
			}
			return result;
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static int _initatexit_app_domain()
	{
		checked
		{
			if (Module1.PrepareAndCheckStored())
			{
				IntPtr hglobal = Marshal.AllocHGlobal(256);
				unsafe
				{
					Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1.EncodePointer((void*)hglobal);
				}
				unsafe
				{
					Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
				}
				Module1.__exit_list_size_app_domain = 32UL;
			}
			// Unlike _initatexit_m, this returns 1 even when PrepareAndCheckStored is false and no
			// list is allocated.
			return 1;
		}
	}

	internal static void ThrowNestedException(Exception innerException, Exception nestedException)
	{
		throw new qG5esFDO6o9wSC05Y6uJ.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowLoadFailure(string errorMessage)
	{
		throw new BmU5g0DOGDNVCempanbP.ModuleLoadException(errorMessage);
	}

	internal static void ThrowLoadFailure(string errorMessage, Exception innerException)
	{
		throw new BmU5g0DOGDNVCempanbP.ModuleLoadException(errorMessage, innerException);
	}

	internal static void AddDomainUnloadHandler(EventHandler handler)
	{
		ExitHandlers.ExitHandlerStack.Instance.Register(handler);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		// Because reason is unsigned, the first test matches only 0. So 0 and 1 give false, and
		// any other value, such as 2, gives true.
		uint reason = Module1.__scrt_native_dllmain_reason;
		if (reason <= 0U)
		{
			return false;
		}
		if (reason == 1U)
		{
			return false;
		}
		return true;
	}

	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunNativeExit()
	{
		// && binds tighter than ||, so this is true when hjk holds and ent is false, or when hjl
		// holds, enz is false and the startup state is Default.
		return Module1.hjk() && !Module1.ent || Module1.hjl() && !Module1.enz && Module1.__scrt_current_native_startup_state == Go9vnDDOeu6ota33ZgED.NativeStartupState.Default;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeRegistered()
	{
		return Module1.enr;
	}

	internal static void ResetStartupFlag()
	{
		Module1.env = 0;
	}

	internal static void ClearEventFlag()
	{
		Module1.ExitCode = 0;
	}

	internal static void ResetExitFlag()
	{
		Module1.IsInitialized = false;
	}

	internal static void ClearStateEny()
	{
		Module1.LockTertiary = default;
	}

	internal static void ClearStateEno()
	{
		Module1.LockPrimary = default;
	}

	internal static void ClearStateEoa()
	{
		Module1.LockQuaternary = default;
	}

	internal static void ClearStateEnq()
	{
		Module1.LockSecondary = default;
	}

	[SecuritySafeCritical]
	internal unsafe static void OnDefaultDomainLoadFailed(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* a)
	{
		Module1.SetCookieMessage((xs*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.hjo();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RegisterUnloadEvents(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* a)
	{
		// The text is set first, so the cookie names this stage if registering the unload handler
		// throws.
		Module1.SetCookieMessage((xs*)a, "The C++ module failed to load during registration for the unload events.\n");
		Module1.AddDomainUnloadHandler(new EventHandler(Module1.OnDomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		Module1._app_exit_callback();
	}

	[SecurityCritical]
	internal unsafe static int ExitNativeRuntime(void* cookie)
	{
		// _exit_callback runs and ent and enz are cleared every time. _cexit and the reset of the
		// startup state happen only when enw is set, and enw is cleared along with them.
		Module1._exit_callback();
		Module1.ent = false;
		if (Module1.enw)
		{
			Module1._cexit();
			Module1.__scrt_current_native_startup_state = Go9vnDDOeu6ota33ZgED.NativeStartupState.Default;
			Module1.enw = false;
		}
		Module1.enz = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void OnDomainUnload(object sender, EventArgs e)
	{
		// Interlocked.Exchange lets only the call that finds ExitCode at 0 go on, so a repeated
		// unload event does not decrement enu twice; nothing runs while env is 0.
		if (Module1.env != 0 && Interlocked.Exchange(ref Module1.ExitCode, 1) == 0)
		{
			// With enu at 1 the decrement gives 0, so this domain is the last and hkf runs after
			// the exit callback.
			bool isLastDomain = Interlocked.Decrement(ref Module1.enu) == 0;
			Module1.RunAppExitCallback();
			if (isLastDomain)
			{
				Module1.hkf();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void HandleUnloadFailure(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* a, Exception innerException)
	{
		try
		{
			// Undoes the increment made by RunManagedEntry, then runs the same exit steps as
			// OnDomainUnload.
			bool isLastDomain = Interlocked.Decrement(ref Module1.enu) == 0;
			Module1.RunAppExitCallback();
			if (isLastDomain)
			{
				Module1.hkf();
			}
		}
		catch (Exception ex)
		{
			// A second failure here is wrapped together with the original error instead of
			// replacing it.
			Module1.ThrowNestedException(innerException, ex);
		}
	}

	[SecurityCritical]
	internal unsafe static MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* CreateHandleCookie(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* a)
	{
		// Allocates the handle in place and returns the same pointer it received.
		Module1.AllocGCHandleCookie((xs*)a);
		return a;
	}

	[SecurityCritical]
	internal unsafe static void ReleaseHandleCookie(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* a)
	{
		Module1.FreeGCHandleCookie((xs*)a);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void RunManagedEntry(MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3* a)
	{
		// countIncremented records whether the counter was raised, so the failure path undoes
		// the increment only when it happened.
		bool countIncremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.SetCookieMessage((xs*)a, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// The increment sits in the finally block of an empty try inside a constrained region,
			// so an asynchronous thread abort cannot separate it from the flag assignment.
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref Module1.enu);
				countIncremented = true;
			}
			Module1.hkc(a);
		}
		catch (Exception ex)
		{
			if (countIncremented)
			{
				Module1.HandleUnloadFailure(a, ex);
			}
			// The exception message is whatever text the cookie holds at the moment of failure.
			Module1.ThrowLoadFailure(Module1.GetCookieMessage((xs*)a), ex);
		}
	}

	[SecuritySafeCritical]
	internal unsafe static string GetCookieMessage(xs* a)
	{
		// Reads the first 8 bytes at a as a GCHandle pointer and returns the handle's target as a
		// string.
		IntPtr value = new IntPtr((void*)(*(ulong*)a));
		GCHandle o = GCHandle.FromIntPtr(value);
		return (string)o.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static xs* SetCookieMessage(xs* a, string t)
	{
		IntPtr value = new IntPtr((void*)(*(ulong*)a));
		GCHandle gchandle = GCHandle.FromIntPtr(value);
		// Only the handle's target changes; the pointer stored at a is left as it was.
		gchandle.Target = t;
		return a;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGCHandleCookie(xs* a)
	{
		IntPtr value = new IntPtr((void*)(*(ulong*)a));
		GCHandle gchandle = GCHandle.FromIntPtr(value);
		// After the free, the stored pointer is zeroed so the freed handle is not left in place at
		// a.
		gchandle.Free();
		*(ulong*)a = 0UL;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static xs* AllocGCHandleCookie(xs* a)
	{
		// The handle starts with a null target, which SetCookieMessage fills in later.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(ulong*)a = (ulong)((long)intPtr.ToPointer());
		return a;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandleOfType()
	{
		return typeof(Module1).Module.ModuleHandle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle modulehandle = Module1.GetModuleHandleOfType();
		// The incoming pointer value is cast to an int and resolved as a metadata token in this
		// module; the result is that method's function pointer.
		RuntimeMethodHandle runtimeMethodHandle = modulehandle.ResolveMethodHandle((int)(nint)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
