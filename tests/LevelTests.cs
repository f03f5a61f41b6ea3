/*
 * Drives level scenes built in code through the simulated engine, checking where checkpoints place
 * the player, the progress saved in PlayerPrefs, the loading screen, pressure plates and a set of
 * level hazards. StartLevels resets the engine and registers Level as the builder for three level
 * names plus an empty Menu, so Open can load any of them and step twice before assertions run. At,
 * Body and Move place objects on the z = 0 plane, and Level lays everything out on a 10-unit grid
 * that the tests' expected coordinates depend on. Progress keys are written to PlayerPrefs before
 * Open, because the tests expect the loading level to read them, for example to place the player
 * on the stored checkpoint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level progress and level mechanisms, in level scenes built in code.
/// </summary>
public class LevelTests
{
    // An object at (x, y); its collider, if any, is a trigger.
    static GameObject At(string name, float x, float y, params System.Type[] components)
    {
        // Components are added when the object is made, so the trigger switch below can only reach
        // a collider passed in components; objects without a collider type, such as the camera or
        // CamPositions, skip it.
        GameObject go = Scenes.Object(name, null, components);
        go.transform.position = new Vector3(x, y, 0);
        if (go.GetComponent<Collider2D>() != null)
        {
            go.GetComponent<Collider2D>().isTrigger = true;
        }
        return go;
    }

    static GameObject Body(string name, string tag, float x, float y)
    {
        // Bodies keep a solid CircleCollider2D, unlike At objects, so they can enter triggers; the
        // tag decides which mechanisms react, as the plate test shows with an Untagged ball.
        GameObject body = Scenes.Object(name, null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator));
        Move(body, x, y);
        body.tag = tag;
        return body;
    }

    static void Move(GameObject go, float x, float y)
    {
        go.transform.position = new Vector3(x, y, 0);
    }

    /// <summary>
    /// Loads the level and advances two frames; callers then look objects up by name and check
    /// start-up placement, such as the player standing at x = 40 on checkpoint 4.
    /// </summary>
    static void Open(string level)
    {
        Application.LoadLevel(level);
        Engine.Step();
        Engine.Step();
    }

    // Camera, 11 camera positions, 10 checkpoints 10 apart with an effector 5 on, player, loading canvas.
    static void Level()
    {
        // The first test compares camera positions exactly, e.g. (53, 1, -10) after 3.5 s, with
        // this lerpSpeed on SmoothCamera2D.
        GameObject camera = At("Main Camera", 0, 0, typeof(Camera), typeof(SmoothCamera2D));
        camera.tag = "MainCamera";
        camera.GetComponent<SmoothCamera2D>().lerpSpeed = 10;
        Transform positions = At("CamPositions", 0, 0, typeof(CameraPositions)).transform;
        // Position i sits at x = 10i + 3, three units ahead of checkpoint i at x = 10i: checkpoint
        // 4 gives (43, 1, -10). The eleventh position, at x = 103, gives the camera a next
        // position when effector 9 sends it on.
        for (int i = 0; i < 11; i++)
        {
            Scenes.Object("Position" + i, positions).transform.position = new Vector3(10 * i + 3, 1, -10);
        }
        for (int i = 0; i < 10; i++)
        {
            // Checkpoint i stands at x = 10i and its effector at 10i + 5, both carrying index i;
            // walking out of effector 4 is expected to store CheckPointIndex 5.
            Transform checkPoint = At("CheckPoint" + i, 10 * i, 0, typeof(CheckPoint)).transform;
            checkPoint.GetComponent<CheckPoint>().checkPointIndex = i;
            // Each checkpoint gets a Flag child, yet the first test expects no Flag left once a
            // level has opened.
            Scenes.Object("Flag", checkPoint);
            GameObject effector = At("Effector" + i, 10 * i + 5, 0, typeof(BoxCollider2D), typeof(Effector));
            effector.GetComponent<Effector>().checkPointIndex = i;
            // Block is the child the first test watches: inactive while the player is held at the
            // effector, active again after the player walks out, and fully opaque a second later.
            foreach (string part in new[] { "Arrow", "Point1", "Point2", "Effector", "Block" })
            {
                Scenes.Object(part, effector.transform, typeof(SpriteRenderer));
            }
        }
        // At speed 2, a player starting on checkpoint 4 (x = 40) is stopped at x = 44 by effector
        // 4's trigger at x = 45 within the first test's 3.5 s.
        Body("Player", "Player", 0, 0).AddComponent<PlayerController>().speed = 2;
        // Seven screens, Screen0 to Screen6, each with a Fill image child, under a canvas that
        // starts disabled; the loading test expects Screen1 on the first OpenScene and Screen2 on
        // the next.
        Transform canvas = Scenes.Object("LoadingCanvas", null, typeof(Canvas), typeof(LoadingBar)).transform;
        canvas.GetComponent<Canvas>().enabled = false;
        for (int i = 0; i <= 6; i++)
        {
            Scenes.Object("Fill", Scenes.Object("Screen" + i, canvas, typeof(Image)).transform, typeof(Image));
            // GetChild(i) is the screen made in this pass, since screens are the canvas's only
            // children and are added in order.
            canvas.GetChild(i).gameObject.SetActive(false);
        }
        // filledImage starts on Screen1's fill, the screen the first load shows.
        canvas.GetComponent<LoadingBar>().filledImage = canvas.GetChild(1).GetChild(0).GetComponent<Image>();
    }

    static void StartLevels()
    {
        // Finishing Level3 can load Level4, and finishing Level6 goes to Menu, whose builder adds
        // nothing.
        Engine.Reset();
        SceneManager.AddScene("Menu", () => { });
        foreach (string level in new[] { "Level3", "Level4", "Level6" })
        {
            SceneManager.AddScene(level, Level);
        }
    }

    // From checkpoint 9 the player walks into the last effector, then (obstacle cleared) out of it.
    static void FinishLevel(string level)
    {
        // CheckPointIndex 9 starts the player at x = 90; 2.5 s at speed 2 carries it into the last
        // effector at x = 95, where it is stopped, and 1.5 s more with the controller re-enabled
        // walks it out, ending the level.
        PlayerPrefs.SetInt("CheckPointIndex", 9);
        Open(level);
        Engine.Run(2.5f);
        GameObject.Find("Player").GetComponent<PlayerController>().enabled = true;
        Engine.Run(1.5f);
    }

    [Fact]
    public void CheckpointsPlaceThePlayerAndEffectorsSaveProgress()
    {
        // Earlier progress of part 20 and set 2, with checkpoint 4 chosen as the start.
        StartLevels();
        PlayerPrefs.SetInt("LastSubmittedPart", 20);
        PlayerPrefs.SetInt("LastSubmittedSet", 2);
        PlayerPrefs.SetInt("CheckPointIndex", 4);
        Open("Level3");
        GameObject player = GameObject.Find("Player");
        Transform camera = Camera.main.transform;
        Effector effector = GameObject.Find("Effector4").GetComponent<Effector>();
        GameObject block = effector.transform.Find("Block").gameObject;
        // Straight after loading, the player is on checkpoint 4 and the camera on Position4.
        Assert.Equal(40, player.transform.position.x, 0.1);
        Assert.Equal(new Vector3(43, 1, -10), camera.position);
        Assert.Null(GameObject.Find("Flag"));

        // Walking into the effector stops the player and sends the camera on to the next position.
        Engine.Run(3.5f);
        Assert.False(player.GetComponent<PlayerController>().enabled);
        Assert.Equal(44, player.transform.position.x, 0.1);
        // The animator still holds speed 1 after the controller has been switched off.
        Assert.Equal(1f, player.GetComponent<Animator>().parameters["speed"]);
        Assert.Equal(new Vector3(53, 1, -10), camera.position);
        Assert.False(block.activeSelf);

        // The obstacle cleared, the player walks out: progress is saved and the block fades in.
        player.GetComponent<PlayerController>().enabled = true;
        Engine.Run(1.5f);
        // The expected parts fit (level number − 1) × 10 + effector index + 1: Level3 effector 4
        // gives 25, Level6 effector 9 gives 60, Level3 effector 9 gives 30.
        Assert.Equal(25, PlayerPrefs.GetInt("LastSubmittedPart"));
        Assert.Equal(5, PlayerPrefs.GetInt("CheckPointIndex"));
        Assert.True(block.activeSelf);
        Engine.Run(1);
        Assert.Equal(1f, block.GetComponent<SpriteRenderer>().color.a);

        // Leaving checkpoint 9 loads the menu after Level6, else the next level; a replay lowers
        // LastSubmittedPart but not LastSubmittedSet; a block leaving it saves nothing.
        FinishLevel("Level6");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(60, PlayerPrefs.GetInt("LastSubmittedPart"));
        Assert.Equal(6, PlayerPrefs.GetInt("LastSubmittedSet"));
        FinishLevel("Level3");
        // The rock is made in the freshly loaded Level4, inside Effector9 at x = 95, and moved far
        // out one step later; the values below match the player's Level3 exit, so the rock's exit
        // added nothing.
        GameObject rock = Body("Rock", "Block", 95, 0);
        Engine.Step();
        Move(rock, 200, 0);
        Engine.Step();
        Assert.Equal("Level4", Application.loadedLevelName);
        // Loading the next level resets the checkpoint to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CheckPointIndex"));
        Assert.Equal(30, PlayerPrefs.GetInt("LastSubmittedPart"));
        Assert.Equal(6, PlayerPrefs.GetInt("LastSubmittedSet"));
    }

    [Fact]
    public void OpenSceneShowsALoadingScreenWhileTheGamePauses()
    {
        StartLevels();
        Open("Level3");
        GameObject canvas = GameObject.Find("LoadingCanvas");
        Transform player = GameObject.Find("Player").transform;
        float x = player.position.x;
        // OpenScene shows the canvas with Screen1 and pauses time at once; the player's x is kept
        // to show that nothing moves during the pause.
        Camera.main.GetComponent<SmoothCamera2D>().OpenScene("Gameplay");
        Transform screen = canvas.transform.GetChild(1);
        Image fill = screen.GetChild(0).GetComponent<Image>();
        Assert.True(canvas.GetComponent<Canvas>().enabled && screen.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Engine.Run(0.75f);
        // The fill advances although timeScale is 0: about half after 0.75 s and nearly full by
        // 1.6 s.
        Assert.Equal(0.5, fill.fillAmount, 0.05);
        Assert.Equal(x, player.position.x);
        Engine.Run(0.85f);
        Assert.True(fill.fillAmount > 0.95f);
        // Once filled, the screen's scale has moved away from one.
        Assert.NotEqual(Vector3.one, screen.localScale);
        Engine.Run(1.3f);
        // At 2.9 s the canvas still exists with time paused; by 3.1 s it is destroyed and
        // timeScale is back to 1.
        Assert.True(canvas && Time.timeScale == 0);
        Engine.Run(0.2f);
        Assert.False(canvas);
        Assert.Equal(1, Time.timeScale);

        // The next load shows the next screen.
        Engine.Step();
        Camera.main.GetComponent<SmoothCamera2D>().OpenScene("Menu");
        Assert.True(GameObject.Find("Screen2") && !GameObject.Find("Screen1"));
        // The first sequence took 0.75 + 0.85 + 1.3 + 0.2 = 3.1 s, so the same span ends here on
        // Menu with time running.
        Engine.Run(3.1f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    static PlatformTrigger Plate(float x, GameObject target, float rise)
    {
        // The plate moves its target from firstPos up by rise over duration 1 s; firstPos is read
        // from the target's localPosition now, so the target must already stand at its resting
        // place.
        PlatformTrigger trigger = At("Plate", x, 0, typeof(BoxCollider2D), typeof(Animator), typeof(PlatformTrigger)).GetComponent<PlatformTrigger>();
        trigger.targetObject = target;
        trigger.currentEvent = PlatformTrigger.eventTypes.Move;
        trigger.firstPos = target.transform.localPosition;
        trigger.lastPos = trigger.firstPos + new Vector3(0, rise, 0);
        trigger.duration = 1;
        return trigger;
    }

    [Fact]
    public void PlatesMoveTheirTargetsWhenPlayerOrBlockPresses()
    {
        Engine.Reset();
        PlatformTrigger oneShot = null, toggle = null;
        SceneManager.AddScene("Level1", () =>
        {
            // The door at x = 2 rises 3 above the plate at x = 0; the Lever, whose HandleOrigin
            // child carries HandleTrigger, is this plate's handle.
            oneShot = Plate(0, At("Door", 2, 0), 3);
            oneShot.isOneShot = true;
            oneShot.handleObject = At("Lever", 1, 0);
            Scenes.Object("HandleOrigin", oneShot.handleObject.transform, typeof(HandleTrigger));
            // The gate has a Rigidbody2D and rises 4 above the plate at x = 10 while that plate is
            // pressed.
            toggle = Plate(10, At("Gate", 12, 0, typeof(Rigidbody2D)), 4);
            toggle.isToggle = true;
            // Bodies wait at heights 20, 30 and 40, clear of both plates, until a step moves them
            // on.
            Body("Player", "Player", 0, 20);
            Body("Box", "Block", 0, 30);
            Body("Ball", "Untagged", 0, 40);
        });
        Open("Level1");
        Transform door = oneShot.targetObject.transform;
        HandleTrigger handle = oneShot.handleObject.transform.GetChild(0).GetComponent<HandleTrigger>();
        handle.handleOrigin = handle.transform;
        // The plate was built with no children, so this particle system appears during scene
        // start; it plays until the plate is pressed.
        ParticleSystem particle = oneShot.transform.GetChild(0).GetComponent<ParticleSystem>();
        Assert.True(particle.isPlaying);

        // An object tagged neither Player nor Block presses no plate.
        GameObject ball = GameObject.Find("Ball");
        // The ball stands half a second on each plate in turn.
        Move(ball, 0, 0);
        Engine.Run(0.5f);
        Move(ball, 10, 0);
        Engine.Run(0.5f);
        Assert.False(oneShot.oneShotActive || toggle.onTrigger);
        Assert.False(oneShot.GetComponent<Animator>().parameters.ContainsKey("Push"));
        Assert.Equal(new Vector3(2, 0, 0), door.position);
        // Parks the ball away from the plates.
        Move(ball, 0, 30);

        // One-shot: the player steps on from the left and off again; the door still opens all the way.
        GameObject player = GameObject.Find("Player");
        // At x = -0.3 the player overlaps the plate at x = 0 from its left side.
        Move(player, -0.3f, 0);
        Engine.Run(0.1f);
        Assert.True(oneShot.oneShotActive);
        Assert.Equal(true, oneShot.GetComponent<Animator>().parameters["Push"]);
        Assert.False(particle.isPlaying);
        // A Shine clone appears at the door's x = 2, and the handle moves to position 1.
        Assert.Equal(2, GameObject.Find("Shine(Clone)").transform.position.x, 0.01);
        Assert.Equal(1, handle.positionIndex);
        // The player leaves after 0.1 s, yet 1.5 s later the door is at its full rise (2, 3, 0),
        // the iTween component is gone, and the handle has turned to within 15 degrees of -45.
        Move(player, -5, 10);
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(2, 3, 0), door.position);
        Assert.Null(oneShot.GetComponent<iTween>());
        Assert.True(Quaternion.Angle(handle.transform.rotation, Quaternion.Euler(0, 0, -45)) < 15);

        // Toggle: the gate rises while a block stands on the plate and sinks back when it leaves.
        GameObject box = GameObject.Find("Box");
        // A Block-tagged box held on the toggle plate for 3 s lifts the gate past 2.5 of its 4
        // units; once the box leaves, 3 s bring it back below 1.
        Move(box, 10, 0);
        Engine.Run(3);
        Assert.True(toggle.targetObject.transform.position.y > 2.5f);
        Move(box, 10, 20);
        Engine.Run(3);
        Assert.True(toggle.targetObject.transform.position.y < 1);
    }

    [Fact]
    public void BouncersFallingObjectPegTutorialAndWheelActOnThePlayer()
    {
        Engine.Reset();
        // Sound is set to 1 so that OtherSounds plays the flower's sound.
        PlayerPrefs.SetInt("Sound", 1);
        SceneManager.AddScene("Level1", () =>
        {
            // Music, Sound and OtherSounds children under S&M; OtherSounds holds one clip, Jump.
            Transform sounds = At("S&M", 0, 50).transform;
            Scenes.Object("Music", sounds);
            Scenes.Object("Sound", sounds);
            Scenes.Object("OtherSounds", sounds, typeof(AudioSource), typeof(OtherSounds)).GetComponent<OtherSounds>().sounds = new[] { Scenes.Clip("Jump", 0.5f) };
            // The Jumper trigger sits under Flower, and the flower's scale is what squashes.
            At("Jumper", 0, 0, typeof(CircleCollider2D), typeof(Jumper)).transform.SetParent(At("Flower", 0, 0).transform);
            Trambolin pad = At("Trambolin", 10, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Trambolin)).GetComponent<Trambolin>();
            pad.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "Pad" };
            pad.otherSprite = new Sprite { name = "PadDown" };
            // Sarkit hangs 5 above x = 20; LowSarkit lies 5 below the ground under x = 30.
            At("Sarkit", 20, 5, typeof(Sarkit));
            At("LowSarkit", 30, -5, typeof(Sarkit));
            At("Peg", 40, 0, typeof(Animator), typeof(PegController));
            At("Tutorial", 60, 0, typeof(CircleCollider2D), typeof(AudioSource), typeof(TutorialPoint)).GetComponent<AudioSource>().clip = Scenes.Clip("Voice", 1);
            RotationObject wheel = At("Wheel", 80, 0, typeof(Rigidbody2D), typeof(RotationObject)).GetComponent<RotationObject>();
            wheel.isActive = true;
            wheel.speed = 90;
            Body("Player", "Player", 0, 30);
        });
        Open("Level1");
        GameObject player = GameObject.Find("Player");
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();

        // The flower cancels the fall, pushes up, squashes and plays its sound.
        Move(player, 0, 0.9f);
        // Falling at -6 onto the jumper, after two steps the vertical velocity is 200 / 60 ≈ 3.33
        // while x keeps its 1.
        body.velocity = new Vector2(1, -6);
        Engine.Step();
        Engine.Step();
        Assert.Equal(new Vector2(1, 200f / 60), body.velocity);
        Assert.Equal("Jump", GameObject.Find("OtherSounds").GetComponent<AudioSource>().clip.name);
        Engine.Run(0.07f);
        // 0.07 s after the push the flower's x scale is 0.8.
        Assert.Equal(0.8, GameObject.Find("Flower").transform.localScale.x, 0.01);

        // The trampoline bounces at the fall speed capped at 13.1, showing its pressed sprite a while.
        SpriteRenderer pad = GameObject.Find("Trambolin").GetComponent<SpriteRenderer>();
        // A fall at 20 exceeds the cap, so the bounce is 13.1; the pressed sprite reverts within
        // 0.6 s.
        Move(player, 10, 1.05f);
        body.velocity = new Vector2(0, -20);
        Engine.Step();
        Assert.Equal(13.1f, body.velocity.y);
        Assert.Equal("PadDown", pad.sprite.name);
        Engine.Run(0.6f);
        Assert.Equal("Pad", pad.sprite.name);
        // A fall at 5 is under the cap and rebounds at the same 5.
        Move(player, 10, 0.95f);
        body.velocity = new Vector2(0, -5);
        Engine.Step();
        Assert.Equal(5f, body.velocity.y);

        // The falling object drops once, only with the player under it and near.
        body.velocity = Vector2.zero;
        // At x = 25, 5 units off Sarkit's x, nothing falls in 1 s; at x = 21 it gains exactly one
        // Rigidbody2D.
        Move(player, 25, 0);
        Engine.Run(1);
        GameObject sarkit = GameObject.Find("Sarkit");
        Assert.Null(sarkit.GetComponent<Rigidbody2D>());
        Move(player, 21, 0);
        Engine.Run(1.2f);
        Assert.Single(sarkit.GetComponents<Rigidbody2D>());
        // The player at x = 30 stands above LowSarkit, not under it, so it stays put.
        Move(player, 30, 0);
        Engine.Run(1);
        Assert.Null(GameObject.Find("LowSarkit").GetComponent<Rigidbody2D>());

        // The peg triggers its animation for a near player, but not while "active" plays.
        Animator peg = GameObject.Find("Peg").GetComponent<Animator>();
        // While the animator's state is "active", a player 0.3 away sets no Anim parameter; after
        // switching to "idle", 0.3 s is enough.
        peg.stateName = "active";
        Move(player, 40.3f, 0);
        Engine.Run(0.5f);
        Assert.False(peg.parameters.ContainsKey("Anim"));
        peg.stateName = "idle";
        Engine.Run(0.3f);
        Assert.Equal(true, peg.parameters["Anim"]);

        // The tutorial voice plays on the first visit only.
        AudioSource voice = GameObject.Find("Tutorial").GetComponent<AudioSource>();
        Move(player, 60, 0);
        Engine.Step();
        Assert.True(voice.isPlaying);
        // The player steps off for 1.5 s and comes back; the voice is not playing on the second
        // entry.
        Move(player, 60, 5);
        Engine.Run(1.5f);
        Move(player, 60, 0);
        Engine.Step();
        Assert.False(voice.isPlaying);

        // The wheel spins at its speed until switched off.
        Transform wheel = GameObject.Find("Wheel").transform;
        // At speed 90 the wheel turns 90 degrees in one second, within 2; switching it off zeroes
        // the angular velocity by the next step.
        Quaternion before = wheel.rotation;
        Engine.Run(1);
        Assert.Equal(90, Quaternion.Angle(before, wheel.rotation), 2.0);
        wheel.GetComponent<RotationObject>().isActive = false;
        Engine.Step();
        Assert.Equal(0, wheel.GetComponent<Rigidbody2D>().angularVelocity);
    }
}
