/*
 * A scene that keeps its own reference to the template list given to its constructor, so templates
 * and game objects can be added after it is built.
 */
using Lycoris.Core;
using Lycoris.Core.Object;
using Lycoris.Pipeline.Template;

namespace Lycoris.Pipeline;

internal class PipelineScene : Scene
{
    /// <summary>
    /// Maps each template to the path that Write(GameObject) saves that template's objects to; one
    /// map is shared by all scenes.
    /// </summary>
    internal static readonly Dictionary<GameObjectTemplate, string> TemplateRefs = new();
    private readonly List<GameObjectTemplate> mutableTemplates;

    public PipelineScene(string name, List<GameObjectTemplate> templates) : base(name, templates)
    {
        mutableTemplates = templates;
    }

    internal string? Location { get; set; }

    /// <summary>
    /// Spaces are removed from the name: Location "data" and Name "Main Menu" give "data/MainMenu",
    /// while a null Location gives just "MainMenu".
    /// </summary>
    internal string ContentDirectory => Path.Join(Location, Name.Replace(" ", ""));

    public void AddGameObjectTemplate(GameObjectTemplate gameObjectTemplate)
    {
        mutableTemplates.Add(gameObjectTemplate);
    }

    public void Add(GameObject gameObject)
    {
        GameObjectsInternal.Add(gameObject);
    }
}
