/*
 * A typed loader implements only the generic Load; the default members report typeof(T) as Type
 * and forward the untyped Load to it.
 */
namespace Lycoris.Pipeline;

public interface IContentLoader
{
    Type Type { get; }
    object Load(string path);
}

public interface IContentLoader<out T> : IContentLoader
{
    new T Load(string path);
    Type IContentLoader.Type => typeof(T);
    object IContentLoader.Load(string path) => Load(path);
}
