/*
 * The base for hooks whose OnInitialization runs at the FrameworkInitialization step;
 * RegisterHooks registers the instance it is called on rather than a new one.
 */
using Lycoris.Core.Hooks;

namespace Lycoris.Pipeline;

[HookRegistrar(nameof(RegisterHooks))]
public abstract class PipelineHook : IInitializationEngineHook
{
    public abstract void OnInitialization(HookStep hookStep);

    private void RegisterHooks(IEngineHooks hooks)
    {
        hooks.AddHook(this, HookStep.FrameworkInitialization);
    }
}
