/*
 * A typed writer implements only the generic Write; the default members report typeof(T) as Type
 * and cast the untyped value to T before forwarding, so a value that is not a T throws.
 */
namespace Lycoris.Pipeline;

public interface IContentWriter
{
    Type Type { get; }
    void Write(string path, object value);
}

public interface IContentWriter<in T> : IContentWriter
{
    void Write(string path, T value);
    Type IContentWriter.Type => typeof(T);
    void IContentWriter.Write(string path, object value) => Write(path, (T) value);
}
