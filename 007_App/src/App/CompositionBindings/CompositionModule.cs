/*
 * Registers the application's service implementations with Ninject when the module is loaded,
 * mapping each interface to one concrete class. Bindings marked InSingletonScope give every
 * requester the same instance for the kernel's lifetime, so state such as ScriptHost's output flag
 * is shared; the other six use Ninject's default transient scope and give a fresh object per
 * resolution.
 */
namespace App.CompositionBindings
{
    public class CompositionModule : Ninject.Modules.NinjectModule
    {
        #region privates
        #endregion privates

        /// <summary>
        /// Eight of the fourteen bindings are singletons; changing a scope changes whether callers
        /// share state, so keep singleton services free of per-caller assumptions.
        /// </summary>
        public override void Load()
        {
            this.Bind<EvsCore.Initialization.INativeLibraryInitialization>()
                .To<TalteNix.Evs.SystemTools.NativeLibraryInitialization>().InSingletonScope();
            this.Bind<EvsCore.Initialization.IAvsLauncher>().To<AvsLauncher>();
            this.Bind<IAvsObjectBridgeBase>().To<Avs.Bridge.AvsObjectBridge>().InSingletonScope();
            this.Bind<IScriptHostBase>().To<App.ScriptHosting.ScriptHost>()
                .InSingletonScope();
            this.Bind<IAnimationFactory>().To<App.Animation.AnimationFactory>();
            this.Bind<IModuleNestingProvider>()
                .To<App.ModuleInspection.ModuleNestingInfo>().InSingletonScope();
            this.Bind<IServiceBase>().To<ServiceImplementation>();
            this.Bind<IProviderBase>()
                .To<ConcreteProvider>().InSingletonScope();
            this.Bind<IRegistryBase>()
                .To<ConcreteRegistry>().InSingletonScope();
            this.Bind<IFactoryBase>().To<FactoryImplementation>();
            this.Bind<IProcessorBase>()
                .To<MemoryTracking.MemoryTracker>().InSingletonScope();
            this.Bind<TalteNix.Core.Spatial.IReprojectionService>().To<EvsProjection.ReprojectionService>();
            this.Bind<IHandlerBase>()
                .To<HandlerImplementation>().InSingletonScope();
            this.Bind<IStoreBase>().To<StoreImplementation>();
        }

        public CompositionModule()
        {
        }
    }
}
