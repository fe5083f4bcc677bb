// A stand-in for the Lycoris engine's hooks.
namespace Lycoris.Core.Hooks;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class HookRegistrarAttribute(int priority, string methodName) : Attribute
{
    public HookRegistrarAttribute(string methodName) : this(0, methodName)
    {
    }

    public int Priority => priority;
    public string MethodName => methodName;
}

public enum HookStep
{
    Initialization,
    FrameworkInitialization
}

public interface IInitializationEngineHook
{
    void OnInitialization(HookStep hookStep);
}

public interface IEngineHooks
{
    void AddHook(IInitializationEngineHook hook, HookStep hookStep);
}
