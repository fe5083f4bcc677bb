/*
 * A typed transformer implements the generic Transform; the untyped overload casts its argument to
 * T and forwards it. TR must derive from T so a result can stand in for its input.
 */
namespace Lycoris.Pipeline;

public interface ITypeTransformer
{
    object Transform(object value);
}

public interface ITypeTransformer<in T, out TR> : ITypeTransformer
    where TR : T
{
    TR Transform(T value);
    object ITypeTransformer.Transform(object value) => Transform((T) value);
}
