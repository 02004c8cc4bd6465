// Stand-in for the host shell's application state, user options, compiled scripts and message log
// that 007's Module1 reaches through the service locator. Plain: each keeps what it is given.
using System;
using System.Collections.Generic;
using EvsValues.Configuration;
using TalteNix.Core.Messages;

/// <summary>
/// Which script the host is running; Module1 clears the name when the script ends.
/// </summary>
public interface IScriptExecutionState
{
    string ExecutingScriptName { get; set; }
}

public class ScriptExecutionState : IScriptExecutionState
{
    public string ExecutingScriptName { get; set; }
}

/// <summary>
/// A managed resource the native side holds, compiled or not.
/// </summary>
public interface IManagedResource : IDisposable
{
    bool Compiled { get; }
}

/// <summary>
/// A script the host compiled for the native side.
/// </summary>
public class ManagedScript : IDisposable
{
    public bool Compiled { get; set; }

    public void Dispose()
    {
    }
}

/// <summary>
/// A compiled script that takes named variables from the native side.
/// </summary>
public class ManagedScriptHost : ManagedScript
{
    public Dictionary<string, double[]> Variables { get; } = new Dictionary<string, double[]>();

    public void SetVariable(string name, double[] values) => Variables[name] = values;
}

/// <summary>
/// The host's message log: each report is kept in order.
/// </summary>
public class MessageLog : IMessageReporter
{
    public List<(MessageType Type, MessageSource Source, MessageSeverity Severity, string Message)> Messages { get; } =
        new List<(MessageType, MessageSource, MessageSeverity, string)>();

    public void Report(MessageType type, MessageSource source, MessageSeverity severity, string message) =>
        Messages.Add((type, source, severity, message));
}

namespace EvsCore.Services
{
    public interface IApplicationStateManager
    {
        bool ContainsState(ApplicationState state);
    }

    /// <summary>
    /// The states the application is in; the host adds and removes them as it starts and runs.
    /// </summary>
    public class ApplicationStateManager : IApplicationStateManager
    {
        public HashSet<ApplicationState> States { get; } = new HashSet<ApplicationState>();

        public bool ContainsState(ApplicationState state) => States.Contains(state);
    }
}

namespace EvsValues.Configuration
{
    public enum ApplicationState
    {
        SplashScreen,
        Running
    }

    /// <summary>
    /// The user's options, one instance for the application.
    /// </summary>
    public class UserOptions
    {
        public static UserOptions Instance { get; } = new UserOptions();

        public int LogicalProcessorsToFree { get; set; }
    }
}
