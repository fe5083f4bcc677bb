/*
 * Reads an object template from a JSON file, wrapping malformed JSON in ContentException.
 */
using Lycoris.Pipeline.Template;

namespace Lycoris.Pipeline;

internal class GameObjectTemplateLoader : IContentLoader<GameObjectTemplate>
{
    public GameObjectTemplate Load(string path)
    {
        return JsonPipeline.Read<GameObjectTemplate>(path);
    }
}
