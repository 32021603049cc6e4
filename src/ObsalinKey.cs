/*
 * Severity of a log entry; AddLog prints its name before the text.
 */
namespace Obsalin
{
    public enum ObsalinKey
    {
        SUCCESS,
        ERROR,
        WARNING
    }
}
