/*
 * Names the two request methods, Get and Post, as enum values.
 */
namespace ElnoLia.TwilioServer
{
    public enum HttpMethod
    {
        Get,
        Post
    }
}
