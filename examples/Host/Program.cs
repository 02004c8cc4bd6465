// Does the host shell's part for the module (007): a Ninject kernel with its modules, the service
// locator set from it, each bound service resolved and its jobs called. Then it shows the non-WPF
// libraries once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using App.CompositionBindings;
using CommonServiceLocator;
using ImageReaderBindings;
using Ninject;
using TalteNix.Core.Configuration;
using TalteNix.Core.Units;

/// <summary>
/// Lets CommonServiceLocator callers resolve from the Ninject kernel.
/// </summary>
class NinjectServiceLocator : ServiceLocatorImplBase
{
    private readonly IKernel kernel;

    public NinjectServiceLocator(IKernel kernel) => this.kernel = kernel;

    /// <summary>
    /// A null key resolves the unnamed binding; any other key asks for the binding of that name.
    /// </summary>
    protected override object DoGetInstance(Type serviceType, string key) => key == null ? kernel.Get(serviceType) : kernel.Get(serviceType, key);

    protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => kernel.GetAll(serviceType);
}

static class Program
{
    static void Main()
    {
        var kernel = new StandardKernel(new CompositionModule(), new ImageReaderModule());
        // The host injects no properties; Ninject would otherwise reflect the context's Dispatcher property.
        kernel.Components.Remove<Ninject.Planning.Strategies.IPlanningStrategy, Ninject.Planning.Strategies.PropertyReflectionStrategy>();
        var context = new ApplicationContext();
        // ToConstant hands back this same instance on every resolve.
        kernel.Bind<IApplicationContext>().ToConstant(context);
        kernel.Bind<EvsCore.Services.PresentationStateTracker>().ToSelf().InSingletonScope();
        // Singleton, so every resolve sees one log; ShowEntryPoints casts it to MessageLog and
        // would throw if this binding changed.
        kernel.Bind<TalteNix.Core.Messages.IMessageReporter>().To<MessageLog>().InSingletonScope();
        // Starts non-empty; ShowEntryPoints prints it after ClearExecutingScriptName.
        kernel.Bind<IScriptExecutionState>().ToConstant(new ScriptExecutionState { ExecutingScriptName = "contours.py" });
        var states = new EvsCore.Services.ApplicationStateManager();
        states.States.Add(EvsValues.Configuration.ApplicationState.SplashScreen);
        kernel.Bind<EvsCore.Services.IApplicationStateManager>().ToConstant(states);
        // Set after every binding. Each read of ServiceLocator.Current calls this provider, so
        // each read gets a new wrapper, all over the same kernel.
        ServiceLocator.SetLocatorProvider(() => new NinjectServiceLocator(kernel));

        Console.WriteLine("== Composition");
        foreach (var service in new[]
        {
            typeof(EvsCore.Initialization.INativeLibraryInitialization), typeof(EvsCore.Initialization.IAvsLauncher),
            typeof(IAvsObjectBridgeBase), typeof(IScriptHostBase), typeof(IAnimationFactory), typeof(IModuleNestingProvider),
            typeof(IServiceBase), typeof(IProviderBase), typeof(IRegistryBase), typeof(IFactoryBase), typeof(IProcessorBase),
            typeof(TalteNix.Core.Spatial.IReprojectionService), typeof(IHandlerBase), typeof(IStoreBase),
            typeof(D8kCxlPiWbAAXk79PiaH.ImageReaderBase),
        })
        {
            // ServiceLocatorImplBase reports a failed resolve as ActivationException, which
            // nothing here catches, so one unresolvable type ends Main.
            Console.WriteLine($"{service.Name} -> {ServiceLocator.Current.GetInstance(service).GetType().FullName}");
        }

        Console.WriteLine("== Animation factory");
        var animation = ServiceLocator.Current.GetInstance<IAnimationFactory>()
            .CreateAnimation("out.mp4", 640, 480, 25, EvsCore.Animation.VideoCodec.H264, EvsCore.Animation.VideoQuality.HighQuality);
        Console.WriteLine($"CreateAnimation -> {animation.GetType().Name}");

        Console.WriteLine("== Memory tracking and module nesting");
        var tracker = ServiceLocator.Current.GetInstance<IProcessorBase>();
        tracker.MemoryTrackingEnabled = true;
        tracker.FlushTracking();
        Console.WriteLine($"MemoryTrackingEnabled -> {tracker.MemoryTrackingEnabled}, flushed");
        // Tracking is switched back off once flushed, so the steps below run without it.
        tracker.MemoryTrackingEnabled = false;
        Console.WriteLine($"ModuleNestingDepth -> {ServiceLocator.Current.GetInstance<IModuleNestingProvider>().ModuleNestingDepth}");

        Console.WriteLine("== Native arrays and fields (kernel stand-in)");
        unsafe
        {
            var values = NativeKernel.CreateArray<iU2l4xDe3jrmMGDTMR5S.NativeDoubleArray, double>(1.5, 2.5);
            // using var disposes at the end of the unsafe block, reader before vector.
            using var vector = new DoubleVectors.DoubleVector(values, NativeKernel.CreateObject());
            vector.FillFromAvs();
            Console.Write($"DoubleVector read {string.Join(", ", vector)}; ");
            vector[0] = 4;
            Console.WriteLine($"after [0] = 4 the kernel holds {string.Join(", ", NativeKernel.StoredValues<double>(values))}");
            var field = NativeKernel.CreateFieldObject(8, 3, "m", new[] { new FieldDatum("Temperature", "K", false) }, new FieldDatum[0]);
            using var reader = new Avs.Bridge.FieldReader(field);
            var datum = reader.GetNodeData(0);
            Console.WriteLine($"FieldReader -> {reader.NumberOfCoordinates} coordinates, {reader.NumberOfCells} cells, node datum {datum.Name} [{datum.Units}]");
        }

        Console.WriteLine("== Native entry points (Module1, called as the kernel would)");
        ShowEntryPoints(kernel);

        Console.WriteLine("== Libraries");
        Console.WriteLine($"212 F in C -> {new UnitConverter("F", "C").Convert(212)}");
        Console.WriteLine($"1500 mm in m -> {new UnitConverter("mm", "m").Convert(1500)}");
        string settingsFile = Path.Combine(Path.GetTempPath(), "host-settings.xml");
        // The file is seeded with an empty Configuration root before the service opens it.
        File.WriteAllText(settingsFile, "<Configuration />");
        var settings = new XmlFileConfigurationService(settingsFile);
        settings.WriteValue("Display/Grid", "Spacing", 2.5);
        // A second service on the same file does the read, so the printed value comes back through
        // the file, not through the first instance.
        Console.WriteLine($"setting Display/Grid Spacing -> {new XmlFileConfigurationService(settingsFile).ReadValue("Display/Grid", "Spacing", 0.0)}");
        // Skipped if anything above throws, which leaves the file in the temp folder.
        File.Delete(settingsFile);
        using (var licenseClient = new TalteNix.Licensing.TalteNixLicenseClient("localhost", 1, "examples/Host"))
        {
            // Null for the optional timeout and cancellation token leaves both unset, so this
            // waits for Authenticate to finish; only ApplicationException is caught.
            try { Microsoft.FSharp.Control.FSharpAsync.RunSynchronously(licenseClient.Authenticate(), null, null); }
            catch (ApplicationException refused) { Console.WriteLine($"licence client Authenticate -> {refused.Message}"); }
        }
        foreach (var dongleType in new[] { TalteNix.Licensing.DongleType.SuperPro, TalteNix.Licensing.DongleType.KeyLok })
        {
            // Each result is Ok or Error; a type yielding no results prints nothing.
            foreach (var scan in TalteNix.Licensing.Dongle.getAllDongleLicensesOfType(new TalteNix.Licensing.DongleSharingOptions(false, false), dongleType))
            {
                Console.WriteLine($"dongle scan {dongleType} -> {(scan.IsOk ? "licence" : scan.ErrorValue.ToString())}");
            }
        }
    }

    /// <summary>
    /// The kernel's side: it allocates the native objects and GC handles and calls Module1. Module1's
    /// SetScriptValueAsync ends in ScriptHost.QueueSetValue (Dispatcher) and ResizeBitmap in GDI+:
    /// neither runs here.
    /// </summary>
    static unsafe void ShowEntryPoints(IKernel kernel)
    {
        var script = new ManagedScriptHost { Compiled = true };
        // Sixteen zeroed bytes; the GCHandle to the script goes in the second eight, and the first
        // eight stay zero.
        byte* scriptObject = (byte*)NativeMemory.AllocZeroed(16);
        *(nint*)(scriptObject + 8) = GCHandle.ToIntPtr(GCHandle.Alloc(script));
        // The handle is the address of the local holding the buffer pointer, one level above the
        // buffer, and is valid only while this method runs.
        var scriptHandle = (ScriptHandle*)&scriptObject;
        // Stack memory, valid only during this call; the 3 passed below must match its length.
        double* data = stackalloc double[] { 1.5, 2.5, 4.0 };
        Module1.SetNamedDoubleArray(scriptHandle, NativeKernel.NewString("depths"), data, 3);
        Console.WriteLine($"SetNamedDoubleArray -> depths = {string.Join(", ", script.Variables["depths"])}; IsCompiled -> {Module1.IsCompiled(scriptHandle)}");
        Module1.ClearExecutingScriptName(null);
        Console.WriteLine($"ClearExecutingScriptName -> \"{kernel.Get<IScriptExecutionState>().ExecutingScriptName}\"");
        Module1.log_to_diagnostics(NativeKernel.NewString("kernel: 3 modules run"));
        Console.WriteLine($"log_to_diagnostics -> {((MessageLog)kernel.Get<TalteNix.Core.Messages.IMessageReporter>()).Messages.Last()}");
        EvsValues.Configuration.UserOptions.Instance.LogicalProcessorsToFree = 2;
        Console.WriteLine($"IncludesPdfLicense -> {Module1.IncludesPdfLicense()}; IsApplicationLoading -> {Module1.IsApplicationLoading()}; GetLogicalProcessorsToLeaveFree -> {Module1.GetLogicalProcessorsToLeaveFree()}");
        // Includes a blank line and a two-field line among four-field ones, so the output shows
        // how the parser treats both.
        NativeString report = Module1.NewNativeString("wells\t12\t0.25\t8.5\n\nshort\tline\nfaults\t3\t1\t2\n");
        Console.WriteLine($"ParseReportLines -> {string.Join("; ", Module1.ParseReportLines(&report))}");
        // Closed only after the parsed lines have been printed.
        Module1.CloseStreamHandle(&report);
        Console.WriteLine($"DateFromNumber(45000.5) -> {Module1.DateFromNumber(45000.5):s}; DateFromNumber(1e9) -> {Module1.DateFromNumber(1e9):s}; CurrentDate -> {Module1.CurrentDate():F4}");
        EvsColor color;
        // Taking &color counts as assigning it, so the compiler does not check that
        // SetArgbFromDoubles writes each field before they are read below.
        Module1.SetArgbFromDoubles(&color, 0.5, 1, 0.5, 0);
        Console.WriteLine($"getColor(0.5, 1, 1.5) -> {Module1.getColor(0.5, 1, 1.5)}; SetArgbFromDoubles(0.5, 1, 0.5, 0) -> {color.Alpha} {color.Red} {color.Green} {color.Blue}");
        var group = NativeKernel.CreateGroup(new Dictionary<string, double> { ["zscale"] = 1 });
        Module1.set_if_exists(group, NativeKernel.NewString("zscale"), 5);
        // "missing" has no entry in the group, so both calls meet an absent key; -1 is the
        // fallback passed below.
        Module1.set_if_exists(group, NativeKernel.NewString("missing"), 5);
        Console.WriteLine($"set_if_exists/get_if_exists -> zscale {Module1.get_if_exists(group, NativeKernel.NewString("zscale"), -1)}, missing {Module1.get_if_exists(group, NativeKernel.NewString("missing"), -1)}");
        var evsGroup = new Evs.Display.EvsGroup(NativeKernel.CreateObject());
        // GCHandle to the group; its slot's address is passed, and ReferenceEquals checks that the
        // same object comes back.
        nint groupSlot = GCHandle.ToIntPtr(GCHandle.Alloc(evsGroup));
        Console.WriteLine($"GetEvsGroupTarget -> same group: {ReferenceEquals(Module1.GetEvsGroupTarget((RawBlock05*)&groupSlot), evsGroup)}");
        var datamap = TalteNix.Presentation.DataToColor.Datamap.CreateDatamap(0, 100, false, false);
        var function = new TalteNix.Presentation.DataToColor.OpacityFunction();
        // Both are written by the Set calls through their addresses before the Get calls read
        // them, so this order must hold.
        nint datamapHandle, functionHandle;
        Module1.SetDatamapHandle((DatamapHandle*)&datamapHandle, NativeKernel.CreateManagedValue(new HandleNamespace05.HandleType05 { Datamap = datamap }));
        Module1.SetOpacityFunctionHandle((Layout8Extra.Block8Extra*)&functionHandle, NativeKernel.CreateManagedValue(new HandleNamespace04.HandleType04 { Function = function }));
        var datamapBack = Module1.GetDatamap((DatamapHandle*)&datamapHandle);
        Console.WriteLine($"GetDatamap -> same datamap: {ReferenceEquals(datamapBack, datamap)}, {datamapBack.Minimum}..{datamapBack.Maximum}; GetOpacityFunction -> same function: {ReferenceEquals(Module1.GetOpacityFunction((Layout8Extra.Block8Extra*)&functionHandle), function)}");
    }
}
