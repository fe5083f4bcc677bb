/*
 * A static facade that sends content loading and writing through type-keyed loaders, writers and
 * transformers, and hands scene loading, template updates and saving to one IPipeline backend.
 * OnInitialization must run first: it picks the backend and registers the loaders and writers it
 * finds in that backend's assembly, and calls that use them fail before then. Loaded assets are
 * cached by path. A reverse map from instance to path lets Write save a value back without being
 * given its path. Writes go to a .tmp file first, and a background task then copies that file over
 * the target.
 */
using Lycoris.Backend.Reflections;
using Lycoris.Core;
using Lycoris.Core.Async;
using Lycoris.Core.Engine;
using Lycoris.Core.Exception;
using Lycoris.Core.Hooks;
using Lycoris.Core.Object;
using Lycoris.Logging;
using Lycoris.Pipeline.Template;
using Lycoris.Util;
using GameObject = Lycoris.Core.Object.GameObject;

namespace Lycoris.Pipeline;

[HookRegistrar(int.MaxValue, nameof(RegisterHooks))]
public class Pipeline : IInitializationEngineHook
{
    private static readonly Logger Logger = LoggerFactory.GetLogger();
    /// <summary>
    /// Keyed by the exact static type T that Transform is called with; there is no base-type
    /// lookup, so a transformer for a base type is not applied to a derived type.
    /// </summary>
    private static readonly Dictionary<Type, ITypeTransformer> TypeTransformers = new();

    /// <summary>
    /// Holds one object per path, whatever type it was requested as.
    /// </summary>
    private static readonly Dictionary<string, object> ContentDictionary = new();

    // Value instance to content path
    private static readonly Dictionary<object, string> ContentPaths = new();

    /// <summary>
    /// Keyed by each writer's declared Type; Dictionary.Add throws if two writers declare the same
    /// type.
    /// </summary>
    private static readonly Dictionary<Type, IContentWriter> ContentWriters = new();
    /// <summary>
    /// Keyed by each loader's declared Type; Dictionary.Add throws if two loaders declare the same
    /// type.
    /// </summary>
    private static readonly Dictionary<Type, IContentLoader> ContentLoaders = new();

    private static IPipeline? pipeline;
    /// <summary>
    /// When false, SafeSave waits for its save task even if the caller asked for async.
    /// </summary>
    internal static bool AllowAsync = true;
    public static bool EmitExtras = true;

    private Pipeline()
    {
    }

    /// <summary>
    /// A later registration for the same T replaces the earlier one.
    /// </summary>
    public static void AddTypeTransformer<T, TR>(ITypeTransformer<T, TR> transformer) where TR : T
    {
        TypeTransformers[typeof(T)] = transformer;
    }

    internal static IPipelineResult Load(string gameDataPath)
    {
        // Before OnInitialization sets pipeline, this call throws NullReferenceException.
        return pipeline!.Load(gameDataPath);
    }

    public static T Load<T>(string path)
    {
        var t = typeof(T);

        Logger.Trace("Fetching Pipeline Asset \"{}\" as {}", path, t.Name);

        // The factory only runs when the path is not yet in the cache; otherwise the stored object
        // is cast to T.
        return (T) ContentDictionary.GetOrAdd(path, () =>
        {
            Logger.Debug("First time loading Pipeline Asset \"{}\"", path);
            // The loader is looked up by exact T, so a type with no registered loader throws
            // KeyNotFoundException.
            var o = (T) ContentLoaders[t].Load(path);
            ContentPaths[o] = path;
            // o is the cache reference while result is what is actually returned
            var result = Transform(o);
            // The raw and the transformed instance both map back to path, so PathOf works on
            // either one.
            ContentPaths[result] = path;
            return result!;
        });
    }


    /// <summary>
    /// saveFunc writes to path + ".tmp" on a background task, and that file is then copied over
    /// path and deleted, so path is only replaced after saveFunc returns.
    /// </summary>
    public static void SafeSave(string path, Action<string> saveFunc, bool async = true)
    {
        var tempPath = path + ".tmp";

        // We have to execute the save, then move the file after the save action is complete
        // This allows us to perform I/O bound operations concurrently
        var task = TaskManager.Submit(AsyncResultResolver.BeforeAny, () =>
        {
            // If saveFunc throws, the copy and delete never run and path keeps its old contents.
            saveFunc.Invoke(tempPath);

            File.Copy(tempPath, path, true);
            File.Delete(tempPath);
        });

        // We don't mind if we have to wait a little bit till the task is done
        if (!async || !AllowAsync)
            task.Resolve();
    }

    public static string Save(GameSaveOptions gameSaveOptions)
    {
        return pipeline!.Save(gameSaveOptions);
    }

    public static string? PathOf(object value)
    {
        // A resource reports its own path; any other value falls back to the path recorded by Load
        // or Write, or null if there is none.
        if (value is IResource resource)
            return resource.Path;

        return ContentPaths.GetValueOrDefault(value);
    }

    public static T Transform<T>(T value)
    {
        // Uses the compile-time T, so a value passed as object is only transformed by a
        // transformer registered for object.
        return TypeTransformers.TryGetValue(typeof(T), out var transformer)
            ? (T) transformer.Transform(value!)
            : value;
    }

    public static void Write(GameObject gameObject)
    {
        // The cast throws if Template is not a GameObjectTemplate, and the TemplateRefs indexer
        // throws if the template has no recorded path.
        var template = (GameObjectTemplate) gameObject.Template;
        Write(PipelineScene.TemplateRefs[template], gameObject);
    }

    public static void Write(object value)
    {
        // Needs a path from PathOf, meaning a resource or a value that Load or Write has seen.
        Write(PathOf(value).ThrowIfNull(), value);
    }

    public static void Write(string path, object value)
    {
        var type = value.GetType();
        Logger.Log(LogLevel.All, "Writing Pipeline Asset {} to \"{}\"", type.Name, path);
        // Tries the exact runtime type first, then the first registered writer whose Type is a
        // base class or interface of it, in dictionary enumeration order.
        if (!ContentWriters.TryGetValue(type, out var writer))
            writer = ContentWriters.Values.FirstOrDefault(v => v.Type.IsAssignableFrom(type));

        var tmpFile = path + ".tmp";
        // The writer runs synchronously on the caller; only the copy over path is deferred.
        writer.ThrowIfNull().Write(tmpFile, value);

        // We have to execute the save, then move the file after the save action is complete
        // This allows us to perform I/O bound operations concurrently
        TaskManager.Submit(AsyncResultResolver.BeforeAny, () =>
        {
            File.Copy(tmpFile, path, true);
            File.Delete(tmpFile);
        });

        // Recorded right away, before the background copy has replaced path.
        ContentPaths[value] = path;
    }

    public static void WriteAsync(string path, object value)
    {
        // Runs the whole Write, writer included, as a task that nothing here waits for.
        TaskManager.Submit(() => { Write(path, value); });
    }

    public static void WriteAsync(GameObject gameObject)
    {
        TaskManager.Submit(() => { Write(gameObject); });
    }

    internal static T Update<T>(object value, T template) where T : CreatorTemplate
    {
        return pipeline!.Update(value, template);
    }

    public void OnInitialization(HookStep hookStep)
    {
        // Initialize it here so that the hooks don't have to
        // Notably the GameObjectTemplate which requires a HookStep
        Logger.Debug("Initializing Lycoris Pipeline");

        // Every IPipeline implementation found is constructed; finding zero or several stops
        // initialization.
        var candidatePipelines = Classes.FindAllInheriting<IPipeline>()
            .Select(Constructors.Construct)
            .Cast<IPipeline>()
            .ToList();

        if (candidatePipelines.Count != 1)
            throw new System.Exception("Need exactly one pipeline candidate");

        pipeline = candidatePipelines[0];

        Logger.Debug("Using pipeline \"{}\"", pipeline.GetType());

        // Loaders and writers are only searched for in the backend's own assembly.
        foreach (var c in pipeline.GetType().Assembly.FindAllInheriting<IContentLoader>())
        {
            var loader = (IContentLoader) Constructors.Construct(c);
            Logger.Trace("Registering pipeline content loader {} : {}", loader.Type, c);
            ContentLoaders.Add(loader.Type, loader);
        }

        foreach (var c in pipeline.GetType().Assembly.FindAllInheriting<IContentWriter>())
        {
            var writer = (IContentWriter) Constructors.Construct(c);
            Logger.Trace("Registering pipeline content writer {} : {}", writer.Type, c);
            ContentWriters.Add(writer.Type, writer);
        }
    }

    /// <summary>
    /// Registers a new instance for the Initialization step.
    /// </summary>
    private static void RegisterHooks(IEngineHooks hooks)
    {
        hooks.AddHook(
            new Pipeline(),
            HookStep.Initialization
        );
    }
}
