using Lycoris.Core;

namespace Lycoris.Pipeline.Template;

/// <summary>
/// Attributes starts empty, so a file without that key loads with none.
/// </summary>
public abstract class CreatorTemplate
{
    // The values the engine gives each object it creates from the template
    public Attributes Attributes { get; set; } = new();
}
