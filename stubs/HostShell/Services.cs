// Stand-in for the host shell's service contracts that 007's Ninject modules bind, and the host's
// own implementations that they name. Plain interfaces with only the members 007 implements or calls.
using System;
using EvsCore.Animation;
using EvsCore.Scripting;

public interface IScriptHostBase
{
    IDisposable BeginScope();
    bool DisableOutput { get; set; }
    void QueueDeleteModule(string moduleName);
    ConnectionInfo CreateConnectionInfo(PortConnectionRequest request);
    ScriptValue GetValueForScript(IScriptArgument parameter);
    ScriptValue GetExtendedValueForScript(IScriptArgument parameter);
    ScriptValue SetValueFromScript(string value, IScriptArgument parameter);
    void QueueSetValue(string value, IScriptArgument parameter);
    ScriptValue InterpolateValueForScript(string startValue, string endValue, double fraction, App.ScriptHosting.InterpolationMode mode, IScriptArgument parameter);
}

public interface IAnimationFactory
{
    Animation CreateAnimation(string fileName, int width, int height, double frameRate, VideoCodec codec, VideoQuality quality);
    IDisposable BeginScope();
}

public interface IModuleNestingProvider
{
    int ModuleNestingDepth { get; }
}

public interface IProcessorBase
{
    bool MemoryTrackingEnabled { get; set; }
    void FlushTracking();
}

public interface IAvsObjectBridgeBase { }
public interface IServiceBase { }
public interface IProviderBase { }
public interface IRegistryBase { }
public interface IFactoryBase { }
public interface IHandlerBase { }
public interface IStoreBase { }

namespace EvsCore.Initialization
{
    public interface INativeLibraryInitialization { }
    public interface IAvsLauncher { }
}

namespace EvsCore.Animation
{
    /// <summary>An animation the host records.</summary>
    public abstract class Animation
    {
    }

    public enum VideoCodec
    {
        H264
    }

    public enum VideoQuality
    {
        HighQuality
    }
}

namespace TalteNix.Evs.SystemTools
{
    public class NativeLibraryInitialization : EvsCore.Initialization.INativeLibraryInitialization { }
}

namespace EvsProjection
{
    public class ReprojectionService : TalteNix.Core.Spatial.IReprojectionService { }
}
