/*
 * A read-only view of what a backend load returns: settings, attributes keyed by object, and
 * scenes.
 */
using Lycoris.Core;

namespace Lycoris.Pipeline;

internal interface IPipelineResult
{
    SerializableGameSettings Settings { get; }

    Dictionary<object, Attributes> Attributes { get; }

    IReadOnlyList<PipelineScene> Scenes { get; }
}
