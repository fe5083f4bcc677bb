// A stand-in for the Lycoris engine's start: it runs every hook registrar, then the hooks step by step.
using System.Reflection;
using Lycoris.Backend.Reflections;
using Lycoris.Core.Hooks;
using Lycoris.Util;

namespace Lycoris.Core.Engine;

public class EngineHooks : IEngineHooks
{
    private readonly Dictionary<HookStep, List<IInitializationEngineHook>> hooks = new();

    public void AddHook(IInitializationEngineHook hook, HookStep hookStep)
    {
        hooks.GetOrAdd(hookStep, () => new()).Add(hook);
    }

    public static void Initialize()
    {
        var engineHooks = new EngineHooks();
        var registrars = Classes.FindAllInheriting<object>()
            .Select(t => (Type: t, Attribute: t.GetCustomAttribute<HookRegistrarAttribute>()))
            .Where(r => r.Attribute != null)
            .OrderByDescending(r => r.Attribute!.Priority);

        foreach (var (type, attribute) in registrars)
        {
            MethodInfo? method = null;
            for (var t = type; method == null; t = t.BaseType!)
                method = t.GetMethod(attribute!.MethodName, Flags);
            method.Invoke(method.IsStatic ? null : Constructors.Construct(type), [engineHooks]);
        }

        foreach (var step in Enum.GetValues<HookStep>())
        foreach (var hook in engineHooks.hooks.GetValueOrDefault(step, []))
            hook.OnInitialization(step);
    }

    private const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static |
                                       BindingFlags.Instance | BindingFlags.DeclaredOnly;
}
