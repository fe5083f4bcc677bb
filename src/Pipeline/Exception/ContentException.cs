/*
 * Exception carrying only a message string, which it hands straight to the base exception.
 */
namespace Lycoris.Pipeline.Exception;

public class ContentException : System.Exception
{
    public ContentException(string message) : base(message)
    {
    }
}
