/*
 * Exercises the pipeline end to end against real files in a fresh temporary folder for each test.
 * The engine starts once in the static constructor, and TransformingHook's transformer is expected
 * to make templates loaded through Pipeline come back as TransformedTemplate. The tests cover
 * loading a saved game with its scenes, attributes and template paths, caching and path lookup of
 * loaded content, errors on malformed JSON, writing a game object back to its template file, and a
 * value that has no writer.
 */
using Lycoris.Core;
using Lycoris.Core.Async;
using Lycoris.Core.Engine;
using Lycoris.Core.Hooks;
using Lycoris.Core.Object;
using Lycoris.Pipeline.Exception;
using Lycoris.Pipeline.Template;
using Xunit;

namespace Lycoris.Pipeline.Tests;

// One class: the engine starts once per process
public class PipelineTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder and no files are
    /// shared between tests.
    /// </summary>
    private readonly string directory = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// A static constructor runs once per process, so the hooks register once even though each test
    /// has its own instance.
    /// </summary>
    static PipelineTests()
    {
        EngineHooks.Initialize();
    }

    /// <summary>
    /// Creates any missing folders first, so nested names such as Scenes/MainMenu/Play.json work;
    /// returns the full path.
    /// </summary>
    private string WriteFile(string name, string text)
    {
        var path = Path.Join(directory, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Saves Game.json with gravity -3, then writes the scene files; they only have to exist by the
    /// time Load enumerates the scenes folder.
    /// </summary>
    private IPipelineResult SaveAndLoadGame()
    {
        var gameDataPath = Pipeline.Save(new GameSaveOptions
        {
            FileDirectory = directory, ProjectName = "Game", ScenesDirectory = "Scenes",
            GameSettings = { Gravity = -3 }
        });
        // The scene file's JSON object becomes the scene's attributes, here Music=Theme.
        WriteFile("Scenes/Main Menu.scene", """{"Music":"Theme"}""");
        // The test expects the templates of scene "Main Menu" to sit in the folder MainMenu,
        // without the space.
        WriteFile("Scenes/MainMenu/Play.json", """{"Attributes":{"Text":"Play"}}""");
        WriteFile("Scenes/MainMenu/Quit.json", """{"Attributes":{"Text":"Quit"}}""");
        // Level has no content folder, which exercises the empty template branch of Load.
        WriteFile("Scenes/Level.scene", "{}");
        return Pipeline.Load(gameDataPath);
    }

    [Fact]
    public void SavedGameLoadsWithItsScenesAndTemplates()
    {
        var result = SaveAndLoadGame();

        Assert.Equal(-3, result.Settings.Gravity);
        Assert.Empty(result.Scenes.Single(s => s.Name == "Level").Templates);
        var menu = result.Scenes.Single(s => s.Name == "Main Menu");
        Assert.Equal("Theme", result.Attributes[menu]["Music"]);
        var templates = menu.Templates.Cast<GameObjectTemplate>().ToList();
        // Order() is needed because the template files come back in file system order.
        Assert.Equal(["Play", "Quit"], templates.Select(t => result.Attributes[t]["Text"]).Order());
        // TemplateRefs maps each loaded template to the file it was read from.
        Assert.Equal(Path.Join(directory, "Scenes", "MainMenu"),
            Path.GetDirectoryName(PipelineScene.TemplateRefs[templates[0]]));

        var backup = Path.Join(directory, "Game.json.tmp");
        // SafeSave is expected to leave the written text at the given path.
        Pipeline.SafeSave(backup, p => File.WriteAllText(p, "saved"), false);
        Assert.Equal("saved", File.ReadAllText(backup));
    }

    [Fact]
    public void ContentLoadsOnceTransformedWithItsPath()
    {
        var path = WriteFile("Button.json", """{"Attributes":{"Text":"Play"}}""");

        var template = Pipeline.Load<GameObjectTemplate>(path);

        Assert.IsType<TransformedTemplate>(template);
        Assert.Equal("Play", template.Attributes["Text"]);
        // A second load of the same path must return the very same instance, not a newly read one.
        Assert.Same(template, Pipeline.Load<GameObjectTemplate>(path));
        Assert.Equal(path, Pipeline.PathOf(template));
        // PathOf is expected to handle loaded content and plain IResource values alike, the latter
        // through their Path.
        Assert.Equal("sound.ogg", Pipeline.PathOf(new Resource("sound.ogg")));
    }

    [Fact]
    public void InvalidContentThrows()
    {
        var path = WriteFile("Broken.json", "{\"Attributes\":");

        // Read puts the file path into the message, which is what this checks.
        Assert.Contains(path, Assert.Throws<ContentException>(() => Pipeline.Load<GameObjectTemplate>(path)).Message);
    }

    [Fact]
    public void WrittenGameObjectUpdatesItsTemplateAndFile()
    {
        // Either of the menu's two templates serves, since the test only needs one loaded from a
        // file.
        var template = (GameObjectTemplate) SaveAndLoadGame().Scenes.Single(s => s.Name == "Main Menu").Templates[0];
        var gameObject = new GameObject(template, new Attributes { ["Text"] = "Exit" });

        // ResolveAll waits for the queued tasks, so the write has finished before the asserts;
        // this relies on WriteAsync submitting to TaskManager.
        Pipeline.WriteAsync(gameObject);
        TaskManager.ResolveAll();

        // Update hands the template the game object's dictionary itself, so the two are the same
        // instance.
        Assert.Same(gameObject.Attributes, template.Attributes);
        // Rereads the template's own source file to confirm the write went there.
        var written = JsonPipeline.Read<GameObjectTemplate>(PipelineScene.TemplateRefs[template]);
        Assert.Equal("Exit", written.Attributes["Text"]);
    }

    [Fact]
    public void ValueWithNoWriterIsNotWritten()
    {
        var path = Path.Join(directory, "Value.txt");

        // A string has no registered writer; the call must throw and create no file.
        Assert.Throws<NullReferenceException>(() => Pipeline.Write(path, "value"));
        Assert.False(File.Exists(path));
    }

    private record Resource(string Path) : IResource;

    private class TransformedTemplate : GameObjectTemplate;

    private class TransformingHook : PipelineHook, ITypeTransformer<GameObjectTemplate, TransformedTemplate>
    {
        public override void OnInitialization(HookStep hookStep)
        {
            Pipeline.AddTypeTransformer(this);
        }

        public TransformedTemplate Transform(GameObjectTemplate value)
        {
            // The new template shares the loaded template's Attributes dictionary instead of
            // copying it.
            return new TransformedTemplate { Attributes = value.Attributes };
        }
    }
}
