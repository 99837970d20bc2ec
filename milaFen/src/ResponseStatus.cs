/*
 * Outcome of a server answer; SrvRequest treats anything but Success as a failure.
 */
namespace milaFen
{
    public enum ResponseStatus
    {
        Success,
        Negative,
        Error
    }
}
