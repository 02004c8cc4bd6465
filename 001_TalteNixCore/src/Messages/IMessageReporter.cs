namespace TalteNix.Core.Messages
{
    public enum MessageType
    {
        Log
    }

    public enum MessageSource
    {
        Application
    }

    public enum MessageSeverity
    {
        Trace
    }

    /// <summary>
    /// Receives the program's messages; the host program supplies it.
    /// </summary>
    public interface IMessageReporter
    {
        void Report(MessageType type, MessageSource source, MessageSeverity severity, string message);
    }
}
