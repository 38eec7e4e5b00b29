/// <summary>
/// Holds one global audio setting, Default until something assigns it.
/// </summary>
public static class SettingManager
{
    public enum AudioSetting
    {
        Default,
        InAppMusicOff
    }

    public static AudioSetting audioSetting = AudioSetting.Default;
}
