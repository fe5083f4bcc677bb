/*
 * Settable values passed to Pipeline.Save; GameSettings starts as a new default instance, while
 * the string properties start as null.
 */
namespace Lycoris.Pipeline;

public class GameSaveOptions
{
    public string FileDirectory { get; set; }
    public SerializableGameSettings GameSettings { get; set; } = new();
    public string ProjectName { get; set; }

    public string ScenesDirectory { get; set; }
}
