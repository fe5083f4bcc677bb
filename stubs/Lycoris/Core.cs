// A stand-in for the Lycoris engine's scenes, game objects and resources.
using Lycoris.Core.Object;

namespace Lycoris.Core
{
    // Named values the engine gives an object
    public class Attributes : Dictionary<string, string>;

    public interface IResource
    {
        string Path { get; }
    }

    public class Scene(string name, IReadOnlyList<object> templates)
    {
        public string Name => name;
        public IReadOnlyList<object> Templates => templates;
        protected List<GameObject> GameObjectsInternal { get; } = new();
    }
}

namespace Lycoris.Core.Object
{
    public class GameObject(object template, Attributes attributes)
    {
        public object Template => template;
        public Attributes Attributes => attributes;
    }
}
