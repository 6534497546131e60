// Stand-in for the audio toolkit's AudioController (not available here): it plays nothing; it
// keeps the category volumes, the music playing and the sounds started and not stopped.
using System.Collections.Generic;

public static class AudioController
{
    private const string Playlist = "playlist";

    private static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
    private static readonly HashSet<string> _sounds = new HashSet<string>();
    private static string _music;

    /// <summary>
    /// 1 (full) until set.
    /// </summary>
    public static float GetCategoryVolume(string name)
    {
        float volume;
        return _categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        _categoryVolumes[name] = volume;
    }

    public static void Play(string audioID)
    {
        _sounds.Add(audioID);
    }

    public static bool Stop(string audioID)
    {
        return _sounds.Remove(audioID);
    }

    /// <summary>
    /// The music in place of what was playing.
    /// </summary>
    public static void PlayMusic(string audioID)
    {
        _music = audioID;
    }

    public static void PlayMusicPlaylist()
    {
        _music = Playlist;
    }

    public static bool StopMusic()
    {
        var wasPlaying = _music != null;
        _music = null;
        return wasPlaying;
    }

    public static bool IsPlaying(string audioID)
    {
        return _music == audioID || _sounds.Contains(audioID);
    }
}
