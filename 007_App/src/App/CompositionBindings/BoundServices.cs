namespace App.CompositionBindings
{
    // The services CompositionModule binds that the host resolves by their interfaces; the host
    // calls no member of theirs.

    public class AvsLauncher : EvsCore.Initialization.IAvsLauncher { }

    public class ServiceImplementation : IServiceBase { }

    public class ConcreteProvider : IProviderBase { }

    public class ConcreteRegistry : IRegistryBase { }

    public class FactoryImplementation : IFactoryBase { }

    public class HandlerImplementation : IHandlerBase { }

    public class StoreImplementation : IStoreBase { }
}

namespace Avs.Bridge
{
    public class AvsObjectBridge : IAvsObjectBridgeBase { }
}

namespace D8kCxlPiWbAAXk79PiaH
{
    /// <summary>
    /// Base of the image readers that ImageReaderModule binds.
    /// </summary>
    public abstract class ImageReaderBase { }
}
