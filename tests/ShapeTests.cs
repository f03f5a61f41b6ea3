/*
 * Builds a level in code, drives it frame by frame through the mouse and key fields on Input, and
 * checks how drawn shapes become element tokens and what those tokens do to obstacles. StartLevel
 * loads a menu scene, then a level scene whose setup is Level. Level fills the drawing, paths,
 * touch and obstacles fields, and the menu callback stores soundAndMusic. Every test therefore
 * calls StartLevel before anything else. Stroke, Hand, Round, Points and Line feed mouse positions
 * one Engine.Step at a time. Drop and Spawn skip the drawing and hand a token over directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using E = Element.ElementType;
using Kind = BlockObject.BlockObjectTypes;

/// <summary>
/// Shape drawing and elements on obstacles, in a level joined as the game's levels are: the
/// drawing camera, the score labels, the element tokens and an obstacle of each kind.
/// </summary>
public class ShapeTests
{
    /// <summary>
    /// Each mask below is 1 shifted by one of these layers, so TokenLayer 10 gives 1024. The token
    /// colliders and obstacles are put on these same layers.
    /// </summary>
    const int DotLayer = 8, PatternLayer = 9, TokenLayer = 10, ObstacleLayer = 11;
    /// <summary>
    /// The order matters: index i lines up with recognizer.sampleCounts and the elements array in
    /// Level. For example, index 3 pairs Rectangle with a sample count of 2 and with Cloud. The
    /// lowercase names must also match public fields on PathController.
    /// </summary>
    static readonly string[] Shapes = { "Circle", "Diamond", "Pentagon", "Rectangle", "Square", "Triangle" };

    GameObject soundAndMusic;
    MousePositionToTexture drawing;
    PathController paths;
    ElementalTouchController touch;
    /// <summary>
    /// Filled by Obstacle and keyed by the name passed to it; a repeated name replaces the earlier
    /// entry. xUnit builds a new instance for each test, so the dictionary starts empty every time.
    /// </summary>
    Dictionary<string, Transform> obstacles = new Dictionary<string, Transform>();

    /// <summary>
    /// The obstacle's children get indices in the order given in children. Add, Get and the tests
    /// use those indices, so Cloud's "Top" is child 2.
    /// </summary>
    Transform Obstacle(string name, Kind kind, float x, float y, params string[] children)
    {
        Transform t = Place(name, x, y);
        t.gameObject.layer = ObstacleLayer;
        t.gameObject.AddComponent<SpriteRenderer>();
        t.gameObject.AddComponent<CircleCollider2D>();
        t.gameObject.AddComponent<BlockObject>().blockObjectType = kind;
        foreach (string child in children)
        {
            Scenes.Object(child, t, typeof(SpriteRenderer));
        }
        return obstacles[name] = t;
    }

    static Transform Place(string name, float x, float y)
    {
        Transform t = Scenes.Object(name).transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    static T Add<T>(Transform parent, int child) where T : Component
    {
        return parent.GetChild(child).gameObject.AddComponent<T>();
    }

    static T Get<T>(Transform parent, int child)
    {
        return parent.GetChild(child).GetComponent<T>();
    }

    void Level()
    {
        // The recognizer, the drawing and both controllers sit on the main camera. Touch starts
        // disabled, so a test begins in drawing mode, and the tests check that drawing.isActive
        // and touch.enabled swap.
        GameObject camera = Scenes.Object("Main Camera", null, typeof(Camera), typeof(MousePositionToTexture), typeof(PathRecognizer), typeof(PathController), typeof(ElementalTouchController));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        drawing = camera.GetComponent<MousePositionToTexture>();
        paths = camera.GetComponent<PathController>();
        touch = camera.GetComponent<ElementalTouchController>();
        touch.enabled = false;
        touch.elementalMask = 1 << TokenLayer;
        touch.obstacleMask = 1 << ObstacleLayer;

        PathRecognizer recognizer = camera.GetComponent<PathRecognizer>();
        recognizer.shapes = Shapes;
        recognizer.sampleCounts = new[] { 1, 1, 1, 2, 1, 1 };
        recognizer.dotMask = 1 << DotLayer;
        recognizer.patternMask = 1 << PatternLayer;
        recognizer.checkPosition = Place("CheckPosition", 100, 0);
        recognizer.otherPosition = Place("OtherPosition", 200, 0);

        drawing.controller = recognizer;
        drawing.isActive = true;
        // ScreenAt maps 76.8 px to one world unit, so 0.25 units is 19.2 px. Line's 24 px steps,
        // at 0.3125 units, each pass this threshold.
        drawing.thresholdDistance = 0.25f;
        drawing.marker = Scenes.Object("Marker", null, typeof(TrailRenderer));
        drawing.dot = Scenes.Object("Dot", null, typeof(SpriteRenderer), typeof(CircleCollider2D));
        drawing.dot.layer = DotLayer;
        drawing.dot.GetComponent<CircleCollider2D>().radius = 0.05f;
        Engine.Prefab(drawing.dot);
        drawing.spritePack = Scenes.Object("Corners").transform;
        for (int i = 0; i < 4; i++)
        {
            Scenes.Object("Corner", drawing.spritePack, typeof(SpriteRenderer));
        }
        Transform canvas = Scenes.Object("Canvas", null, typeof(Canvas)).transform;
        E[] elements = { E.Water, E.Ice, E.Soil, E.Cloud, E.Rock, E.Fire };
        for (int i = 0; i < Shapes.Length; i++)
        {
            // Each shape gets a canvas child with an Image and a "Label" Text below it. Label and
            // Score read that Text.
            Scenes.Object("Label", Scenes.Object(Shapes[i], canvas, typeof(Image)).transform, typeof(Text));
            GameObject token = Scenes.Object(Shapes[i].ToLower(), null, typeof(Element));
            token.GetComponent<Element>().elementType = elements[i];
            // The Touch collider is on TokenLayer, which matches touch.elementalMask, so pressing
            // the token at the screen's centre finds it.
            Scenes.Object("Touch", token.transform, typeof(CircleCollider2D)).layer = TokenLayer;
            // Type.GetField returns null for a name PathController lacks, and SetValue would then
            // throw. Each lowercase shape name must therefore be a field there.
            typeof(PathController).GetField(token.name).SetValue(paths, Engine.Prefab(token));
        }
        // The mask starts fully transparent. The first test expects alpha 0.5 while a token is out
        // and 0 after it is gone.
        Scenes.Object("BlackMask", null, typeof(SpriteRenderer), typeof(FadeInOutScript)).GetComponent<SpriteRenderer>().color = Color.clear;

        Transform cloud = Obstacle("Cloud", Kind.Cloud, -5, 3, "Lift", "Puff", "Top", "Wind");
        // WindMovement on Lift aims at Top, which sits 3 units up. After a cloud token lands, the
        // test expects Lift above 0.5 and Wind active.
        Add<WindMovement>(cloud, 0).targetPoint = cloud.GetChild(2);
        Add<Rigidbody2D>(cloud, 0);
        Add<PolygonCollider2D>(cloud, 0);
        cloud.GetChild(2).localPosition = new Vector3(0, 3, 0);
        cloud.GetChild(3).gameObject.SetActive(false);
        // Ice and Soil2 get the same children: Inner (index 0) with a disabled box collider and a
        // transparent Grass, and Edge (index 1). Their test expects these to turn visible and
        // solid.
        foreach (Transform block in new[] { Obstacle("Ice", Kind.Ice, 0, 3, "Inner", "Edge"), Obstacle("Soil2", Kind.Soil, 5, 3, "Inner", "Edge") })
        {
            block.GetComponent<BlockObject>().innerObject = block.GetChild(0).gameObject;
            Add<BoxCollider2D>(block, 0).enabled = false;
            Add<EdgeCollider2D>(block, 1);
            Scenes.Object("Grass", block.GetChild(0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = Color.clear;
        }
        Transform rock = Obstacle("BridgeBlock", Kind.Rock, -5, -3, "Rock", "Bridge", "Dust");
        // The bridge child starts hidden at scale (2, 1, 1). After the effect, its test expects it
        // shown, still at that scale, then moved to local y -7 and faded out.
        Add<SpriteFadeController>(rock, 0).spriteList = new[] { new Sprite { name = "rock" }, new Sprite { name = "rubble" } };
        Get<SpriteFadeController>(rock, 0).enabled = false;
        Add<EdgeCollider2D>(rock, 0);
        Add<ParticleSystem>(rock, 2);
        rock.GetChild(1).localScale = new Vector3(2, 1, 1);
        rock.GetChild(1).gameObject.SetActive(false);
        // The fade controller sits on the Water root, not on Stream, and starts disabled. The test
        // reads the root's sprite, expecting the last of the three sprites after 0.7 s.
        SpriteFadeController waves = Obstacle("Water", Kind.Water, 0, -3, "Stream").gameObject.AddComponent<SpriteFadeController>();
        waves.spriteList = new[] { new Sprite { name = "w0" }, new Sprite { name = "w1" }, new Sprite { name = "w2" } };
        waves.fadeSpeed = 0.5f;
        waves.enabled = false;
        Add<CircleCollider2D>(waves.transform, 0).enabled = false;
        Transform fire = Obstacle("Fire", Kind.Fire, 5, -3, "Flame", "Smoke");
        Add<ParticleSystem>(fire, 1).gameObject.SetActive(false);
        // Bomb is a Fire-kind obstacle with children Blast (0), Body (1) and Fuse (2), and the
        // Fuse holds two unlit Sparks.
        Transform bomb = Obstacle("Bomb", Kind.Fire, 5, 0, "Blast", "Body", "Fuse");
        Add<ParticleSystem>(bomb, 0);
        Scenes.Object("Burnt", bomb.GetChild(1), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite { name = "burnt" };
        Scenes.Object("Spark", bomb.GetChild(2)).SetActive(false);
        Scenes.Object("Spark", bomb.GetChild(2)).SetActive(false);
    }

    // The menu first, for the persistent "S&amp;M" object and the sound setting, then the level.
    void StartLevel()
    {
        Engine.Reset();
        SceneManager.AddScene("Menu", () => { soundAndMusic = Scenes.Menu(); });
        SceneManager.AddScene("Level1", Level);
        Application.LoadLevel("Menu");
        // Runs 2/60 of a second between loads, so the menu's setup has run before the level
        // replaces it.
        Engine.Run(2f / 60);
        Application.LoadLevel("Level1");
        Engine.Run(2f / 60);
    }

    static Vector2 ScreenAt(float x, float y)
    {
        // Assumes a 1024×768 screen centred on the camera at the origin. World (5, -3) becomes
        // (896, 153.6).
        return new Vector2(512 + x * 76.8f, 384 + y * 76.8f);
    }

    static void Stroke(IEnumerable<Vector2> points)
    {
        // One Engine.Step per point while held, then a released step, so the controller sees the
        // whole stroke and then the release.
        Input.mouseHeld = true;
        foreach (Vector2 p in points)
        {
            Input.mousePosition = p;
            Engine.Step();
        }
        Input.mouseHeld = false;
        Engine.Step();
    }

    // Through the corners (back to the first when closed), a point every 8 px, wobbling as a hand does.
    static List<Vector2> Hand(bool closed, params Vector2[] corners)
    {
        List<Vector2> points = new List<Vector2>();
        // An open path stops one edge early, so it does not wrap from the last corner back to the
        // first.
        for (int i = 0; i < corners.Length - (closed ? 0 : 1); i++)
        {
            Vector2 a = corners[i], b = corners[(i + 1) % corners.Length];
            // For a 300 px edge, 300/8 = 37.5 truncates to 37, plus 1 gives 38 points about 7.9 px
            // apart.
            int steps = (int)(Vector2.Distance(a, b) / 8) + 1;
            for (int j = 0; j < steps; j++)
            {
                // The 3 px wobble is keyed to the running point count, so it continues smoothly
                // across corners.
                points.Add(a + (b - a) * ((float)j / steps) + new Vector2(Mathf.Sin(points.Count * 0.3f), Mathf.Cos(points.Count * 0.23f)) * 3);
            }
        }
        // The end point is added exactly, with no wobble.
        points.Add(corners[closed ? 0 : corners.Length - 1]);
        return points;
    }

    // |x|^power + |y|^power = 1 around the screen's centre: power 2 is a circle, 4 a rounded square.
    static Vector2[] Round(float power)
    {
        // Maps each unit-circle coordinate c to sign(c)·|c|^(2/power)·150 px. At 45° the result is
        // 106 px for power 2 and 126 px for power 4, which pushes the shape toward the corners.
        System.Func<float, float> bend = c => System.Math.Sign(c) * Mathf.Pow(Mathf.Abs(c), 2 / power) * 150;
        // 48 points, one every 7.5°, around (512, 384).
        return Enumerable.Range(0, 48).Select(i => i * Mathf.PI / 24).Select(a => new Vector2(512 + bend(Mathf.Cos(a)), 384 + bend(Mathf.Sin(a)))).ToArray();
    }

    static Vector2[] Points(params float[] xy)
    {
        // Reads the values as x, y pairs; integer division drops an odd trailing value.
        return Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
    }

    // The press and the first held frame add no point, then each frame moves 24 px, past the threshold.
    static IEnumerable<Vector2> Line(float start, int points)
    {
        // Line(300, 10) gives x = 300, 300, 324, …, 540, which is 12 positions at y 400.
        return new[] { 0, 0 }.Concat(Enumerable.Range(1, points)).Select(i => new Vector2(start + i * 24, 400));
    }

    static string Label(string shape)
    {
        return GameObject.Find("Canvas").transform.Find(shape).GetComponentInChildren<Text>().text;
    }

    static float Score(string shape)
    {
        // Drops the first character, the "%" seen on the labels. An empty label makes Substring(1)
        // throw.
        return float.Parse(Label(shape).Substring(1));
    }

    // Presses the token at the screen's centre, drags it to a world point and lets go there.
    GameObject Drop(float x, float y)
    {
        // The token is taken before the drag, so the caller still holds it after the token is
        // destroyed.
        GameObject token = paths.currentShape;
        Input.mousePosition = ScreenAt(0, 0);
        Input.mouseHeld = true;
        Engine.Step();
        Input.mousePosition = ScreenAt(x, y);
        Engine.Step();
        // Checks that the token follows the held mouse to the exact world point before release.
        Assert.Equal(new Vector2(x, y), (Vector2)token.transform.position);
        Input.mouseHeld = false;
        Engine.Step();
        return token;
    }

    // The recognizer's hand-over with a clear winner; the token grows.
    void Spawn(string shape)
    {
        // Hands over ratios directly, 90 for the wanted shape against 0, skipping the drawing. Two
        // seconds let the token finish growing.
        paths.SetAllRatios(new List<Ratio> { new Ratio(shape, 90), new Ratio("", 0) });
        Engine.Run(2);
    }

    string Sound()
    {
        // Child 1 of the menu's persistent object holds the AudioSource, and its clip name shows
        // the last sound played.
        AudioClip clip = soundAndMusic.transform.GetChild(1).GetComponent<AudioSource>().clip;
        return clip == null ? null : clip.name;
    }

    static float Alpha(Transform t)
    {
        return t.GetComponent<SpriteRenderer>().color.a;
    }

    [Fact]
    public void DrawnCircleTriangleSquareAndTallRectangleSpawnTheirToken()
    {
        StartLevel();
        Dictionary<string, Vector2[]> drawn = new Dictionary<string, Vector2[]>
        {
            { "Circle", Round(2) },
            { "Triangle", Points(362, 290, 662, 290, 512, 550) },
            { "Square", Points(372, 244, 652, 244, 652, 524, 372, 524) },
            { "Rectangle", Points(437, 234, 587, 234, 587, 534, 437, 534) },
        };
        Transform mask = GameObject.Find("BlackMask").transform;
        foreach (KeyValuePair<string, Vector2[]> shape in drawn)
        {
            Stroke(Hand(true, shape.Value));
            Assert.Equal(shape.Key.ToLower() + "(Clone)", paths.currentShape.name);
            // Every other shape must score more than 5 below the drawn one.
            Assert.All(Shapes.Where(s => s != shape.Key), s => Assert.True(Score(shape.Key) - Score(s) > 5));
            Assert.True(touch.enabled && !drawing.isActive);
            Engine.Run(2);
            Assert.Equal(Vector3.one * 0.5f, paths.currentShape.transform.localScale);
            Assert.Equal(0.5f, Alpha(mask), 3);

            // The water token lands on the fire, the others on nothing: it shrinks away and drawing resumes.
            GameObject token = shape.Key == "Circle" ? Drop(5, -3) : Drop(-2.5f, 0);
            Engine.Run(0.6f);
            // Unity's == makes a destroyed object compare equal to null.
            Assert.True(token == null);
            Assert.Equal(0, Alpha(mask));
            Assert.True(drawing.isActive && !touch.enabled);
        }
        // The water token dropped on the fire played nothing and lit no smoke.
        Assert.Null(Sound());
        Assert.False(obstacles["Fire"].GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void ShortStrokeScribbleAndUnclearShapeSpawnNothing()
    {
        StartLevel();
        // Ten steps are not enough to start a stroke, while eleven are enough to show the finger
        // and the "%" scores.
        Stroke(Line(300, 10));
        Assert.Null(GameObject.Find("Finger"));
        Assert.All(Shapes, s => Assert.Equal("", Label(s)));
        Stroke(Line(540, 11));
        Assert.NotNull(GameObject.Find("Finger"));
        Assert.All(Shapes, s => Assert.StartsWith("%", Label(s)));

        Stroke(Hand(false, Points(362, 234, 412, 534, 462, 234, 512, 534, 562, 234, 612, 534)));
        Assert.All(Shapes, s => Assert.True(Score(s) < 60));
        Stroke(Hand(true, Round(4)));
        // A rounded square scores well as both circle and square, within 5 of each other, so no
        // token is spawned.
        Assert.True(Score("Circle") > 60 && Score("Square") > 60 && System.Math.Abs(Score("Circle") - Score("Square")) <= 5);

        Assert.Null(paths.currentShape);
        Assert.True(drawing.isActive && !touch.enabled);
    }

    [Fact]
    public void TokenOnItsObstacleDoesThatObstaclesEffect()
    {
        StartLevel();
        Transform cloud = obstacles["Cloud"];
        Spawn("Rectangle");
        // Each drop below runs on the same level state. Sound() returns the latest clip, so each
        // sound check must follow its own drop.
        Drop(-5, 3);
        Engine.Run(1);
        Assert.True(cloud.GetChild(0).localPosition.y > 0.5f);
        Assert.True(cloud.GetChild(3).gameObject.activeSelf);

        foreach (string name in new[] { "Ice", "Soil2" })
        {
            Transform block = obstacles[name], inner = block.GetChild(0);
            Spawn(name == "Ice" ? "Diamond" : "Pentagon");
            Drop(block.position.x, 3);
            Assert.Equal(name == "Ice" ? "Ice" : "Soil", Sound());
            Engine.Run(1.5f);
            Assert.True(Alpha(inner) == 1 && Alpha(inner.GetChild(0)) == 1);
            Assert.True(inner.GetComponent<BoxCollider2D>().enabled);
            Assert.False(block.GetComponent<CircleCollider2D>().enabled || Get<EdgeCollider2D>(block, 1).enabled);
        }

        Transform rock = obstacles["BridgeBlock"];
        Spawn("Square");
        Drop(-5, -3);
        Engine.Run(0.6f);
        Assert.True(rock.GetChild(1).gameObject.activeSelf);
        Assert.Equal(new Vector3(2, 1, 1), rock.GetChild(1).localScale);
        Engine.Run(0.5f);
        Assert.Equal("Bridge", Sound());
        Assert.True(Get<ParticleSystem>(rock, 2).isPlaying && Get<SpriteFadeController>(rock, 0).enabled);
        Assert.False(Get<EdgeCollider2D>(rock, 0).enabled);
        Engine.Run(1.8f);
        Assert.Equal(-7, rock.GetChild(1).localPosition.y, 3);
        Assert.Equal(0, Alpha(rock.GetChild(1)));

        Transform water = obstacles["Water"];
        Spawn("Circle");
        Drop(0, -3);
        Assert.Equal("Water", Sound());
        Assert.True(Get<CircleCollider2D>(water, 0).enabled);
        Engine.Run(0.7f);
        // After 0.7 s at a fadeSpeed of 0.5, the last sprite, w2, is showing.
        Assert.Equal("w2", water.GetComponent<SpriteRenderer>().sprite.name);

        Transform fire = obstacles["Fire"];
        Spawn("Triangle");
        Drop(5, -3);
        Assert.Equal("Fire", Sound());
        Assert.True(Get<ParticleSystem>(fire, 1).isPlaying);
        Engine.Run(2.1f);
        Assert.True(fire == null);

        Transform bomb = obstacles["Bomb"], blast = bomb.GetChild(0);
        Spawn("Triangle");
        Drop(5, 0);
        Assert.All(bomb.GetChild(2).Cast<Transform>(), spark => Assert.True(spark.gameObject.activeSelf));
        Engine.Run(2.6f);
        Assert.Equal("Bomb", Sound());
        Assert.NotEqual(0, Camera.main.transform.position.y);
        // Blast has been detached from the bomb, so GetChild(0) on the bomb now returns Body.
        Assert.True(blast.GetComponent<ParticleSystem>().isPlaying && blast.parent == null);
        Assert.Equal("burnt", Get<SpriteRenderer>(bomb, 0).sprite.name);
        Engine.Run(0.5f);
        // The bomb is destroyed, while the detached blast survives it.
        Assert.True(bomb == null && blast != null);
    }

    [Fact]
    public void EscapeActivatesTheNamedObstacles()
    {
        StartLevel();
        // A single frame with Escape held must trigger the Ice, Soil2, BridgeBlock and Bomb
        // effects, but not those of Water or Fire.
        Input.keysHeld.Add(KeyCode.Escape);
        Engine.Step();
        Assert.False(obstacles["Ice"].GetComponent<CircleCollider2D>().enabled || obstacles["Soil2"].GetComponent<CircleCollider2D>().enabled);
        Assert.True(obstacles["BridgeBlock"].GetChild(1).gameObject.activeSelf);
        Assert.True(obstacles["Bomb"].GetChild(2).GetChild(0).gameObject.activeSelf);
        Assert.False(obstacles["Water"].GetComponent<SpriteFadeController>().enabled || obstacles["Fire"].GetChild(1).gameObject.activeSelf);
    }
}
