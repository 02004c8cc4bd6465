using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using CommonServiceLocator;
using EvsValues.Configuration;
using TalteNix.Colors;
using TalteNix.Core.Messages;
using TalteNix.Presentation.DataToColor;
using Xunit;

namespace Security.Tests.App
{
    /// <summary>
    /// Module1's entry points called as the native kernel calls them, with the memory and GC handles
    /// it allocates; the services come from a locator as the host sets it.
    /// </summary>
    [Collection("ServiceLocator")]
    public unsafe class NativeEntryPointsTests
    {
        /// <summary>
        /// Resolves by type only. An unregistered type fails on the dictionary lookup rather than
        /// giving null, so a test breaks if an entry point asks for a service it did not register.
        /// </summary>
        internal sealed class Locator : ServiceLocatorImplBase
        {
            internal readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

            /// <summary>
            /// The key is ignored, so every named request for a type returns the same registered
            /// object.
            /// </summary>
            protected override object DoGetInstance(Type serviceType, string key) => Services[serviceType];

            /// <summary>
            /// Always exactly one instance per type, the same one GetInstance returns.
            /// </summary>
            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => new[] { Services[serviceType] };
        }

        /// <summary>
        /// Only QueueSetValue is implemented. Any other host call throws, so a passing test shows
        /// the entry point used nothing but the queue.
        /// </summary>
        private sealed class ValueQueue : IScriptHostBase
        {
            internal readonly List<(string Value, IScriptArgument Parameter)> Queued = new List<(string, IScriptArgument)>();

            public void QueueSetValue(string value, IScriptArgument parameter) => Queued.Add((value, parameter));
            public IDisposable BeginScope() => throw new NotSupportedException();
            public bool DisableOutput { get; set; }
            public void QueueDeleteModule(string moduleName) => throw new NotSupportedException();
            public ConnectionInfo CreateConnectionInfo(PortConnectionRequest request) => throw new NotSupportedException();
            public EvsCore.Scripting.ScriptValue GetValueForScript(IScriptArgument parameter) => throw new NotSupportedException();
            public EvsCore.Scripting.ScriptValue GetExtendedValueForScript(IScriptArgument parameter) => throw new NotSupportedException();
            public EvsCore.Scripting.ScriptValue SetValueFromScript(string value, IScriptArgument parameter) => throw new NotSupportedException();
            public EvsCore.Scripting.ScriptValue InterpolateValueForScript(string startValue, string endValue, double fraction, global::App.ScriptHosting.InterpolationMode mode, IScriptArgument parameter) => throw new NotSupportedException();
        }

        /// <summary>
        /// Replaces the process-wide provider. The "ServiceLocator" collection keeps tests that do
        /// this from running in parallel and seeing each other's services.
        /// </summary>
        internal static Locator SetLocator()
        {
            var locator = new Locator();
            ServiceLocator.SetLocatorProvider(() => locator);
            return locator;
        }

        private static sbyte* Text(string value) => NativeKernel.NewString(value);

        /// <summary>A native object holding a GC handle to target at offset 8, and a handle to it.</summary>
        private static nint* ObjectHandle(object target)
        {
            // Zeroed, so bytes 0–7 stay 0. The GC handle must sit at offset 8, where the entry
            // points read it.
            byte* nativeObject = (byte*)NativeMemory.AllocZeroed(16);
            *(nint*)(nativeObject + 8) = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            // One more indirection: the handle holds the address of the native object, not the GC
            // handle itself.
            nint* handle = (nint*)NativeMemory.Alloc(8);
            *handle = (nint)nativeObject;
            return handle;
        }

        /// <summary>
        /// Unlike ObjectHandle, the slot holds the GC handle directly.
        /// </summary>
        private static nint* Slot(object target)
        {
            nint* slot = (nint*)NativeMemory.Alloc(8);
            *slot = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            return slot;
        }

        /// <summary>
        /// GCHandle.FromIntPtr throws on a zero slot, so a released slot is checked raw instead.
        /// </summary>
        private static object Target(nint* slot) => GCHandle.FromIntPtr(*slot).Target;

        [Fact]
        public void ScriptCallbacksReachTheScriptAndTheHost()
        {
            var locator = SetLocator();
            var queue = new ValueQueue();
            var state = new ScriptExecutionState { ExecutingScriptName = "run.py" };
            locator.Services[typeof(IScriptHostBase)] = queue;
            locator.Services[typeof(IScriptExecutionState)] = state;

            var script = new ManagedScriptHost { Compiled = true };
            var handle = (ScriptHandle*)ObjectHandle(script);
            // Only 3 of the 4 elements are passed, so 99 must not reach the script.
            double[] data = { 1.5, -2, 8, 99 };
            fixed (double* native = data)
            {
                Module1.SetNamedDoubleArray(handle, Text("depth"), native, 3);
            }
            // Changed after the pinned block ends; the assert shows the script kept its own copy.
            data[0] = 0;
            Assert.Equal(new[] { 1.5, -2, 8 }, script.Variables["depth"]);
            Assert.True(Module1.IsCompiled(handle));
            // IsCompiled reads the flag on every call, so the change is seen at once.
            script.Compiled = false;
            Assert.False(Module1.IsCompiled(handle));

            // A null argument is accepted, and the name becomes "", not null.
            Module1.ClearExecutingScriptName(null);
            Assert.Equal("", state.ExecutingScriptName);

            NativeString value = Module1.NewNativeString("12.5"), module = Module1.NewNativeString("contours"),
                port = Module1.NewNativeString("input"), noPort = Module1.NewNativeString(""),
                category = Module1.NewNativeString("Properties"), property = Module1.NewNativeString("level");
            // Three ways to give a port: a real one, an empty string and a null pointer. The last
            // two both queue a null Port.
            Module1.SetScriptValueAsync(&value, &module, &port, &category, &property);
            Module1.SetScriptValueAsync(&value, &module, &noPort, &category, &property);
            Module1.SetScriptValueAsync(&value, &module, null, &category, &property);
            Assert.Equal(new[] { "contours", "contours", "contours" }, queue.Queued.Select(q => q.Parameter.Module));
            Assert.Equal(new[] { "input", null, null }, queue.Queued.Select(q => q.Parameter.Port));
            Assert.All(queue.Queued, q => Assert.Equal(("12.5", "Properties", "level"), (q.Value, q.Parameter.Category, q.Parameter.Property)));
        }

        [Fact]
        public void HostAnswersDiagnosticsLicenceAndState()
        {
            var locator = SetLocator();
            var log = new MessageLog();
            var states = new EvsCore.Services.ApplicationStateManager();
            locator.Services[typeof(IMessageReporter)] = log;
            locator.Services[typeof(IApplicationContext)] = new ApplicationContext();
            locator.Services[typeof(EvsCore.Services.IApplicationStateManager)] = states;

            Module1.log_to_diagnostics(Text("kernel: ready"));
            // Kernel text arrives as a Log message from the Application source at Trace severity.
            Assert.Equal((MessageType.Log, MessageSource.Application, MessageSeverity.Trace, "kernel: ready"), log.Messages.Single());

            Assert.Equal(0, Module1.IncludesPdfLicense());

            // Loading is reported exactly while SplashScreen is among the states.
            states.States.Add(ApplicationState.SplashScreen);
            Assert.True(Module1.IsApplicationLoading());
            states.States.Remove(ApplicationState.SplashScreen);
            Assert.False(Module1.IsApplicationLoading());

            // UserOptions.Instance outlives the test, so it is left at 0 afterwards.
            UserOptions.Instance.LogicalProcessorsToFree = 3;
            Assert.Equal(3, Module1.GetLogicalProcessorsToLeaveFree());
            UserOptions.Instance.LogicalProcessorsToFree = 0;
            Assert.Equal(0, Module1.GetLogicalProcessorsToLeaveFree());
        }

        [Fact]
        public void ReportLinesNeedFourTabFieldsAndInvariantNumbers()
        {
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE "0.25" would read as 25, so the expected 0.25 shows the parser uses
            // invariant numbers.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A line needs at least four tab fields. Extra fields ("extra") are ignored, blank
                // lines and the three-field "short" line are dropped, and "1e3" gives 1000.
                NativeString report = Module1.NewNativeString("wells\t12\t0.25\t8.5\textra\n\n\nshort\t1\t2\nfaults\t-3\t1e3\t-0.5\n");
                var entries = Module1.ParseReportLines(&report);
                Assert.Equal(new[] { new ReportEntry("wells", 12, 0.25, 8.5), new ReportEntry("faults", -3, 1000, -0.5) }, entries);
                Module1.CloseStreamHandle(&report);

                NativeString empty = Module1.NewNativeString("");
                Assert.Empty(Module1.ParseReportLines(&empty));
                // Kept in native memory because the lambda below cannot take the address of a
                // captured local.
                var malformed = (NativeString*)NativeMemory.Alloc((nuint)sizeof(NativeString));
                *malformed = Module1.NewNativeString("wells\ttwelve\t0.25\t8.5");
                // A non-numeric field throws instead of being dropped like a short line.
                Assert.Throws<FormatException>(() => Module1.ParseReportLines(malformed));
            }
            finally
            {
                // The current culture is per thread, so it is restored even when an assert fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DatesAreOleNumbersClampedToTheRangeDotNetAccepts()
        {
            // OLE day 0 is 1899-12-30, so 0.5 is noon on that day.
            Assert.Equal(new DateTime(1899, 12, 30, 12, 0, 0), Module1.DateFromNumber(0.5));
            // Out-of-range numbers clamp to the limits FromOADate accepts instead of throwing:
            // -1e9 becomes -657434.99999999 and double.MaxValue becomes 2958465.99999999.
            Assert.Equal(DateTime.FromOADate(-657434.99999999), Module1.DateFromNumber(-1e9));
            Assert.Equal(DateTime.FromOADate(2958465.99999999), Module1.DateFromNumber(double.MaxValue));
            // The call is bracketed by two clock reads, so the test does not depend on the exact
            // time.
            double before = DateTime.Now.ToOADate(), now = Module1.CurrentDate(), after = DateTime.Now.ToOADate();
            Assert.InRange(now, before, after);
        }

        [Fact]
        public void ColoursTruncateWrapAndReachTheKernelColour()
        {
            // Components are truncated and then wrap: 0.5×255 = 127.5 gives 127, and 1.5×255 =
            // 382.5 gives 382 − 256 = 126. Alpha is always 255.
            Assert.Equal(new RgbColor(255, 127, 255, 126), Module1.getColor(0.5, 1, 1.5));
            // Just under one step still truncates to 0: 0.001×255 = 0.255.
            Assert.Equal(new RgbColor(255, 0, 0, 0), Module1.getColor(0, 0.001, 1 / 255d - 1e-9));

            EvsColor color;
            // Returns the pointer it was given and sets alpha to 255. Here 0.5 gives 128, rounding
            // rather than truncating as getColor does.
            Assert.True(Module1.SetRgbFromDoubles(&color, 1, 0.5, 0) == &color);
            Assert.Equal((255, 255, 128, 0), (color.Alpha, color.Red, color.Green, color.Blue));
            // 0.25×255 = 63.75 rounds to 64, and 2 clamps to 255 rather than wrapping.
            Module1.SetArgbFromDoubles(&color, 0.25, 0, 1, 2);
            Assert.Equal((64, 0, 255, 255), (color.Alpha, color.Red, color.Green, color.Blue));
        }

        [Fact]
        public void GroupEntriesAreSetAndReadOnlyWhenTheyExist()
        {
            var entries = new Dictionary<string, double> { ["zscale"] = 1 };
            var group = NativeKernel.CreateGroup(entries);
            Module1.set_if_exists(group, Text("zscale"), 4);
            // A missing name is not added.
            Module1.set_if_exists(group, Text("missing"), 4);
            Assert.Equal(new Dictionary<string, double> { ["zscale"] = 4 }, entries);
            Assert.Equal(4, Module1.get_if_exists(group, Text("zscale"), -1));
            // A missing name gives the supplied default and is not created by the read.
            Assert.Equal(-1, Module1.get_if_exists(group, Text("missing"), -1));
            Assert.False(entries.ContainsKey("missing"));
        }

        [Fact]
        public void ManagedObjectsRoundTripThroughGcHandleSlots()
        {
            var evsGroup = new Evs.Display.EvsGroup(NativeKernel.CreateObject());
            // The GC handle is read straight from the slot, so the same object comes back.
            Assert.Same(evsGroup, Module1.GetEvsGroupTarget((RawBlock05*)Slot(evsGroup)));

            var datamap = Datamap.CreateDatamap(0, 100, false, false);
            var kernelDatamap = NativeKernel.CreateManagedValue(new HandleNamespace05.HandleType05 { Datamap = datamap });
            nint first, second;
            // Writing the same kernel value twice gives equal handle values.
            Module1.SetDatamapHandle((DatamapHandle*)&first, kernelDatamap);
            Module1.SetDatamapHandle((DatamapHandle*)&second, kernelDatamap);
            Assert.Equal(first, second);
            Assert.Same(datamap, Module1.GetDatamap((DatamapHandle*)&first));

            var function = new OpacityFunction();
            nint functionHandle;
            Module1.SetOpacityFunctionHandle((Layout8Extra.Block8Extra*)&functionHandle,
                NativeKernel.CreateManagedValue(new HandleNamespace04.HandleType04 { Function = function }));
            Assert.Same(function, Module1.GetOpacityFunction((Layout8Extra.Block8Extra*)&functionHandle));
        }

        [Fact]
        public void ReplacingASlotDisposesTheOldObjectUnlessItIsTheSame()
        {
            var held = new HandleNamespace32.HandleType32();
            nint* slot = Slot(held);
            // Replacing with the object already held must not dispose it.
            Module1.ReplaceTwoSlot((msclr.NativeBlock008*)slot, held);
            Assert.False(held.IsDisposed);
            var next = new HandleNamespace32.HandleType32();
            // A different object disposes the old one and takes its place in the same slot.
            Module1.ReplaceTwoSlot((msclr.NativeBlock008*)slot, next);
            Assert.True(held.IsDisposed);
            Assert.Same(next, Target(slot));
            // Null disposes the current object. The slot keeps a handle whose target is null.
            Module1.ReplaceTwoSlot((msclr.NativeBlock008*)slot, null);
            Assert.True(next.IsDisposed);
            Assert.Null(Target(slot));

            // The other Replace…Slot variants follow the same rule: dispose the old object unless
            // it is the same one.
            var one = new HandleNamespace31.HandleType31();
            nint* oneSlot = Slot(one);
            Module1.ReplaceOneSlot((msclr.NativeBlock118*)oneSlot, new HandleNamespace31.HandleType31());
            var fortyTwo = new HandleNamespace72.HandleType72();
            nint* fortyTwoSlot = Slot(fortyTwo);
            Module1.ReplaceFortyTwoSlot((msclr.NativeBlock072*)fortyTwoSlot, null);
            var choice = new EvsValues.Values.ChoiceValue();
            nint* choiceSlot = Slot(choice);
            Module1.ReplaceFortyEightSlot((msclr.NativeBlock010*)choiceSlot, new EvsValues.Values.ChoiceValue());
            Assert.True(one.IsDisposed && fortyTwo.IsDisposed && choice.IsDisposed);
            Assert.IsType<HandleNamespace31.HandleType31>(Target(oneSlot));
            Assert.Null(Target(fortyTwoSlot));
            Assert.NotSame(choice, Target(choiceSlot));

            // Releasing zeroes the slot itself; Target would throw on it.
            Module1.ReleaseHandle((Block18*)slot);
            Assert.Equal(0, *slot);
        }

        [Fact]
        public void ModuleStartsUpAndRegistersForUnload()
        {
            int unloadHandlers = ExitHandlers.ExitHandlerStack.Instance.Count;
            // The cookie must start zeroed.
            var cookie = (MU7ow3DORriwlBA2JVhK.DrtxjZDONFxVqFNH95V3*)NativeMemory.AllocZeroed(8);
            Module1.CreateHandleCookie(cookie);
            Module1.RunManagedEntry(cookie);
            Module1.InvokeStartup();
            Assert.Equal("The C++ module failed to load during registration for the unload events.\n", Module1.GetCookieMessage((xs*)cookie));
            Module1.ReleaseHandleCookie(cookie);
            // Startup registers exactly one exit handler.
            Assert.Equal(unloadHandlers + 1, ExitHandlers.ExitHandlerStack.Instance.Count);
        }
    }
}
