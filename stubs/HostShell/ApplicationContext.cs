// Stand-in for the host shell's application API that 007 calls (IApplicationContext, modules and
// their values, ports, scripting values). Plain: it keeps what it is given and answers from that.
// HasFeature answers no, so every licensed-feature check stays closed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using EvsCore.Application;

public interface IApplicationContext
{
    Dispatcher MainDispatcher { get; }
    bool OnUserInterfaceThread { get; }
    void Refresh();
    Task WhenLicensingReady { get; }
    Task WhenPdfAnswered { get; }
    bool HasFeature(string feature);
    Task RefreshLicensesAsync();
    /// <summary>The modules of the open application.</summary>
    IList<IModuleInformation> Modules { get; }
}

/// <summary>
/// The host's context: no licensed feature, licensing already answered.
/// </summary>
public class ApplicationContext : IApplicationContext
{
    private Dispatcher dispatcher;

    /// <summary>The host on Windows hands in its UI thread's dispatcher; without one, every call
    /// counts as made on the UI thread. (A method, not a constructor argument or setter, so that a
    /// container can plan the class where WPF does not run.)</summary>
    public void UseMainDispatcher(Dispatcher mainDispatcher) => dispatcher = mainDispatcher;

    public Dispatcher MainDispatcher => dispatcher;
    public bool OnUserInterfaceThread => dispatcher == null || dispatcher.CheckAccess();
    public int RefreshCount { get; private set; }
    public void Refresh() => RefreshCount++;
    public Task WhenLicensingReady => Task.CompletedTask;
    public Task WhenPdfAnswered => Task.CompletedTask;
    public bool HasFeature(string feature) => false;
    public Task RefreshLicensesAsync() => Task.CompletedTask;
    public IList<IModuleInformation> Modules { get; } = new List<IModuleInformation>();
}

/// <summary>
/// Names one module parameter for a script: module, port (or null), category and property.
/// </summary>
public class IScriptArgument
{
    public IScriptArgument(string module, string port, string category, string property)
    {
        Module = module;
        Port = port;
        Category = category;
        Property = property;
    }

    public string Module { get; }
    public string Port { get; }
    public string Category { get; }
    public string Property { get; }

    public override string ToString() => string.Join(".", new[] { Module, Port, Category, Property }.Where(p => p != null));
}

public enum RefreshRequirement
{
    None,
    BeforeSet,
    AfterSet
}

public class PortConnectionRequest
{
    public string InputPortModule { get; set; }
    public string InputPort { get; set; }
    public string OutputPortModule { get; set; }
    public string OutputPort { get; set; }
}

public record PortPair(string Module, string Port);

public record ConnectionInfo(PortPair Input, PortPair Output);

/// <summary>
/// A scope that holds nothing.
/// </summary>
public sealed class NoOpScope : IDisposable
{
    public void Dispose()
    {
    }
}

namespace App.ScriptHosting
{
    /// <summary>How a script interpolates a value between two others.</summary>
    public enum InterpolationMode
    {
        Linear
    }
}

namespace EvsCore.Application
{
    /// <summary>
    /// A module of the application, with its parameter values and ports.
    /// </summary>
    public interface IModuleInformation
    {
        string Name { get; }
        EvsCore.Avs.AvsValue FindValue(string port, string category, string property);
        PortPair FindInputPortFromConnection(PortConnectionRequest request);
        PortPair FindOutputPortFromConnection(PortConnectionRequest request);
    }
}

namespace EvsValues.Network
{
    /// <summary>
    /// A module holding values by "port.category.property" (port left out when null).
    /// </summary>
    public class ModuleInformation : EvsCore.Application.IModuleInformation
    {
        public ModuleInformation(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Dictionary<string, EvsCore.Avs.AvsValue> Values { get; } = new Dictionary<string, EvsCore.Avs.AvsValue>();

        public EvsCore.Avs.AvsValue FindValue(string port, string category, string property) =>
            Values.TryGetValue(string.Join(".", new[] { port, category, property }.Where(p => p != null)), out var value) ? value : null;

        public PortPair FindInputPortFromConnection(PortConnectionRequest request) => new PortPair(Name, request.InputPort);

        public PortPair FindOutputPortFromConnection(PortConnectionRequest request) => new PortPair(Name, request.OutputPort);
    }
}

namespace EvsCore.Avs
{
    /// <summary>
    /// A module parameter as text; numbers interpolate linearly.
    /// </summary>
    public class AvsValue
    {
        public AvsValue(string value)
        {
            ScriptValue = value;
        }

        public string ScriptValue { get; private set; }
        public bool AllowForPresentations { get; set; }
        public RefreshRequirement RefreshRequiredForScripting { get; set; }

        public string GetScriptValue() => ScriptValue;
        public string GetExtendedScriptValue() => ScriptValue;

        public bool SetFromScriptValue(string value)
        {
            if (value == null)
            {
                return false;
            }
            ScriptValue = value;
            return true;
        }

        public string InterpolateValue(string start, string end, double fraction, App.ScriptHosting.InterpolationMode mode)
        {
            if (!double.TryParse(start, NumberStyles.Float, CultureInfo.InvariantCulture, out double from)
                || !double.TryParse(end, NumberStyles.Float, CultureInfo.InvariantCulture, out double to))
            {
                return null;
            }
            return (from + (to - from) * fraction).ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace EvsCore.Scripting
{
    /// <summary>
    /// A value, or an error message, handed back to a script.
    /// </summary>
    public class ScriptValue
    {
        private ScriptValue(object value, string error)
        {
            Value = value;
            Error = error;
        }

        public object Value { get; }
        public string Error { get; }
        public bool IsError => Error != null;

        public static ScriptValue Create(object value) => new ScriptValue(value, null);
        public static ScriptValue CreateError(string error) => new ScriptValue(null, error);

        public override string ToString() => IsError ? "error: " + Error : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }
}

namespace EvsCore.Services
{
    public class PresentationStateTracker
    {
        public bool IsPresentation { get; set; }
    }
}
