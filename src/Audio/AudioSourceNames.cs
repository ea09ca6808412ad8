/*
 * Selects one of AudioManager's two sources: Music gives the music source and Effects gives the
 * effects source.
 */
namespace Torvotor.Audio
{
    public enum AudioSourceNames
    {
        Music,
        Effects
    }
}
