// Does the host shell's part for the module (007): a Ninject kernel with its modules, the service
// locator set from it, each bound service resolved and its jobs called. Then it shows the non-WPF
// libraries once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.CompositionBindings;
using CommonServiceLocator;
using ImageReaderBindings;
using Ninject;
using TalteNix.Core.Configuration;
using TalteNix.Core.Units;

class NinjectServiceLocator : ServiceLocatorImplBase
{
    private readonly IKernel kernel;

    public NinjectServiceLocator(IKernel kernel) => this.kernel = kernel;

    protected override object DoGetInstance(Type serviceType, string key) => key == null ? kernel.Get(serviceType) : kernel.Get(serviceType, key);

    protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => kernel.GetAll(serviceType);
}

static class Program
{
    static void Main()
    {
        var kernel = new StandardKernel(new CompositionModule(), new ImageReaderModule());
        var context = new ApplicationContext();
        kernel.Bind<IApplicationContext>().ToConstant(context);
        kernel.Bind<EvsCore.Services.PresentationStateTracker>().ToSelf().InSingletonScope();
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
        tracker.MemoryTrackingEnabled = false;
        Console.WriteLine($"ModuleNestingDepth -> {ServiceLocator.Current.GetInstance<IModuleNestingProvider>().ModuleNestingDepth}");

        Console.WriteLine("== Native arrays and fields (kernel stand-in)");
        unsafe { var values = NativeKernel.CreateArray<iU2l4xDe3jrmMGDTMR5S.fciU95Dsz4qRvbWWOR7Q, double>(1.5, 2.5); using var vector = new DoubleVectors.DoubleVector(values, NativeKernel.CreateObject()); vector.FillFromAvs();
            Console.Write($"DoubleVector read {string.Join(", ", vector)}; "); vector[0] = 4; Console.WriteLine($"after [0] = 4 the kernel holds {string.Join(", ", NativeKernel.StoredValues<double>(values))}");
            using var reader = new Avs.Bridge.FieldReader(NativeKernel.CreateFieldObject(8, 3, "m", new[] { new FieldDatum("Temperature", "K", false) }, new FieldDatum[0])); Console.WriteLine($"FieldReader -> {reader.NumberOfCoordinates} coordinates, {reader.NumberOfCells} cells, node datum {reader.GetNodeData(0).Name} [{reader.GetNodeData(0).Units}]"); }

        Console.WriteLine("== Libraries");
        Console.WriteLine($"212 F in C -> {new UnitConverter("F", "C").Convert(212)}");
        Console.WriteLine($"1500 mm in m -> {new UnitConverter("mm", "m").Convert(1500)}");
        string settingsFile = Path.Combine(Path.GetTempPath(), "host-settings.xml");
        File.WriteAllText(settingsFile, "<Configuration />");
        var settings = new XmlFileConfigurationService(settingsFile);
        settings.WriteValue("Display/Grid", "Spacing", 2.5);
        Console.WriteLine($"setting Display/Grid Spacing -> {new XmlFileConfigurationService(settingsFile).ReadValue("Display/Grid", "Spacing", 0.0)}");
        File.Delete(settingsFile);
        foreach (var dongleType in new[] { TalteNix.Licensing.DongleType.SuperPro, TalteNix.Licensing.DongleType.KeyLok })
        {
            foreach (var scan in TalteNix.Licensing.Dongle.getAllDongleLicensesOfType(new TalteNix.Licensing.DongleSharingOptions(false, false), dongleType))
            {
                Console.WriteLine($"dongle scan {dongleType} -> {(scan.IsOk ? "licence" : scan.ErrorValue.ToString())}");
            }
        }
    }
}
