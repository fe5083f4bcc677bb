// A stand-in for the Lycoris engine's extension methods.
namespace Lycoris.Util
{
    public static class DictionaryExtensions
    {
        public static TV GetOrAdd<TK, TV>(this Dictionary<TK, TV> dictionary, TK key, Func<TV> create) where TK : notnull
        {
            if (!dictionary.TryGetValue(key, out var value))
                dictionary[key] = value = create();
            return value;
        }
    }
}

namespace Lycoris.Core.Exception
{
    public static class NullExtensions
    {
        public static T ThrowIfNull<T>(this T? value)
        {
            return value ?? throw new NullReferenceException();
        }
    }
}
