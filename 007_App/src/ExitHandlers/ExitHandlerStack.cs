/*
 * Process-wide stack of EventHandler callbacks that run when the current app domain unloads or the
 * process exits. The static constructor creates the lock and then the single Instance, whose
 * constructor subscribes OnDomainExit to both events. Register pushes a handler under the lock.
 * OnDomainExit walks the stack under the same lock, so the last handler registered is invoked
 * first, each with the event's sender and arguments.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace ExitHandlers
{
    internal class ExitHandlerStack : Stack
	{
		private static object lockObject;

		internal static ExitHandlerStack Instance;

		[SecurityCritical]
		static ExitHandlerStack()
		{
			lockObject = new object();
			Instance = new ExitHandlerStack();
		}

		[SecuritySafeCritical]
		private ExitHandlerStack()
		{
			EventHandler value = OnDomainExit;
			AppDomain.CurrentDomain.DomainUnload += value;
			AppDomain.CurrentDomain.ProcessExit += value;
		}

		[SecuritySafeCritical]
		internal void Register(EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(lockObject, ref lockTaken);
				// Prepares the delegate now so it can be invoked at shutdown without JIT work.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void OnDomainExit(object sender, EventArgs e)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(lockObject, ref lockTaken);
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						((EventHandler)enumerator.Current)(sender, e);
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}
	}
}
