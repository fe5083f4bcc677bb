// A stand-in for the Lycoris engine's reflection helpers.
using System.Reflection;

namespace Lycoris.Backend.Reflections;

public static class Classes
{
    public static IEnumerable<Type> FindAllInheriting<T>()
    {
        return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.FindAllInheriting<T>());
    }

    public static IEnumerable<Type> FindAllInheriting<T>(this Assembly assembly)
    {
        return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
    }
}

public static class Constructors
{
    public static object Construct(Type type)
    {
        return Activator.CreateInstance(type, true)!;
    }
}
