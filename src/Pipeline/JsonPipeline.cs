/*
 * Loads a game from JSON files. The game data file names a scenes folder, each .scene file in it
 * gives a scene and that scene's attributes, and the .json files in the scene's content folder
 * give its object templates. The attributes of scenes and templates go into one map, keyed by the
 * scene or template object. Update and Save handle the way back, and Read turns malformed JSON
 * into ContentException.
 */
using System.Text.Json;
using Lycoris.Core;
using Lycoris.Core.Object;
using Lycoris.Pipeline.Exception;
using Lycoris.Pipeline.Template;

namespace Lycoris.Pipeline;

internal class JsonPipeline : IPipeline
{
    IPipelineResult IPipeline.Load(string gameDataPath)
    {
        var saveOptions = Read<GameSaveOptions>(gameDataPath);
        // The scenes folder is relative to the game data file's folder: game/Game.json with
        // ScenesDirectory Scenes gives game/Scenes.
        var location = Path.Join(Path.GetDirectoryName(gameDataPath), saveOptions.ScenesDirectory);
        var attributes = new Dictionary<object, Attributes>();
        var scenes = new List<PipelineScene>();

        // Directory.GetFiles gives no set order, so scene order follows the file system; a missing
        // scenes folder throws DirectoryNotFoundException.
        foreach (var sceneFile in Directory.GetFiles(location, "*.scene"))
        {
            var scene = new PipelineScene(Path.GetFileNameWithoutExtension(sceneFile), new List<GameObjectTemplate>())
            {
                Location = location
            };
            // The scene file is read before its templates, so a malformed scene file stops the
            // whole load with ContentException.
            attributes[scene] = Read<Attributes>(sceneFile);

            // A scene without a content folder gets an empty template list instead of an
            // exception, as Level does in the tests.
            var templateFiles = Directory.Exists(scene.ContentDirectory)
                ? Directory.GetFiles(scene.ContentDirectory, "*.json")
                : [];
            foreach (var templateFile in templateFiles)
            {
                // Going through Pipeline rather than Read lets registered loaders and transformers
                // apply, so the result may be a subclass, as the tests expect.
                var template = Pipeline.Load<GameObjectTemplate>(templateFile);
                // Remembers the source file so the template can later be found by path and written
                // back to it.
                PipelineScene.TemplateRefs[template] = templateFile;
                scene.AddGameObjectTemplate(template);
                // The template's own Attributes instance is stored, so later changes to it show in
                // this map.
                attributes[template] = template.Attributes;
            }

            scenes.Add(scene);
        }

        return new PipelineResult(saveOptions.GameSettings, attributes, scenes);
    }

    /// <summary>
    /// The template takes the game object's Attributes instance itself, not a copy; a value that is
    /// not a GameObject makes the cast throw InvalidCastException.
    /// </summary>
    T IPipeline.Update<T>(object value, T template)
    {
        template.Attributes = ((GameObject) value).Attributes;
        return template;
    }

    string IPipeline.Save(GameSaveOptions gameSaveOptions)
    {
        // The game data goes to FileDirectory/ProjectName.json, the path that Load later takes as
        // gameDataPath.
        var path = Path.Join(gameSaveOptions.FileDirectory, gameSaveOptions.ProjectName + ".json");
        Pipeline.SafeSave(path, p => File.WriteAllText(p, JsonSerializer.Serialize(gameSaveOptions)), false);
        return path;
    }

    /// <summary>
    /// Only JsonException is wrapped; a missing or unreadable file still throws the file system's
    /// own exception.
    /// </summary>
    internal static T Read<T>(string path)
    {
        try
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path))!;
        }
        catch (JsonException e)
        {
            throw new ContentException($"Invalid content \"{path}\": {e.Message}");
        }
    }

    private record PipelineResult(
        SerializableGameSettings Settings,
        Dictionary<object, Attributes> Attributes,
        IReadOnlyList<PipelineScene> Scenes) : IPipelineResult;
}
