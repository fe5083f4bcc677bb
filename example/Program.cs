// Does the engine's part: starts the hooks, loads the game whose data file is args[0] and creates its objects
using Lycoris.Core;
using Lycoris.Core.Engine;
using Lycoris.Core.Object;
using Lycoris.Pipeline;
using Lycoris.Pipeline.Template;

// Runs before Load so that hooks, such as type transformers, are registered before any content is
// read.
EngineHooks.Initialize();
var result = Pipeline.Load(args[0]);

Console.WriteLine($"Gravity: {result.Settings.Gravity}, texture scaling: {result.Settings.TextureScaling}");
foreach (var scene in result.Scenes)
{
    Console.WriteLine($"Scene \"{scene.Name}\": {Format(result.Attributes[scene])}");
    foreach (GameObjectTemplate template in scene.Templates)
    {
        // Both the object and its template hold one Attributes dictionary, so a change made
        // through either shows in the other.
        scene.Add(new GameObject(template, result.Attributes[template]));
        Console.WriteLine($"  {Pipeline.PathOf(template)}: {Format(template.Attributes)}");
    }
}

static string Format(Attributes attributes)
{
    return string.Join(", ", attributes.Select(a => $"{a.Key}={a.Value}"));
}
