using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers the build's scenes, loads scene 0 and runs seven simulated seconds, printing the log.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.Reset();
        SceneManager.AddScene("Splash", Scenes.Splash);
        SceneManager.AddScene("Menu", () => Scenes.Menu());
        Application.LoadLevel(0);
        Engine.Run(7);

        AudioSource music = GameObject.Find("S&M").transform.GetChild(0).GetComponent<AudioSource>();
        Debug.Log("Scene: " + Application.loadedLevelName + ", music playing: " + music.isPlaying + " (" + music.clip.name + ")");
    }
}
