/*
 * Object template that adds nothing to the inherited attributes.
 */
namespace Lycoris.Pipeline.Template;

public class GameObjectTemplate : CreatorTemplate
{
}
