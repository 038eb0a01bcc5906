/*
 * Base type for Say attributes; Say's attribute setter keeps only SayAttribute arrays.
 */
namespace ElnoLia.TwilioServer
{
    public abstract class SayAttribute : VerbAttribute
    {
        protected SayAttribute()
        {
        }
    }
}
