// A stand-in for the Lycoris engine's logging: lines go to standard error.
namespace Lycoris.Logging;

public enum LogLevel
{
    All
}

public static class LoggerFactory
{
    public static Logger GetLogger()
    {
        return new Logger();
    }
}

public class Logger
{
    public void Trace(string message, params object?[] args)
    {
        Log(LogLevel.All, message, args);
    }

    public void Debug(string message, params object?[] args)
    {
        Log(LogLevel.All, message, args);
    }

    // Each {} in the message takes the next argument
    public void Log(LogLevel level, string message, params object?[] args)
    {
        var parts = message.Split("{}");
        var line = parts[0];
        for (var i = 1; i < parts.Length; i++)
            line += (i <= args.Length ? args[i - 1] : "{}") + parts[i];
        Console.Error.WriteLine(line);
    }
}
