// Stand-in for Plugin.Maui.Audio (sound playback). The stand-in speaker reads the sound and plays nothing.
namespace Plugin.Maui.Audio;

public class AudioManager
{
    public static AudioManager Current { get; } = new();

    public AudioPlayer CreatePlayer(Stream audioStream)
    {
        audioStream.CopyTo(Stream.Null);
        return new AudioPlayer();
    }
}

public class AudioPlayer
{
    // No speaker here: nothing is played.
    public void Play()
    {
    }
}
