/*
 * The two voice choices SayVoice converts to attribute text.
 */
namespace ElnoLia.TwilioServer
{
    public enum Voice
    {
        Man,
        Woman
    }
}
