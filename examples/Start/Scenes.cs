/*
 * Builds the scenes' object trees in code, to be run as scene builders. Object makes a GameObject,
 * hangs it under a parent with its local values kept and adds the listed components in order. Clip
 * makes a mono 44100 Hz clip of the given length. Splash holds a single DummySplash object. Menu
 * wires the Canvas children into MenuController's fields and builds the S&M object with three
 * players, each an AudioSource beside its manager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects that the build's scenes hold, made in code as Unity would load them.
/// </summary>
public static class Scenes
{
    public static GameObject Object(string name, Transform parent = null, params System.Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (System.Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        // The sample count is seconds times the rate: 30 s gives 1,323,000 samples and 0.5 s gives
        // 22050. The (int) cast drops any fraction, and false asks for a clip that is not
        // streamed.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static void Splash()
    {
        Object("Splash", null, typeof(DummySplash));
    }

    /// <summary>
    /// The menu's Canvas (logo, buttons, settings panel, sound and music switches), the main camera with
    /// MenuController, and the persistent "S&amp;M" object with its three players, which it returns.
    /// </summary>
    public static GameObject Menu()
    {
        GameObject camera = Object("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        Transform canvas = Object("Canvas", null, typeof(Canvas)).transform;
        MenuController menu = camera.AddComponent<MenuController>();
        menu.logo = Object("Logo", canvas, typeof(Image));
        menu.playButton = Object("PlayButton", canvas, typeof(Image), typeof(Button));
        menu.customizeButton = Object("CustomizeButton", canvas, typeof(Image), typeof(Button));
        menu.settingsButton = Object("SettingsButton", canvas, typeof(Image), typeof(Button));
        menu.restoreButton = Object("RestoreButton", canvas, typeof(Image), typeof(Button));
        menu.settingsPanel = Object("SettingsPanel", canvas, typeof(Image));
        // A zero scale keeps the panel active but drawn at no size until something scales it up.
        menu.settingsPanel.transform.localScale = Vector3.zero;
        menu.soundPassiveObject = Object("SoundPassive", Object("Sound", menu.settingsPanel.transform, typeof(Image), typeof(Button)).transform, typeof(Image));
        menu.musicPassiveObject = Object("MusicPassive", Object("Music", menu.settingsPanel.transform, typeof(Image), typeof(Button)).transform, typeof(Image));

        GameObject soundAndMusic = Object("S&M", null, typeof(SoundAndMusic));
        soundAndMusic.GetComponent<SoundAndMusic>().isPersistant = true;
        // MusicManager is added as S&M's first child, so Program's GetChild(0) reads the music
        // player.
        MusicManager music = Object("MusicManager", soundAndMusic.transform, typeof(AudioSource), typeof(MusicManager)).GetComponent<MusicManager>();
        music.musics = new[] { Clip("Theme", 30) };
        SoundManager sound = Object("SoundManager", soundAndMusic.transform, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        sound.sounds = new[] { Clip("Bridge", 1), Clip("Fire", 1), Clip("Ice", 1), Clip("Bomb", 1), Clip("Soil", 1), Clip("Water", 1) };
        OtherSounds other = Object("OtherSounds", soundAndMusic.transform, typeof(AudioSource), typeof(OtherSounds)).GetComponent<OtherSounds>();
        other.sounds = new[] { Clip("Jump", 0.5f) };
        return soundAndMusic;
    }
}
