/*
 * Drives LevelSceneController on a page built in code: three packs of four level buttons, titles,
 * fading backgrounds and a parent gate carrying StoreEvents. OpenPage resets the engine, clears
 * the store's static state and sets LastSubmittedSet and LastSubmittedPart before loading, and
 * those decide the centred pack and the highlighted level. Input helpers drag with the mouse,
 * press keys and swipe with several fingers, and SwipeAsked reads the gate's prompt to swipe the
 * asked or a wrong way. Log captures Console output so purchase outcomes can be checked by their
 * messages.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level page, parent gate, unlock purchase, on a level page of three packs of four levels.
/// </summary>
public class LevelPageTests
{
    /// <summary>
    /// A pack before the centred one sits at Top, the centred one at Middle, later ones at Down; a
    /// title is at TitleDown when its pack is centred and at TitleTop otherwise.
    /// </summary>
    static readonly Vector3 Top = new Vector3(0, 10, 0), Middle = Vector3.zero, Down = new Vector3(0, -10, 0);
    static readonly Vector3 TitleTop = new Vector3(0, 20, 0), TitleDown = new Vector3(0, 5, 0);

    LevelSceneController page;
    GameObject dark;
    parentConfirmation gate;

    void OpenPage(int set, int part)
    {
        Engine.Reset();
        // The store fields are static and would carry over between tests in the same process, so
        // they are nulled before each load.
        ClearStore();
        PlayerPrefs.SetInt("LastSubmittedSet", set);
        PlayerPrefs.SetInt("LastSubmittedPart", part);
        SceneManager.AddScene("Menu", () => { });
        // Menu, Level1 and Level2 are empty scenes that only show where the page navigated to.
        SceneManager.AddScene("LevelPage", BuildPage);
        SceneManager.AddScene("Level1", () => { });
        SceneManager.AddScene("Level2", () => { });
        Application.LoadLevel("LevelPage");
        Engine.Step();
        Engine.Step();
    }

    void BuildPage()
    {
        page = Scenes.Object("Main Camera", null, typeof(LevelSceneController)).GetComponent<LevelSceneController>();
        page.selectedImage = new Sprite { name = "Selected" };
        page.packageTopPos = Point("PackTop", Top);
        page.packageMiddlePos = Point("PackMiddle", Middle);
        page.packageDownPos = Point("PackDown", Down);
        page.titleTopPos = Point("TitleTop", TitleTop);
        page.titleDownPos = Point("TitleDown", TitleDown);
        page.packages = new Transform[3];
        page.titles = new Transform[3];
        page.backgrounds = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            page.packages[i] = Scenes.Object("Pack" + i).transform;
            for (int j = 0; j < 4; j++)
            {
                Transform level = Scenes.Object("Level" + j, page.packages[i], typeof(Image), typeof(Button)).transform;
                Scenes.Object("Number", level, typeof(Text)).GetComponent<Text>().color = Color.black;
                // Each level has Number text at child 0, black before any highlight, and a Lock
                // image at child 1, built visible on children 0 and 2 and hidden on 1 and 3.
                Scenes.Object("Lock", level, typeof(Image)).SetActive(j % 2 == 0);
            }
            // Titles and backgrounds share the pack name but are separate objects; the
            // backgrounds' Image alpha is what AssertCentred reads.
            page.titles[i] = Scenes.Object("Pack" + i).transform;
            page.backgrounds[i] = Scenes.Object("Pack" + i, null, typeof(Image), typeof(FadeInOutScript));
        }
        // The gate has Text at child 0 (the prompt Asked reads) and an Exit button at child 1;
        // Dark's active state marks the gate as open, and the gate image starts transparent.
        Transform conf = Scenes.Object("ParentConf").transform;
        dark = Scenes.Object("Dark", conf, typeof(Image));
        dark.SetActive(false);
        gate = Scenes.Object("Gate", conf, typeof(Image), typeof(parentConfirmation), typeof(StoreEvents)).GetComponent<parentConfirmation>();
        gate.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Scenes.Object("Text", gate.transform, typeof(Text));
        Scenes.Object("Exit", gate.transform, typeof(Image), typeof(Button));
        gate.moregamesPanel = Scenes.Object("MoreGames");
        gate.moregamesPanel.SetActive(false);
    }

    static Transform Point(string name, Vector3 position)
    {
        Transform t = Scenes.Object(name).transform;
        t.position = position;
        return t;
    }

    static void ClearStore()
    {
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
        {
            // Both private static fields are set to null by reflection, leaving StoreEvents
            // uninitialised until its Start runs.
            typeof(StoreEvents).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    Transform Level(int pack, int level) { return page.packages[pack].GetChild(level); }
    void Click(int pack, int level) { Level(pack, level).GetComponent<Button>().onClick.Invoke(); }
    string Asked() { return gate.transform.GetChild(0).GetComponent<Text>().text; }

    void AssertCentred(int pack)
    {
        for (int i = 0; i < 3; i++)
        {
            // For AssertCentred(1): pack 0 at Top, pack 1 at Middle, pack 2 at Down, only title 1
            // at TitleDown and only background 1 opaque.
            Assert.Equal(i == pack ? Middle : i < pack ? Top : Down, page.packages[i].position);
            Assert.Equal(i == pack ? TitleDown : TitleTop, page.titles[i].position);
            Assert.Equal(i == pack ? 1 : 0, page.backgrounds[i].GetComponent<Image>().color.a);
        }
    }

    void Drag(float dy)
    {
        // The mouse is pressed at y = 300 and moved dy per step for four steps, so Drag(25) covers
        // 100 px and Drag(40) 160 px, then released and given 1.1 s to settle.
        Input.mousePosition = new Vector3(200, 300, 0);
        Input.mouseHeld = true;
        Engine.Step();
        for (int k = 1; k <= 4; k++)
        {
            Input.mousePosition = new Vector3(200, 300 + dy * k, 0);
            Engine.Step();
        }
        Input.mouseHeld = false;
        Engine.Run(1.1f);
    }

    void Key(KeyCode key)
    {
        // The key is held for one step only, then 1.1 s lets the move finish.
        Input.keysHeld.Add(key);
        Engine.Step();
        Input.keysHeld.Clear();
        Engine.Run(1.1f);
    }

    // The fingers touch, then all move by dy in the next frame, then lift.
    void Swipe(int fingers, float dy)
    {
        // Pass 0 places the fingers at y = 300 and pass 1 at 300 + dy, 80 px apart from x = 100,
        // so three fingers use x = 100, 180 and 260.
        for (int pass = 0; pass < 2; pass++)
        {
            Input.touchesHeld.Clear();
            for (int i = 0; i < fingers; i++)
            {
                Input.touchesHeld.Add(new Vector2(100 + 80 * i, 300 + dy * pass));
            }
            Engine.Step();
        }
        Input.touchesHeld.Clear();
        Engine.Step();
    }

    void SwipeAsked(bool rightWay, int extraFingers = 0)
    {
        // Three fingers if the prompt says three, else two, and up means +60 in y: the right way
        // for "Swipe two fingers up" is 2 fingers at +60, rightWay false flips the sign, and
        // extraFingers of 1 or -1 gives a wrong count.
        Swipe((Asked().Contains("three") ? 3 : 2) + extraFingers, (Asked().Contains(" up ") == rightWay ? 60 : -60));
    }

    static string Log(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console.Out is restored in finally, so an exception in act does not leave later output
        // captured.
        Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void PacksMoveByDragAndKeysAndLevelsOpenAsUnlocked()
    {
        // Set 1, part 12 centres pack 1 and highlights level 12.
        OpenPage(1, 12);
        AssertCentred(1);

        // Level n is child n % 10 of pack n / 10: levels 0-3 and 10-12 are unlocked, 12 is highlighted and
        // 13 shows its lock (built hidden); later locks stay as built (shown on even children).
        for (int n = 0; n < 24; n++)
        {
            if (n % 10 > 3)
            {
                continue;
            }
            Transform level = Level(n / 10, n % 10);
            Assert.Equal(n == 13 || (n > 13 && n % 2 == 0), level.GetChild(1).gameObject.activeSelf);
            // Only the highlighted level has the selected sprite and white number text.
            Assert.Equal(n == 12, level.GetComponent<Image>().sprite == page.selectedImage);
            Assert.Equal(n == 12 ? Color.white : Color.black, level.GetChild(0).GetComponent<Text>().color);
        }

        // An upward drag of more than 100 px moves one pack on; a drag of 100 px or less does nothing.
        Drag(25);
        AssertCentred(1);
        Drag(40);
        AssertCentred(2);
        // Pack 2 is the last, so a further upward drag stays. The arrow keys move one pack each
        // and clamp the same way: Down twice from 1 stops at 0, Up three times stops at 2.
        Drag(40);
        AssertCentred(2);
        Drag(-40);
        AssertCentred(1);
        Key(KeyCode.DownArrow);
        AssertCentred(0);
        Key(KeyCode.DownArrow);
        Drag(-40);
        AssertCentred(0);
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        AssertCentred(2);

        // A locked level does nothing; a later pack's level opens the gate; a pack-0 level loads Level1.
        Click(1, 3);
        Click(2, 0);
        Engine.Step();
        Assert.False(dark.activeSelf);
        // Level 12 is unlocked but belongs to pack 1, so its click opens the gate and the page
        // stays loaded.
        Click(1, 2);
        Engine.Step();
        Assert.True(dark.activeSelf);
        Assert.Equal("LevelPage", Application.loadedLevelName);
        // Level 3 of pack 0 loads Level1 and stores 3 as CheckPointIndex.
        Click(0, 3);
        Engine.Step();
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("CheckPointIndex"));

        // Set 0, part 1 centres pack 0 and highlights level 1; Back then loads Menu.
        OpenPage(0, 1);
        AssertCentred(0);
        Assert.True(Level(0, 1).GetComponent<Image>().sprite == page.selectedImage);
        page.Back();
        Engine.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void GateOpensOnlyForTheAskedFingersAndDirection()
    {
        OpenPage(0, 3);
        // Purchases are approved before the rounds, so a correct swipe in round 1 completes a
        // purchase.
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchases();
        for (int round = 0; round < 2; round++)
        {
            // Seeds 1 and 4 pick the two prompts asserted below. Round 0 has moregames set, so a
            // correct swipe shows the more-games panel without buying; round 1 buys, leaving
            // Purchased equal to the round number.
            UnityEngine.Random.InitState(round == 0 ? 1 : 4);
            gate.moregames = round == 0;
            gate.init();
            Assert.Equal(round == 0 ? "Swipe two fingers up to access this feature" : "Swipe three fingers down to access this feature", Asked());
            Engine.Run(2);
            Assert.True(dark.activeSelf);
            Assert.True(gate.GetComponent<Image>().color.a > 0.99f);

            // A wrong direction, one finger too many and one too few all leave the gate open with
            // nothing bought.
            SwipeAsked(false);
            SwipeAsked(true, 1);
            SwipeAsked(true, -1);
            Assert.True(dark.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("Purchased"));
            Assert.False(gate.moregamesPanel.activeSelf);

            SwipeAsked(true);
            Assert.False(dark.activeSelf);
            Assert.Equal(round, PlayerPrefs.GetInt("Purchased"));
            Assert.Equal(round == 0, gate.moregamesPanel.activeSelf);
            // The gate image fades to transparent within 2 s of closing; the panel is hidden again
            // for the next round.
            Engine.Run(2);
            Assert.Equal(0, gate.GetComponent<Image>().color.a);
            gate.moregamesPanel.SetActive(false);
        }

        // The exit button closes the gate; with no touch for appTime seconds it fades out.
        gate.init();
        // Exit pressed after 1 s closes at once, and the prompt text is transparent 2 s later.
        Engine.Run(1);
        gate.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.False(dark.activeSelf);
        Engine.Run(2);
        Assert.Equal(0, gate.transform.GetChild(0).GetComponent<Text>().color.a);

        // With no touch the gate is still open after 8 s and closed, with its image transparent,
        // by 12 s.
        gate.init();
        Engine.Run(8);
        Assert.True(dark.activeSelf);
        Engine.Run(4);
        Assert.False(dark.activeSelf);
        Assert.Equal(0, gate.GetComponent<Image>().color.a);
    }

    [Fact]
    public void UnlockIsDeclinedUnpaidAndOpensPackOneOnlyWhenApproved()
    {
        OpenPage(1, 12);
        // Clicking level 11 opens the gate; with Space held for a step the log shows
        // OnPurchaseFailed and nothing is bought.
        string log = Log(() =>
        {
            Click(1, 1);
            Input.keysHeld.Add(KeyCode.Space);
            Engine.Step();
        });
        Assert.Contains("OnPurchaseFailed", log);
        Assert.Equal(0, PlayerPrefs.GetInt("Purchased"));
        Input.keysHeld.Clear();
        // After 2 s a second click on level 11 still does not leave the page, since pack 1 is not
        // bought; it opens the gate again.
        Engine.Run(2);
        Click(1, 1);
        Engine.Step();
        Assert.Equal("LevelPage", Application.loadedLevelName);

        // With purchases approved, a right swipe buys pack 1, and the next click loads Level2 with
        // CheckPointIndex 1.
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchases();
        SwipeAsked(true);
        Assert.Equal(1, PlayerPrefs.GetInt("Purchased"));
        Click(1, 1);
        Engine.Step();
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("CheckPointIndex"));
    }

    [Fact]
    public void PurchaseBeforeInitialisationOnlyLogsAndNothingIsRestored()
    {
        // The page loads with one step only, so StoreEvents is not initialised yet: buying and
        // restoring just log that, and Purchased stays 0.
        Engine.Reset();
        ClearStore();
        SceneManager.AddScene("LevelPage", BuildPage);
        Application.LoadLevel("LevelPage");
        Engine.Step();
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchases();
        StoreEvents store = gate.GetComponent<StoreEvents>();
        string log = Log(() =>
        {
            store.BuyNonConsumable();
            store.RestorePurchases();
        });
        Assert.Contains("BuyProductID FAIL. Not initialized.", log);
        Assert.Contains("RestorePurchases FAIL. Not initialized.", log);
        Assert.Equal(0, PlayerPrefs.GetInt("Purchased"));

        // After Start has initialised the store, neither platform has anything to restore.
        Engine.Step();
        // On Android, as the log reports, restore is unsupported; switched to IPhonePlayer it
        // reports continuing, and only the direct buy afterwards sets Purchased to 1.
        log = Log(store.RestorePurchases);
        Assert.Contains("Not supported on this platform. Current = Android", log);
        Application.platform = RuntimePlatform.IPhonePlayer;
        log = Log(store.RestorePurchases);
        Assert.Contains("RestorePurchases continuing: True. If no further messages", log);
        Assert.Equal(0, PlayerPrefs.GetInt("Purchased"));
        store.BuyNonConsumable();
        Assert.Equal(1, PlayerPrefs.GetInt("Purchased"));
    }
}
