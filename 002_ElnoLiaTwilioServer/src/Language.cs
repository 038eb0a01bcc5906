/*
 * Lists the four languages that SayLanguage maps to attribute codes.
 */
namespace ElnoLia.TwilioServer
{
    public enum Language
    {
        English,
        Spanish,
        French,
        German
    }
}
