/*
 * Saves a game object as its template's JSON, after copying the object's current attributes onto
 * that template.
 */
using System.Text.Json;
using Lycoris.Core.Object;
using Lycoris.Pipeline.Template;

namespace Lycoris.Pipeline;

internal class GameObjectWriter : IContentWriter<GameObject>
{
    public void Write(string path, GameObject value)
    {
        var template = Pipeline.Update(value, (GameObjectTemplate) value.Template);
        File.WriteAllText(path, JsonSerializer.Serialize(template));
    }
}
