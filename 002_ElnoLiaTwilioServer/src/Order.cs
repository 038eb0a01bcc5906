using System.Linq;

namespace ElnoLia.TwilioServer
{
    public enum Order
    {
        Oldest, // select all these calls in order from oldest to newest calls
        Newest  // differs from above by ordering in Newest first order
    }
}
