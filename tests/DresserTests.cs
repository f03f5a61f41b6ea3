/*
 * Builds a dresser scene object by object, loads it through SceneManager and drives
 * CustomizeSceneController by switching tabs and invoking button clicks. It then checks each
 * outfit in three places at once: the PlayerProperties held by BodyParts, which buttons are
 * marked, and the sprites, meshes and colours on the character. Each OpenDresser call resets the
 * engine and points persistentDataPath at a new numbered folder, optionally writing a save there
 * first, so one test can open the dresser several times with different save files. The key test
 * presses W, E, R and T and checks that the meshes they pick come from Resources.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Anima2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Dresser and dresser keys, in a dresser scene built as the scripts expect.
/// </summary>
public class DresserTests : IDisposable
{
    // Buttons per panel: heads, hairs 0-6 and hats 7-8, eyes with mouths, shoes, bodies, skin colours.
    static readonly int[] buttonCounts = { 3, 9, 3, 3, 3, 3 };
    BodyParts parts;
    CustomizeSceneController dresser;
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own temporary folder, which
    /// Dispose deletes recursively together with every save in it.
    /// </summary>
    string saveFolders = Directory.CreateTempSubdirectory("dresser").FullName;
    /// <summary>
    /// Counts OpenDresser calls so each visit gets a fresh numbered subfolder (the first is 0, the
    /// second 1), and a save from an earlier visit is never seen by a later one.
    /// </summary>
    int visits;

    public void Dispose()
    {
        Directory.Delete(saveFolders, true);
    }

    [Serializable]
    class Intruder
    {
        /// <summary>
        /// Set only by the OnDeserialized callback, so it stays false unless a BinaryFormatter
        /// actually rebuilt an Intruder.
        /// </summary>
        public static bool made;

        [OnDeserialized]
        void Made(StreamingContext context) { made = true; }
    }

    // Writes PlayerProperties under another assembly's name, as the game's Unity build saved it.
    class UnityAssemblyBinder : SerializationBinder
    {
        public override void BindToName(Type type, out string assemblyName, out string typeName)
        {
            // The type keeps its full name and only the assembly recorded in the stream changes;
            // the test expects the dresser to load such a save anyway.
            assemblyName = "Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
            typeName = type.FullName;
        }

        public override Type BindToType(string assemblyName, string typeName) { return null; }
    }

    void Dresser()
    {
        // Lays out the hierarchy the scripts navigate by child index: Tabs holds one button per
        // panel, and each Panel i has a single Content child whose children are its buttons, the
        // path Click and AssertOutfit follow.
        GameObject camera = Scenes.Object("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        dresser = camera.AddComponent<CustomizeSceneController>();
        dresser.tabs = Scenes.Object("Tabs").transform;
        dresser.panels = Scenes.Object("Panels").transform;
        for (int i = 0; i < buttonCounts.Length; i++)
        {
            Scenes.Object("Tab" + i, dresser.tabs, typeof(Button));
            Transform content = Scenes.Object("Content", Scenes.Object("Panel" + i, dresser.panels).transform).transform;
            for (int j = 0; j < buttonCounts[i]; j++)
            {
                Scenes.Object("Button" + j, content, typeof(Button));
            }
        }

        // Each part slot gets an object with a SpriteMeshInstance for mesh parts or a
        // SpriteRenderer for sprite parts, which is what Mesh and Shown read later.
        Transform character = Scenes.Object("Character").transform;
        parts = character.gameObject.AddComponent<BodyParts>();
        character.gameObject.AddComponent<BodyPartController>();
        dresser.bodyParts = parts;
        Func<string, GameObject> mesh = name => Scenes.Object(name, character, typeof(SpriteMeshInstance));
        Func<string, GameObject> sprite = name => Scenes.Object(name, character, typeof(SpriteRenderer));
        parts.bodyMesh = mesh("Body");
        parts.rootMesh = mesh("Root");
        parts.armLeft = mesh("ArmLeft");
        parts.armRight = mesh("ArmRight");
        parts.legLeft = mesh("LegLeft");
        parts.legRight = mesh("LegRight");
        parts.footLeft = sprite("FootLeft");
        parts.footRight = sprite("FootRight");
        parts.hats = Scenes.Object("Hats", character);
        // Hat0 and Hat1 are children 0 and 1 of Hats, matching hair choices 7 and 8 in
        // AssertOutfit.
        Scenes.Object("Hat0", parts.hats.transform, typeof(SpriteRenderer));
        Scenes.Object("Hat1", parts.hats.transform, typeof(SpriteRenderer));
        parts.headMesh = sprite("Head");
        parts.hairMesh = sprite("Hair");
        // Braid is child 0 of the hair object, expected to show only with hair 6.
        Scenes.Object("Braid", parts.hairMesh.transform, typeof(SpriteRenderer));
        parts.eyebrowMesh = sprite("Eyebrow");
        parts.eyeMesh = sprite("Eye");
        parts.mouthMesh = sprite("Mouth");
        parts.staticArmLeft = mesh("StaticArmLeft");
        parts.staticArmRight = mesh("StaticArmRight");
        parts.staticlegLeft = mesh("StaticLegLeft");
        parts.staticlegRight = mesh("StaticLegRight");
        parts.staticNeck = mesh("Neck");
        // Three colours for the three skin buttons; AssertOutfit compares the head and static
        // right leg colours against the chosen entry.
        parts.skinColors = new[] { Color.white, new Color(1, 0.8f, 0.6f), new Color(0.5f, 0.3f, 0.2f) };
    }

    void OpenDresser(Action<string> saveFile = null)
    {
        // Reset comes first so each visit starts from an empty engine, and the save, if any, is
        // written before the scene loads so the dresser finds it when it starts.
        Engine.Reset();
        // visits++ names the folder, so the second call in one test uses subfolder 1.
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(saveFolders, visits++.ToString())).FullName;
        if (saveFile != null)
        {
            saveFile(Application.persistentDataPath + "/PlayerProperties.dat");
        }
        // Menu is an empty scene, used only as somewhere to leave the dresser to.
        SceneManager.AddScene("Customize", Dresser);
        SceneManager.AddScene("Menu", () => { });
        Visit();
    }

    void Visit()
    {
        // Loads Customize and steps twice before returning; the first test also calls this alone
        // to come back from Menu into the same save folder, since it does not reset the engine.
        Application.LoadLevel("Customize");
        Engine.Step();
        Engine.Step();
    }

    static void Write(string file, object graph, SerializationBinder binder = null)
    {
        using (Stream stream = File.Create(file))
        {
#pragma warning disable SYSLIB0011 // BodyParts reads its save with BinaryFormatter, so the tests write one the same way.
            // A null binder leaves default type binding; the binder only changes the names
            // written.
            new BinaryFormatter { Binder = binder }.Serialize(stream, graph);
#pragma warning restore SYSLIB0011
        }
    }

    static string Shown(GameObject go) { return go.GetComponent<SpriteRenderer>().sprite.name; }
    static string Mesh(GameObject go) { return go.GetComponent<SpriteMeshInstance>().spriteMesh.name; }

    void Click(int panel, int index)
    {
        // Before clicking it checks the tab switch: for panel 2, Panel2 is the only active panel
        // and Tab2 the only non-interactable tab.
        dresser.ChangeTab(panel);
        for (int i = 0; i < buttonCounts.Length; i++)
        {
            Assert.Equal(i == panel, dresser.panels.GetChild(i).gameObject.activeSelf);
            Assert.Equal(i != panel, dresser.tabs.GetChild(i).GetComponent<Button>().interactable);
        }
        // The button is reached as Panel, then Content, then button index, and clicked through its
        // onClick event.
        dresser.panels.GetChild(panel).GetChild(0).GetChild(index).GetComponent<Button>().onClick.Invoke();
    }

    // The character wears the outfit, PlayerProperties holds it and its buttons alone are marked.
    void AssertOutfit(int head, int hair, int eye, int foot, int body, int skin)
    {
        PlayerProperties p = parts.playerProperties;
        int[] chosen = { head, hair, eye, foot, body, skin };
        Assert.Equal(chosen, new[] { p.HeadType, p.HairType, p.EyeType, p.FootType, p.BodyType, p.SkinColorIndex });
        for (int i = 0; i < buttonCounts.Length; i++)
        {
            Transform content = dresser.panels.GetChild(i).GetChild(0);
            for (int j = 0; j < buttonCounts[i]; j++)
            {
                // Only the chosen button of each panel is non-interactable.
                Assert.Equal(j != chosen[i], content.GetChild(j).GetComponent<Button>().interactable);
            }
        }
        Assert.Equal("Head" + head, Shown(parts.headMesh));
        // Hair 7 and 8 hide the hair sprite, and the braid shows only for hair 6.
        Assert.Equal(hair < 7, parts.hairMesh.activeSelf);
        if (hair < 7)
        {
            Assert.Equal("Hair" + hair, Shown(parts.hairMesh));
            Assert.Equal(hair == 6, parts.hairMesh.transform.GetChild(0).gameObject.activeSelf);
        }
        // For hair 8, hair - 7 is 1, so only Hat1 is active; for any hair below 7 both hats are
        // off.
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(hair - 7 == i, parts.hats.transform.GetChild(i).gameObject.activeSelf);
        }
        // The eyebrow follows the hair index even for hats (Eyebrow8 for hair 8), and the eye
        // choice also picks the mouth.
        Assert.Equal("Eyebrow" + hair, Shown(parts.eyebrowMesh));
        Assert.Equal("Eye" + eye, Shown(parts.eyeMesh));
        Assert.Equal("Mouth" + eye, Shown(parts.mouthMesh));
        Assert.Equal("Shoe" + foot, Shown(parts.footLeft));
        Assert.Equal("Shoe" + foot, Shown(parts.footRight));
        Assert.Equal("Body" + body + " Arm", Mesh(parts.armRight));
        Assert.Equal("Body" + body + " Leg", Mesh(parts.legLeft));
        Assert.Equal("Body" + body + " Body", Mesh(parts.bodyMesh));
        Assert.Equal("Body" + body + " Root", Mesh(parts.rootMesh));
        Assert.Equal(parts.skinColors[skin], parts.headMesh.GetComponent<SpriteRenderer>().color);
        Assert.Equal(parts.skinColors[skin], parts.staticlegRight.GetComponent<SpriteMeshInstance>().color);
    }

    [Fact]
    public void EachPanelDressesTheCharacterAndTheNextVisitWearsTheSavedOutfit()
    {
        OpenDresser();
        // With no save the dresser opens on tab 0 with the all-zero outfit.
        Assert.Equal(0, dresser.activeTabIndex);
        AssertOutfit(0, 0, 0, 0, 0, 0);

        Click(0, 2);
        // Hair 6 is the one style that shows the braid.
        Click(1, 6);
        AssertOutfit(2, 6, 0, 0, 0, 0);
        // Hair 8 swaps hair for hat 1, and hair 3 after it hides both hats again.
        Click(1, 8);
        Click(2, 1);
        Click(3, 2);
        Click(4, 1);
        Click(5, 2);
        AssertOutfit(2, 8, 1, 2, 1, 2);
        Click(1, 3);
        AssertOutfit(2, 3, 1, 2, 1, 2);
        // Hair 7, the other hat, is the last choice before leaving, so the saved outfit differs
        // from everything asserted so far.
        Click(1, 7);

        // Leaving for Menu writes the save; Visit then reloads Customize in the same folder and
        // the outfit must come back from the file.
        Application.LoadLevel("Menu");
        Engine.Step();
        Assert.True(File.Exists(Application.persistentDataPath + "/PlayerProperties.dat"));
        Visit();
        AssertOutfit(2, 7, 1, 2, 1, 2);
    }

    [Fact]
    public void ASaveFromTheUnityBuildLoadsButADamagedOrForeignFileGivesTheDefaultOutfit()
    {
        // A PlayerProperties saved under the Unity assembly name loads into the dresser unchanged.
        PlayerProperties saved = new PlayerProperties { HeadType = 1, HairType = 5, EyeType = 2, FootType = 1, BodyType = 2, SkinColorIndex = 1 };
        OpenDresser(file => Write(file, saved, new UnityAssemblyBinder()));
        AssertOutfit(1, 5, 2, 1, 2, 1);

        // Text that is not a BinaryFormatter stream gives the all-zero outfit.
        OpenDresser(file => File.WriteAllText(file, "not a save"));
        AssertOutfit(0, 0, 0, 0, 0, 0);

        // Intruder.made is static, so it is cleared before the foreign save; staying false shows
        // the Intruder graph was never deserialized, and the outfit falls back to default.
        Intruder.made = false;
        OpenDresser(file => Write(file, new Intruder()));
        Assert.False(Intruder.made);
        AssertOutfit(0, 0, 0, 0, 0, 0);
    }

    [Fact]
    public void KeysPutRandomMeshesFromResourcesOnTheCharacter()
    {
        OpenDresser();
        // Each key is held for exactly one step and released for one more before its part is read;
        // W, E, R and T are read as arm, leg, foot and body, and the foot is the sprite part,
        // hence Shown for k == 2.
        KeyCode[] keys = { KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T };
        string[][] seen = keys.Select(k => new string[4]).ToArray();
        for (int round = 0; round < 4; round++)
        {
            for (int k = 0; k < keys.Length; k++)
            {
                Input.keysHeld.Add(keys[k]);
                Engine.Step();
                Input.keysHeld.Clear();
                Engine.Step();
                GameObject[] pair = { parts.armLeft, parts.legLeft, parts.footLeft, parts.bodyMesh };
                seen[k][round] = k == 2 ? Shown(pair[k]) : Mesh(pair[k]);
            }
            SpriteMesh arm = parts.armLeft.GetComponent<SpriteMeshInstance>().spriteMesh;
            // The arm mesh must be the very object Resources.Load returns for the path built from
            // its name minus the first three characters, and left and right parts must match.
            Assert.Same(arm, Resources.Load<SpriteMesh>("SpriteMeshes/Arms/" + arm.name.Substring(3)));
            Assert.Same(arm, parts.armRight.GetComponent<SpriteMeshInstance>().spriteMesh);
            Assert.Same(parts.legLeft.GetComponent<SpriteMeshInstance>().spriteMesh, parts.legRight.GetComponent<SpriteMeshInstance>().spriteMesh);
            Assert.Equal(Shown(parts.footLeft), Shown(parts.footRight));
        }
        string[] prefixes = { "Arm", "Leg", "Foot", "Body" };
        for (int k = 0; k < keys.Length; k++)
        {
            // Every name read for a key matches its prefix and one digit, and across four rounds
            // at least two differ, so a key that always picked the same mesh would fail.
            Assert.All(seen[k], name => Assert.Matches("^" + prefixes[k] + "[0-9]$", name));
            Assert.True(seen[k].Distinct().Count() > 1);
        }
        // The body key changes the body mesh only, not the root.
        Assert.Equal("Body0 Root", Mesh(parts.rootMesh));
    }
}
