// Stand-in for the AudioCenter native Android sound plug-in: sounds get ids, no sound is made.
using System.Collections.Generic;

public static class AudioCenter
{
    private static readonly Dictionary<int, string> sounds = new Dictionary<int, string>();
    private static int lastId;

    // Loads the sound and gives it a new id.
    public static int loadSound(string soundName)
    {
        lastId++;
        sounds[lastId] = soundName;
        return lastId;
    }

    public static void unloadSound(int soundId)
    {
        sounds.Remove(soundId);
    }

    // Plays a loaded sound at the volume (silently here).
    public static void playSound(int soundId, float volume)
    {
    }
}
