/*
 * The contract for the backend that Pipeline picks at initialization and hands loading, template
 * updates and saving to.
 */
using Lycoris.Pipeline.Template;

namespace Lycoris.Pipeline;

internal interface IPipeline
{
    internal IPipelineResult Load(string gameDataPath);
    internal T Update<T>(object value, T template) where T : CreatorTemplate;
    internal string Save(GameSaveOptions gameSaveOptions);
}
