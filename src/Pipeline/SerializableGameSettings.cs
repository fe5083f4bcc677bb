/*
 * Plain game settings with defaults; the virtual properties can be overridden by subclasses.
 */
namespace Lycoris.Pipeline;

public class SerializableGameSettings
{
    public virtual float Gravity { get; set; } = -9.81f;
    public virtual float TextureScaling { get; set; } = 1f;
}
