/*
 * Covers the drawing Guide, the Talk1 intro, three blinking scripts, the LittlesMeeting camera
 * tour and several small helpers, each in a scene built object by object. Timing uses
 * Time.realtimeSinceStartup through RunTo and Trace, because the guide holds Time.timeScale at 0
 * while game time stands still. Face builds a FaceController with two eye sets and three mouths as
 * faded sprites, and Shows reads their alphas, so the talk, blink and meeting tests can tell which
 * expression is on. Each test starts with Engine.Reset and lays out only the objects its scripts
 * look up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drawing guide, intro talk and blinking, littles meeting, small helpers.
/// </summary>
public class GuideTests
{
    /// <summary>
    /// Runs until an absolute real time rather than for a span: at 1.2 s, RunTo(2.5f) runs 1.3 s,
    /// so later checkpoints do not drift with the time earlier steps took.
    /// </summary>
    static void RunTo(float seconds) { Engine.Run(seconds - Time.realtimeSinceStartup); }
    static float Alpha(Transform t) { return t.GetComponent<SpriteRenderer>().color.a; }
    static bool Near(Vector3 a, Vector3 b, float tolerance) { return Vector3.Distance(a, b) < tolerance; }

    /// <summary>
    /// Each part is a sprite with a FadeInOutScript, opaque if shown and transparent otherwise, so
    /// the face scripts' fades can be read as alphas.
    /// </summary>
    static Transform Faded(string name, Transform parent, bool shown)
    {
        GameObject go = Scenes.Object(name, parent, typeof(SpriteRenderer), typeof(FadeInOutScript));
        go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, shown ? 1 : 0);
        return go.transform;
    }

    // Two eye sets (each with a pupil), a blink object and three mouths; eye set 0 and mouth 0 show.
    static FaceController Face(string name)
    {
        FaceController face = Scenes.Object(name, null, typeof(FaceController)).GetComponent<FaceController>();
        face.eyeSets = Scenes.Object("Eyes", face.transform).transform;
        face.mouthSets = Scenes.Object("Mouths", face.transform).transform;
        face.blink = Scenes.Object("Blink", face.transform);
        face.blink.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            // Mouth 0 starts opaque; only two eye sets exist, each with a Pupil child that shares
            // its set's visibility.
            Faded("Mouth" + i, face.mouthSets, i == 0);
            if (i < 2)
            {
                Faded("Pupil", Faded("EyeSet" + i, face.eyeSets, i == 0), i == 0);
            }
        }
        return face;
    }

    static bool Shows(FaceController face, int eyes, int mouth)
    {
        Transform set = face.eyeSets.GetChild(eyes);
        // Mouth 0 is compared with mouth 1, any other mouth with mouth 0. Shows(face, 1, 2) thus
        // checks EyeSet1 and its pupil at 1, EyeSet0 at 0, Mouth2 at 1 and Mouth0 at 0, leaving
        // Mouth1 unchecked.
        return Alpha(set) == 1 && Alpha(set.GetChild(0)) == 1 && Alpha(face.eyeSets.GetChild(1 - eyes)) == 0
            && Alpha(face.mouthSets.GetChild(mouth)) == 1 && Alpha(face.mouthSets.GetChild(mouth == 0 ? 1 : 0)) == 0;
    }

    Guide guide;
    Transform panel;

    // Steps for that long and lists the points of the current shape that the hand stands on, in turn.
    List<int> Trace(float seconds)
    {
        // A point is added when the hand is within 1e-3 of it and it is not the last one recorded,
        // so a hand resting on a point over several steps counts once; a closed triangle yields 0,
        // 1, 2, 0. The loop ends on real time, which keeps running while timeScale is 0.
        List<int> visited = new List<int>();
        for (float end = Time.realtimeSinceStartup + seconds; Time.realtimeSinceStartup < end;)
        {
            Engine.Step();
            for (int i = 0; i < guide.currentShape.childCount; i++)
            {
                if (Near(guide.guideHand.position, guide.currentShape.GetChild(i).position, 1e-3f) && (visited.Count == 0 || visited[visited.Count - 1] != i))
                {
                    visited.Add(i);
                }
            }
        }
        return visited;
    }

    Vector3 ImageScale(int index) { return panel.Find("ShapeImages").GetChild(index).localScale; }
    bool Shown(string name) { return panel.Find(name).gameObject.activeSelf; }

    [Fact]
    public void GuidePausesTracesEachShapeAndStepsBetweenShapes()
    {
        Engine.Reset();
        SceneManager.AddScene("Level1", () =>
        {
            guide = Scenes.Object("Guide", null, typeof(Guide)).GetComponent<Guide>();
            guide.blueMask = Scenes.Object("BlueMask");
            guide.guideCanvas = Scenes.Object("GuideCanvas", null, typeof(RectTransform), typeof(Canvas));
            panel = Scenes.Object("GuidePanel", guide.guideCanvas.transform, typeof(RectTransform)).transform;
            Transform images = Scenes.Object("ShapeImages", panel, typeof(RectTransform)).transform;
            Scenes.Object("Left", panel, typeof(Button));
            Scenes.Object("Right", panel, typeof(Button));
            guide.guideShapes = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                Scenes.Object("Image" + i, images, typeof(RectTransform), typeof(Image));
                guide.guideShapes[i] = Scenes.Object("Shape" + i, panel, typeof(RectTransform)).transform;
                // Shape i has 3 + i % 3 corners on a circle of radius 2, so shapes 0 to 5 have 3,
                // 4, 5, 3, 4 and 5 points, starting at angle 0 and going counterclockwise.
                for (int j = 0, corners = 3 + i % 3; j < corners; j++)
                {
                    float angle = 2 * Mathf.PI * j / corners;
                    Scenes.Object("Point", guide.guideShapes[i], typeof(RectTransform)).GetComponent<RectTransform>().anchoredPosition = new Vector2(2 * Mathf.Cos(angle), 2 * Mathf.Sin(angle));
                }
            }
            guide.guideHand = Scenes.Object("Hand", panel, typeof(RectTransform)).transform;
            // The TrailRenderer sits at Hand, Finger, Origin, the path the last assertion follows
            // through two GetChild(0) calls.
            Scenes.Object("Origin", Scenes.Object("Finger", guide.guideHand).transform, typeof(TrailRenderer));
        });
        Application.LoadLevel("Level1");
        Engine.Run(0.1f);
        // Before opening, the panel is at scale zero.
        Assert.Equal(Vector3.zero, panel.localScale);
        float pausedAt = Time.time;
        // Opening pauses the game, leaving timeScale 0 and Time.time unchanged, while the hand
        // traces the triangle of shape 0 once and then hides.
        guide.OpenGuideCanvas();
        Assert.Equal(new List<int> { 0, 1, 2, 0 }, Trace(4.5f));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(pausedAt, Time.time);
        Assert.True(guide.blueMask.activeSelf);
        Assert.Equal(Vector3.one, panel.localScale);
        Assert.False(guide.guideHand.gameObject.activeSelf);
        Assert.Equal(Vector3.one, ImageScale(0));

        // Right shrinks image 0 at once and traces the square of shape 1, points 0 to 3 and back
        // to 0; both arrows show in the middle of the list.
        guide.Right();
        Assert.Equal(Vector3.zero, ImageScale(0));
        Assert.Equal(new List<int> { 0, 1, 2, 3, 0 }, Trace(4.5f));
        Assert.Equal(Vector3.one, ImageScale(1));
        Assert.True(Shown("Left") && Shown("Right"));
        // From index 1, four Right calls reach 5 and the fifth leaves it there with Right hidden;
        // six Left calls from 5 stop at 0 with Left hidden.
        for (int i = 0; i < 5; i++)
        {
            guide.Right();
            Engine.Run(0.2f);
        }
        Assert.Equal(5, guide.guideIndex);
        Assert.False(Shown("Right"));
        for (int i = 0; i < 6; i++)
        {
            guide.Left();
            Engine.Run(0.2f);
        }
        Assert.Equal(0, guide.guideIndex);
        Assert.False(Shown("Left"));
        // Replay traces shape 0 again, and 3.5 s is enough for its three points.
        guide.Replay();
        Assert.Equal(new List<int> { 0, 1, 2, 0 }, Trace(3.5f));
        Assert.Equal(Vector3.one, ImageScale(0));

        // Closing restores timeScale to 1 within half a second, hides the panel and mask and
        // disables the finger trail.
        guide.CloseGuideCanvas();
        Engine.Run(0.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Vector3.zero, panel.localScale);
        Assert.False(guide.blueMask.activeSelf);
        Assert.False(guide.guideHand.GetChild(0).GetChild(0).GetComponent<TrailRenderer>().enabled);
    }

    [Fact]
    public void IntroTalkPlaysOnceWithFaceChangesAndDuckedMusic()
    {
        Engine.Reset();
        GameObject soundAndMusic = null;
        FaceController face = null;
        // Menu loads first, creating the sound and music object whose child 0 holds the
        // MusicManager read below.
        SceneManager.AddScene("Menu", () => { soundAndMusic = Scenes.Menu(); });
        SceneManager.AddScene("Level1", () =>
        {
            face = Face("Face");
            // Talk gets two clips, Line1 and Line2, which the asserts below expect in that order.
            Scenes.Object("Talk", null, typeof(AudioSource), typeof(OtherSounds), typeof(Talk1)).GetComponent<OtherSounds>().sounds = new[] { Scenes.Clip("Line1", 2), Scenes.Clip("Line2", 3) };
        });
        Application.LoadLevel("Menu");
        Engine.Run(1);
        Application.LoadLevel("Level1");
        Engine.Run(2 / 60f);
        // start is real time shortly after Level1 loads, and every checkpoint below is measured
        // from it.
        float start = Time.realtimeSinceStartup;
        MusicManager music = soundAndMusic.transform.GetChild(0).GetComponent<MusicManager>();
        AudioSource voice = GameObject.Find("Talk").GetComponent<AudioSource>();
        // talkFlag is set as the talk begins. While a line plays the face shows eye set 1 and
        // mouth 2, between and after lines eye set 0 and mouth 1, and during Line2 the music plays
        // at a volume under 0.1.
        Assert.True(music.talkFlag);
        RunTo(start + 1.5f);
        Assert.True(voice.isPlaying && voice.clip.name == "Line1");
        Assert.True(Shows(face, 1, 2));
        RunTo(start + 3.2f);
        Assert.True(Shows(face, 0, 1));
        RunTo(start + 5);
        Assert.True(voice.isPlaying && voice.clip.name == "Line2");
        Assert.True(Shows(face, 1, 2));
        Assert.True(music.GetComponent<AudioSource>().isPlaying && music.GetComponent<AudioSource>().volume < 0.1f);
        RunTo(start + 7.3f);
        Assert.True(Shows(face, 0, 1));
        // Talk1 is still 0 at 7.3 s and is 1 by 8.2 s, when the talk object is deactivated and
        // talkFlag cleared.
        Assert.Equal(0, PlayerPrefs.GetInt("Talk1"));
        RunTo(start + 8.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("Talk1"));
        Assert.False(voice.gameObject.activeSelf || music.talkFlag);

        // The next run skips the talk.
        Application.LoadLevel("Level1");
        // With Talk1 at 1 the talk object is not found (GameObject.Find only finds active
        // objects), talkFlag stays false and the face keeps its start expression.
        Engine.Run(3);
        Assert.Null(GameObject.Find("Talk"));
        Assert.False(music.talkFlag);
        Assert.True(Shows(face, 0, 0));
    }

    [Fact]
    public void FacesBlinkAgainAndAgainOnTheirOwn()
    {
        Engine.Reset();
        // Three blinkers: a FaceController, an Eyes object whose child 1 is the closed state, and
        // a BlinkSingle whose eyes each carry a hidden Lid.
        FaceController face = Face("Face");
        Transform eyes = Scenes.Object("Eyes", null, typeof(Eyes)).transform;
        Scenes.Object("Open", eyes);
        Scenes.Object("Closed", eyes);
        Transform single = Scenes.Object("Single", null, typeof(BlinkSingle)).transform;
        for (int i = 0; i < 2; i++)
        {
            Scenes.Object("Lid", Scenes.Object("Eye" + i, single, typeof(SpriteRenderer)).transform).SetActive(false);
        }
        // Closed means: the blink object on and the eye sets off; Closed on and Open off; Eye1's
        // Lid on and its renderer off. Only Eye1 is read for BlinkSingle.
        Func<bool>[] closed =
        {
            () => face.blink.activeSelf && !face.eyeSets.gameObject.activeSelf,
            () => eyes.GetChild(1).gameObject.activeSelf && !eyes.GetChild(0).gameObject.activeSelf,
            () => single.GetChild(1).GetChild(0).gameObject.activeSelf && !single.GetChild(1).GetComponent<SpriteRenderer>().enabled,
        };
        // Over 12 s each blinker closes 4 to 8 times, for 0.1 s (6 frames) each time.
        int[] blinks = new int[3], closedFrames = new int[3];
        bool[] was = new bool[3];
        while (Time.realtimeSinceStartup < 12)
        {
            Engine.Step();
            for (int i = 0; i < 3; i++)
            {
                // A blink is counted on the step its state turns closed, and closedFrames counts
                // every closed step; requiring 6 closed steps per blink means no closure is merged
                // with another or cut short.
                blinks[i] += closed[i]() && !was[i] ? 1 : 0;
                closedFrames[i] += closed[i]() ? 1 : 0;
                was[i] = closed[i]();
            }
        }
        for (int i = 0; i < 3; i++)
        {
            Assert.InRange(blinks[i], 4, 8);
            Assert.Equal(6 * blinks[i], closedFrames[i]);
        }
    }

    [Fact]
    public void MeetingVisitsEachPointInTurnAndKeysSteerIt()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("Sound", 1);
        GameObject camera = Scenes.Object("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(OtherSounds), typeof(LittlesMeeting));
        Camera view = camera.GetComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        // The start view is orthographic size 7.68 at the origin, which the wide checks compare
        // against.
        view.orthographicSize = 7.68f;
        camera.GetComponent<OtherSounds>().sounds = new[] { Scenes.Clip("Hello", 3), Scenes.Clip("Littles", 1) };
        LittlesMeeting meeting = camera.GetComponent<LittlesMeeting>();
        meeting.moveSpeed = meeting.zoomSpeed = 2;
        meeting.points = Scenes.Object("Points").transform;
        meeting.faceControllers = new FaceController[4];
        for (int i = 0; i < 5; i++)
        {
            // Points run from x = -6 to 6 in steps of 3, alternately at y = 3 and -3, on the
            // camera's z, so Point4 is at (6, 3, -10); points 0 to 3 get a face each, point 4
            // none.
            Scenes.Object("Point" + i, meeting.points).transform.position = new Vector3(3 * i - 6, i % 2 == 0 ? 3 : -3, -10);
            if (i < 4)
            {
                meeting.faceControllers[i] = Face("Face" + i);
            }
        }
        Vector3 wide = new Vector3(0, 0, -10);

        // During the opening overview T steers the camera to the last point and Space back out.
        KeyCode[] keys = { KeyCode.T, KeyCode.Space };
        for (int k = 0; k < 2; k++)
        {
            // T pressed at 0.5 s brings the camera within 0.5 of Point4 at size 5.5 to 5.7 by 2.3
            // s; Space pressed at 2.4 s brings it back wide at size 7.4 to 7.68 by 4.2 s.
            RunTo(0.5f + 1.9f * k);
            Input.keysHeld.Add(keys[k]);
            Engine.Step();
            Input.keysHeld.Clear();
            RunTo(2.3f + 1.9f * k);
            Assert.True(Near(camera.transform.position, k == 0 ? meeting.points.GetChild(4).position : wide, 0.5f));
            Assert.InRange(view.orthographicSize, k == 0 ? 5.5f : 7.4f, k == 0 ? 5.7f : 7.68f);
        }
        Assert.Equal("Hello", camera.GetComponent<AudioSource>().clip.name);

        for (int i = 0; i < 5; i++)
        {
            // The tour gives each point a 5 s slot from 4.4 s: 2.9 s in, the camera rests on point
            // i at size 5.5 to 5.52, and 4.9 s in it is back wide, so for point 2 at 11.3 s and
            // 13.3 s. Faces of points already visited show eye set 1 and mouth 1, the others their
            // start expression.
            RunTo(4.4f + 5 * i + 2.9f);
            Assert.True(Near(camera.transform.position, meeting.points.GetChild(i).position, 0.1f));
            Assert.InRange(view.orthographicSize, 5.5f, 5.52f);
            for (int j = 0; j < 4; j++)
            {
                Assert.True(Shows(meeting.faceControllers[j], j < i ? 1 : 0, j < i ? 1 : 0));
            }
            RunTo(4.4f + 5 * i + 4.9f);
            Assert.True(Near(camera.transform.position, wide, 0.2f));
            Assert.InRange(view.orthographicSize, 7.6f, 7.68f);
        }
        // Littles is the clip loaded by the end of the tour, after Hello in the opening.
        Assert.Equal("Littles", camera.GetComponent<AudioSource>().clip.name);
    }

    // Positions of every active object of that name (renaming each one found).
    static List<Vector3> Collect(string name)
    {
        List<Vector3> found = new List<Vector3>();
        // Renaming each found object to Counted stops GameObject.Find returning it again, so the
        // loop ends after every active match, and a second Collect for the same name finds none of
        // them.
        for (GameObject go = GameObject.Find(name); go != null; go = GameObject.Find(name))
        {
            go.name = "Counted";
            found.Add(go.transform.position);
        }
        return found;
    }

    [Fact]
    public void SmallHelpersPlaceFollowMarkAndFade()
    {
        Engine.Reset();
        Example example = Scenes.Object("Example", null, typeof(Example)).GetComponent<Example>();
        example.transform.position = new Vector3(2, 1, 0);
        example.prefab = Engine.Prefab(Scenes.Object("Dot"));
        MotionHandler motion = Scenes.Object("Main Camera", null, typeof(Camera), typeof(MotionHandler)).GetComponent<MotionHandler>();
        motion.transform.position = new Vector3(0, 0, -10);
        motion.thresholdDistance = 0.3f;
        motion.dotPositionThreshold = 0.05f;
        motion.checkedVertexDistance = 3;
        // Clones are later found by their "(Clone)" names: stroke dots, vertex marks and turn
        // marks.
        motion.dotObject = Engine.Prefab(Scenes.Object("StrokeDot"));
        motion.vertexDotObject = Engine.Prefab(Scenes.Object("Vertex"));
        motion.vertexDotObjectH = Engine.Prefab(Scenes.Object("VertexH"));
        Transform bone = Scenes.Object("Bone").transform;
        bone.localPosition = new Vector3(1, 2, 0);
        bone.localRotation = Quaternion.Euler(0, 0, 30);
        // Copy sits under Rig and follows Bone, placed at (1, 2, 0) and turned 30 degrees about z.
        Transform copy = Scenes.Object("Copy", Scenes.Object("Rig").transform, typeof(EditModeObject)).transform;
        copy.GetComponent<EditModeObject>().connectedBone = bone;
        SpriteRenderer fadingIn = Scenes.Object("Moveto", null, typeof(SpriteRenderer), typeof(Moveto)).GetComponent<SpriteRenderer>();
        SpriteRenderer sprite = Scenes.Object("SpriteFade", null, typeof(SpriteRenderer), typeof(SpriteFade)).GetComponent<SpriteRenderer>();
        sprite.color = new Color(1, 0.5f, 0, 1);
        Image image = Scenes.Object("ImageFade", null, typeof(Image), typeof(FadeInOutScript)).GetComponent<Image>();
        SpriteRenderer faded = Scenes.Object("SpriteInOut", null, typeof(SpriteRenderer), typeof(FadeInOutScript)).GetComponent<SpriteRenderer>();
        Engine.Step();

        // Example: 36 clones on a circle of radius 1 around it, 0 degrees straight above, clockwise.
        Transform clones = GameObject.Find("New Game Object").transform;
        // 36 clones around the circle lie 10 degrees apart, so child 9 is 90 degrees clockwise
        // from the top, at (2 + 1, 1, 0).
        Assert.Equal(36, clones.childCount);
        Assert.True(Near(clones.GetChild(0).position, new Vector3(2, 2, 0), 1e-4f));
        Assert.True(Near(clones.GetChild(9).position, new Vector3(3, 1, 0), 1e-4f));

        // EditModeObject copies its bone's local pose every frame.
        bone.localScale = new Vector3(2, 2, 1);
        // The scale is changed after the first copy, so equality after one more step shows the
        // pose is copied again, not kept from the start.
        Engine.Step();
        Assert.True(copy.localPosition == bone.localPosition && copy.localScale == bone.localScale);
        Assert.Equal(bone.localRotation, copy.localRotation);

        // MotionHandler: a stroke right then down is marked at its start and at the turn only.
        sprite.GetComponent<SpriteFade>().StartFade(0, 2);
        // These fades start just before the stroke, so they run through the same 61 steps as the
        // stroke.
        image.GetComponent<FadeInOutScript>().StartFade(0, 2);
        faded.GetComponent<FadeInOutScript>().StartFade(0, 4);
        // The mouse starts at (300, 500), moves 10 px per step, 30 steps right to (600, 500) and
        // 30 steps down, and is released for the last step.
        Input.mousePosition = new Vector3(300, 500, 0);
        Input.mouseHeld = true;
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            Input.mousePosition += i < 30 ? new Vector3(10, 0, 0) : new Vector3(0, -10, 0);
        }
        Input.mouseHeld = false;
        Engine.Step();
        // Screen points are turned to world at depth 10, the z = 0 plane for a camera at z = -10;
        // the start vertex must match to 1e-3, the corner only within 0.5.
        Vector3 start = motion.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(300, 500, 10));
        Vector3 corner = motion.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(600, 500, 10));
        List<Vector3> vertices = Collect("Vertex(Clone)");
        List<Vector3> turns = Collect("VertexH(Clone)");
        Assert.Equal(2, vertices.Count);
        Assert.True(Near(vertices[0], start, 1e-3f) && Near(vertices[1], corner, 0.5f));
        Assert.True(turns.Count == 1 && Near(turns[0], corner, 0.5f));

        // One second into the fades: SpriteFade halfway over 2 s keeping its colour, FadeInOutScript
        // (Image and SpriteRenderer) done, Moveto still transparent; it shows fully within 8 s.
        Assert.Equal(0.5f, sprite.color.a, 0.02f);
        // RGB stays at (1, 0.5, 0) while only alpha falls.
        Assert.Equal(new Color(1, 0.5f, 0, sprite.color.a), sprite.color);
        Assert.True(image.color.a == 0 && faded.color.a == 0 && fadingIn.color.a == 0);
        // After 1.1 s more the SpriteFade alpha is 0; Moveto is partly visible 3.5 s later and
        // fully opaque 3 s after that.
        Engine.Run(1.1f);
        Assert.Equal(0, sprite.color.a);
        Engine.Run(3.5f);
        Assert.InRange(fadingIn.color.a, 0.05f, 0.95f);
        Engine.Run(3);
        Assert.Equal(1, fadingIn.color.a);
    }
}
