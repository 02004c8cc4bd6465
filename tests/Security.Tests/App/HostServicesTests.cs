using System.Reflection;
using App.CompositionBindings;
using ImageReaderBindings;
using MemoryTracking;
using Ninject;
using ONHDWOY3ohBPDpRC9L33;
using Xunit;

namespace Security.Tests.App
{
    /// <summary>
    /// xUnit runs tests of one collection one at a time; these tests share the process-wide service
    /// locator set through NativeEntryPointsTests.SetLocator, so running them in parallel with
    /// other tests that set it would mix their services.
    /// </summary>
    [Collection("ServiceLocator")]
    public class HostServicesTests
    {
        [Fact]
        public void EveryBindingResolvesAndSingletonsAreShared()
        {
            // Both modules are loaded because the image reader binding asserted below comes from
            // ImageReaderModule, not from CompositionModule.
            var kernel = new StandardKernel(new CompositionModule(), new ImageReaderModule());
            Assert.IsType<global::App.ScriptHosting.ScriptHost>(kernel.Get<IScriptHostBase>());
            // The script host and the processor must be singletons, while each request for the
            // animation factory gives a new instance.
            Assert.Same(kernel.Get<IScriptHostBase>(), kernel.Get<IScriptHostBase>());
            Assert.Same(kernel.Get<IProcessorBase>(), kernel.Get<IProcessorBase>());
            Assert.NotSame(kernel.Get<IAnimationFactory>(), kernel.Get<IAnimationFactory>());
            Assert.IsType<GDALImageReader>(kernel.Get<D8kCxlPiWbAAXk79PiaH.ImageReaderBase>());
            foreach (var service in new[] { typeof(EvsCore.Initialization.INativeLibraryInitialization), typeof(EvsCore.Initialization.IAvsLauncher),
                typeof(IAvsObjectBridgeBase), typeof(IModuleNestingProvider), typeof(IServiceBase), typeof(IProviderBase), typeof(IRegistryBase),
                typeof(IFactoryBase), typeof(TalteNix.Core.Spatial.IReprojectionService), typeof(IHandlerBase), typeof(IStoreBase) })
            {
                // Ninject cannot activate an unbound interface, so a missing binding fails here
                // with an activation error rather than an assertion.
                Assert.IsAssignableFrom(service, kernel.Get(service));
            }
        }

        [Fact]
        public void ScriptsReachThePortsAndValuesOfTheContextsModules()
        {
            var context = new ApplicationContext();
            var grid = new EvsValues.Network.ModuleInformation("grid");
            // AfterSet makes a set that succeeds refresh the context once; RefreshCount below
            // counts those refreshes.
            grid.Values["Properties.Resolution"] = new EvsCore.Avs.AvsValue("40") { RefreshRequiredForScripting = RefreshRequirement.AfterSet };
            context.Modules.Add(new EvsValues.Network.ModuleInformation("read"));
            context.Modules.Add(grid);
            var locator = NativeEntryPointsTests.SetLocator();
            locator.Services[typeof(IApplicationContext)] = context;
            locator.Services[typeof(EvsCore.Services.PresentationStateTracker)] = new EvsCore.Services.PresentationStateTracker();
            // The host is resolved only after the locator holds the context and the state tracker,
            // because the calls below reach the modules through those entries.
            var host = new StandardKernel(new CompositionModule()).Get<IScriptHostBase>();

            var connection = host.CreateConnectionInfo(new PortConnectionRequest { InputPortModule = "grid", InputPort = "Input Field", OutputPortModule = "read", OutputPort = "Output Field" });
            // The input port's module and port form the first pair of the connection, the output's
            // the second.
            Assert.Equal(new ConnectionInfo(new PortPair("grid", "Input Field"), new PortPair("read", "Output Field")), connection);

            var resolution = new IScriptArgument("grid", null, "Properties", "Resolution");
            Assert.Equal("40", host.GetValueForScript(resolution).Value);
            // An unknown module gives an error value with this message instead of throwing.
            Assert.Equal("Unable to return value for none.Properties.Resolution", host.GetValueForScript(new IScriptArgument("none", null, "Properties", "Resolution")).Error);

            // A value that asks for it refreshes the application after a set, and only after one that took.
            Assert.Equal("80", host.SetValueFromScript("80", resolution).Value);
            Assert.True(host.SetValueFromScript(null, resolution).IsError);
            Assert.Equal(1, context.RefreshCount);
        }

        [Fact]
        public unsafe void MemoryTrackerSwitchesTheKernelTrackerOnlyOnAChange()
        {
            var tracker = new MemoryTracker();
            // This reads the private field "nativeTracker" by name, so renaming that field breaks
            // the test.
            var native = (NativeMemoryTracker*)Pointer.Unbox(typeof(MemoryTracker).GetField("nativeTracker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tracker));
            tracker.MemoryTrackingEnabled = true;
            // The kernel flag is set to 7 behind the tracker's back; it still reads 7 after a
            // second true, so a setter that does not change the value writes nothing.
            native->Enabled = 7;
            tracker.MemoryTrackingEnabled = true;
            Assert.Equal(7, native->Enabled);
            tracker.MemoryTrackingEnabled = false;
            Assert.Equal(0, native->Enabled);
            tracker.FlushTracking();
            Assert.Equal(1, native->Flushes);
            // A second Dispose must not throw or release the native tracker again.
            tracker.Dispose();
            tracker.Dispose();
        }

        [Fact]
        public void NestingDepthIsReadFreshAndAnimationsKeepTheirSettings()
        {
            var nesting = new global::App.ModuleInspection.ModuleNestingInfo();
            // The depth is read from NativeModule on every get, not cached when ModuleNestingInfo
            // is built. It is set back to 0 afterwards so the static does not leak into other
            // tests.
            NativeModule.NestingDepth = 2;
            Assert.Equal(2, nesting.ModuleNestingDepth);
            NativeModule.NestingDepth = 0;
            Assert.Equal(0, nesting.ModuleNestingDepth);

            // The cast pins that the factory returns a VideoAnimation, and the tuple check pins
            // that name, size and frame rate are kept as given.
            var animation = (global::App.Animation.VideoAnimation)new global::App.Animation.AnimationFactory()
                .CreateAnimation("a.mp4", 640, 480, 12.5, EvsCore.Animation.VideoCodec.H264, EvsCore.Animation.VideoQuality.HighQuality);
            Assert.Equal(("a.mp4", 640, 480, 12.5), (animation.FileName, animation.Width, animation.Height, animation.FrameRate));
        }
    }
}
