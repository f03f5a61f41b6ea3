/*
 * Runs the game's start on the simulated engine and checks the splash timing, the menu's settings
 * toggles and panels, scene opening, and the persistent music and sound objects. StartGame
 * registers four scene builders, counts Customize loads, keeps the object the latest Menu build
 * returns in soundAndMusic, then loads scene index 0. OpenMenu runs 5.6 s so the splash has handed
 * over to the menu. The assembly attribute turns off xUnit's parallel test runs, since tests in
 * every class share the static Engine, PlayerPrefs and scene state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Splash, menu, music and sounds, through the start's scenes.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Overwritten on each Menu build, so after a second Menu load it holds that load's copy.
    /// </summary>
    GameObject soundAndMusic;
    /// <summary>
    /// Counts Customize builds, so the double-tap check can prove a single load.
    /// </summary>
    int customizeLoads;

    void StartGame()
    {
        Engine.Reset();
        SceneManager.AddScene("Splash", Scenes.Splash);
        SceneManager.AddScene("Menu", () => { soundAndMusic = Scenes.Menu(); });
        SceneManager.AddScene("LevelPage", () => { });
        SceneManager.AddScene("Customize", () => { customizeLoads++; });
        // Index 0 is Splash, the first scene registered, as the splash test's first assertion
        // confirms.
        Application.LoadLevel(0);
        Engine.Step();
    }

    MenuController OpenMenu()
    {
        StartGame();
        Engine.Run(5.6f);
        return GameObject.Find("Main Camera").GetComponent<MenuController>();
    }

    /// <summary>
    /// Visibility here is the Image's enabled flag, not the object's active state.
    /// </summary>
    static bool Shown(GameObject go) { return go.GetComponent<Image>().enabled; }

    [Fact]
    public void SplashLoadsTheMenuAfterFiveAndAHalfSeconds()
    {
        StartGame();
        // At 5.4 s the splash is still loaded; at 5.6 s the menu is.
        Engine.Run(5.4f);
        Assert.Equal("Splash", Application.loadedLevelName);
        Engine.Run(0.2f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void MenuSwitchesSettingsPanelBackAndScenes()
    {
        MenuController menu = OpenMenu();
        // After the menu starts, Music and Sound are both 1, with the toggle images shown and
        // their passive images hidden.
        Engine.Run(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(Shown(menu.musicPassiveObject.transform.parent.gameObject));
        Assert.False(Shown(menu.musicPassiveObject));
        Assert.False(Shown(menu.restoreButton));

        // Each toggle flips its key between 1 and 0 and swaps which of the toggle image and its
        // passive child shows.
        menu.ChangeMusicSetting();
        menu.ChangeSoundSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(Shown(menu.musicPassiveObject) && Shown(menu.soundPassiveObject));
        Assert.False(Shown(menu.soundPassiveObject.transform.parent.gameObject));
        menu.ChangeMusicSetting();
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.False(Shown(menu.musicPassiveObject));

        // Opening the panel takes the play button to scale 0 and the panel to 0.2 within 0.6 s and
        // hides the logo; closing reverses all three.
        menu.ActivateSettingsPanel(true);
        Engine.Run(0.6f);
        Assert.Equal(Vector3.zero, menu.playButton.transform.localScale);
        Assert.Equal(Vector3.one * 0.2f, menu.settingsPanel.transform.localScale);
        Assert.False(menu.logo.activeSelf);
        menu.ActivateSettingsPanel(false);
        Engine.Run(0.6f);
        Assert.Equal(Vector3.one, menu.playButton.transform.localScale);
        Assert.Equal(Vector3.zero, menu.settingsPanel.transform.localScale);
        Assert.True(menu.logo.activeSelf);

        // Back brings the logo back even after it was hidden by hand, and deactivates the settings
        // panel.
        menu.logo.SetActive(false);
        menu.Back();
        Assert.True(menu.logo.activeSelf);
        Assert.False(menu.settingsPanel.activeSelf);

        // A double tap loads the scene once, after 0.1 s.
        menu.OpenScene("Customize");
        menu.OpenScene("Customize");
        Engine.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
        Engine.Run(0.2f);
        Assert.Equal("Customize", Application.loadedLevelName);
        Assert.Equal(1, customizeLoads);
    }

    [Fact]
    public void GameplayOpensTheLevelPageAtOnce()
    {
        MenuController menu = OpenMenu();
        // Gameplay loads LevelPage on the very next step, without the 0.1 s wait Customize has.
        menu.OpenScene("Gameplay");
        Engine.Step();
        Assert.Equal("LevelPage", Application.loadedLevelName);
    }

    [Fact]
    public void MusicLoopsDucksAndStopsWhileSoundsFollowTheSetting()
    {
        OpenMenu();
        GameObject first = soundAndMusic;
        MusicManager music = first.transform.GetChild(0).GetComponent<MusicManager>();
        AudioSource musicSource = music.GetComponent<AudioSource>();
        // 31 s in, the music is still playing with musics[0] as its clip.
        Engine.Run(31);
        Assert.True(musicSource.isPlaying);
        Assert.Same(music.musics[0], musicSource.clip);

        // talkFlag brings the volume below 0.1 within 3 s; clearing it raises it above 0.6 again.
        music.talkFlag = true;
        Engine.Run(3);
        Assert.True(musicSource.volume < 0.1f);
        music.talkFlag = false;
        Engine.Run(3);
        Assert.True(musicSource.volume > 0.6f);

        SoundManager sound = first.transform.GetChild(1).GetComponent<SoundManager>();
        OtherSounds other = first.transform.GetChild(2).GetComponent<OtherSounds>();
        // For two calls in one frame, SoundManager ends on the later clip at volume 0.3, while
        // OtherSounds keeps the first.
        sound.PlaySound(2);
        sound.PlaySound(1);
        Assert.Same(sound.sounds[1], sound.GetComponent<AudioSource>().clip);
        Assert.Equal(0.3f, sound.GetComponent<AudioSource>().volume);
        other.sounds = new[] { Scenes.Clip("A", 1), Scenes.Clip("B", 1) };
        other.PlaySound(0);
        other.PlaySound(1);
        Assert.Same(other.sounds[0], other.GetComponent<AudioSource>().clip);

        // The persistent object survives the next load, and the menu's own copy destroys itself.
        Application.LoadLevel("Menu");
        Engine.Run(0.1f);
        Assert.True(first);
        Assert.False(soundAndMusic);
        Assert.Same(first.GetComponent<SoundAndMusic>(), SoundAndMusic.instance);

        // Turning both settings to 0 stops the music within 2 s and keeps OtherSounds silent.
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.SetInt("Sound", 0);
        Engine.Run(2);
        Assert.False(musicSource.isPlaying);
        other.PlaySound(1);
        Assert.False(other.GetComponent<AudioSource>().isPlaying);
    }
}
