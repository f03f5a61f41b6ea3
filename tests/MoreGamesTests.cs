/*
 * Tests the more-games feed, the rate-us prompt and the radial level list on the simulated engine,
 * with real HTTP served by a local TcpListener. Server answers each connection on a background
 * task with a file from its dictionary chosen by request path, and records each requested URL;
 * installed as HttpClient.DefaultProxy, it also receives requests meant for other hosts. Downloads
 * finish in wall-clock time while frames are simulated, so StepUntil steps and sleeps until a
 * condition holds or a time limit passes. The rate-us tests drive the controller directly, and the
 * radial test also feeds pointer input through Pointer, which maps world positions to screen
 * pixels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// More games (feed and icons from a listener on 127.0.0.1), rate us, radial level list.
/// </summary>
public class MoreGamesTests
{
    // Answers GET requests on 127.0.0.1 from files by path (404 otherwise), as a proxy too.
    sealed class Server : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; url is built from the bound port after Start.
        /// </summary>
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        List<string> served = new List<string>();
        public string url;

        public Server()
        {
            listener.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener makes the pending accept throw, which ends this loop through
            // the catch; each client is answered on its own task so a slow reply does not block
            // the next accept.
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(); } catch { return; }
                    _ = Task.Run(() => Answer(client));
                }
            });
        }

        void Answer(TcpClient client)
        {
            using (client)
            {
                StreamReader reader = new StreamReader(client.GetStream());
                // The request line's second token is resolved against url: a path like /feed.json
                // becomes a URL on the listener, while a proxied absolute URL keeps its own host;
                // only AbsolutePath picks the file.
                Uri target = new Uri(new Uri(url), reader.ReadLine().Split(' ')[1]);
                // Reads the headers up to the blank line and ignores them.
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                byte[] body;
                // An unknown path gets 404 with an empty body.
                string status = files.TryGetValue(target.AbsolutePath, out body) ? "200 OK" : "404 Not Found";
                body = body ?? new byte[0];
                // Content-Length plus Connection: close tells the client where the body ends;
                // disposing the client closes the connection.
                client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                client.GetStream().Write(body);
                // Recorded after the response is written, so Served turns true only once an answer
                // has gone out.
                lock (served) { served.Add(target.ToString()); }
            }
        }

        /// <summary>
        /// Matches on the URL's ending, so "/missing.png" finds the local icon request and a full
        /// address finds a proxied one; the lock guards against Answer tasks adding at the same
        /// time.
        /// </summary>
        public bool Served(string address) { lock (served) { return served.Exists(s => s.EndsWith(address)); } }

        public void Dispose() { listener.Stop(); }
    }

    /// <summary>
    /// A 33-byte array: a fixed 16-byte prefix, then width and height written big-endian at offsets
    /// 16 and 20, the rest zero; the feed test expects loaded sprites to take these sizes.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        byte[] png = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(png, 0);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), width);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), height);
        return png;
    }

    // Simulated frames outrun real HTTP: steps until the condition holds or the real-time limit passes.
    static bool StepUntil(Func<bool> condition, double seconds = 5)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed.TotalSeconds < seconds)
        {
            Engine.Step();
            Thread.Sleep(1);
        }
        return condition();
    }

    static bool Shown(Transform t) { return t.GetComponent<Image>().enabled; }

    /// <summary>
    /// Set by MoreGamesScene on every load; feedUrl is read by the builder, so changing it before
    /// LoadLevel picks the feed.
    /// </summary>
    string feedUrl;
    Transform panel, ownIcon, scrollPanel;
    Button moreGamesButton;

    void MoreGamesScene()
    {
        // The button template starts with its image hidden, and its Label child receives the
        // game's name.
        GameObject template = Scenes.Object("GameButton", null, typeof(Image), typeof(Button));
        template.GetComponent<Image>().enabled = false;
        Scenes.Object("Label", template.transform, typeof(Text));
        Transform canvas = Scenes.Object("Canvas", null, typeof(Canvas)).transform;
        panel = Scenes.Object("Panel", canvas).transform;
        GetMoreGames getMoreGames = Scenes.Object("MoreGames", canvas, typeof(GetMoreGames)).GetComponent<GetMoreGames>();
        getMoreGames.gameObjectButton = Engine.Prefab(template);
        getMoreGames.parentPanel = panel;
        getMoreGames.BundleURL = feedUrl;
        // The own icon starts hidden and is expected to show once the feed's first entry, Own, has
        // loaded its icon.
        ownIcon = Scenes.Object("OwnIcon", canvas, typeof(Image), typeof(MoreGamesButton)).transform;
        ownIcon.GetComponent<Image>().enabled = false;
        ownIcon.GetComponent<MoreGamesButton>().BundleURL = feedUrl;
        // The WebView button's interactable flag is expected to follow whether a connection could
        // be made.
        moreGamesButton = Scenes.Object("MoreGamesButton", canvas, typeof(Button), typeof(WebView)).GetComponent<Button>();
        moreGamesButton.GetComponent<WebView>().moreGameButton = moreGamesButton;
        scrollPanel = Scenes.Object("ScrollPanel", canvas, typeof(RectTransform), typeof(MoreGamesController)).transform;
        scrollPanel.GetComponent<MoreGamesController>().mainScrollPanel = (RectTransform)scrollPanel;
    }

    [Fact]
    public void MoreGamesListsOtherGamesWithIconsAndFollowsTheConnection()
    {
        // DefaultProxy is process-wide, so the original is kept and restored in finally.
        IWebProxy proxy = HttpClient.DefaultProxy;
        using (Server server = new Server())
        {
            try
            {
                server.files["/"] = Encoding.UTF8.GetBytes("<html></html>");
                server.files["/own.png"] = Png(128, 128);
                server.files["/sky.png"] = Png(64, 32);
                // Doubled braces are literal JSON braces; {0} is the id, {1} the name, {2} the
                // bundle suffix and store path, {3} the icon file name. Sea Draw's icon,
                // missing.png, is not in files, so it gets 404.
                string game = "{{\"id\":\"{0}\",\"name\":\"{1}\",\"bundle\":\"com.example.{2}\",\"icon\":\"" + server.url + "/{3}.png\",\"ios\":\"ios/{2}\",\"android\":\"market://{2}\"}}";
                server.files["/feed.json"] = Encoding.UTF8.GetBytes("[" + string.Join(",", string.Format(game, 1, "Own", "game", "own"), string.Format(game, 2, "Sky Draw", "sky", "sky"), string.Format(game, 3, "Sea Draw", "sea", "missing")) + "]");
                // WebView's fixed http://www.google.com reaches the listener through the proxy setting.
                HttpClient.DefaultProxy = new WebProxy(server.url);
                Engine.Reset();
                Screen.width = 1920;
                Screen.height = 1080;
                SceneManager.AddScene("MoreGames", MoreGamesScene);
                feedUrl = server.url + "/feed.json";
                Application.LoadLevel("MoreGames");
                Engine.Step();
                // The scroll panel's bottom offset is set at start-up for a 1920×1080 screen.
                Assert.Equal(-422.6f, ((RectTransform)scrollPanel).offsetMin.y, 0.5f);

                // Own is not listed as a button, so two buttons remain; waiting for the
                // missing.png request makes sure the failed icon fetch has finished.
                Assert.True(StepUntil(() => panel.childCount == 2 && Shown(panel.GetChild(0)) && Shown(ownIcon) && moreGamesButton.interactable && server.Served("/missing.png")));
                // Half a second more for WebView's request to reach the listener.
                StepUntil(() => false, 0.5);
                Assert.True(server.Served("http://www.google.com/"));
                Assert.Equal("Sky Draw", panel.GetChild(0).GetChild(0).GetComponent<Text>().text);
                Assert.Equal("Sea Draw", panel.GetChild(1).GetChild(0).GetComponent<Text>().text);
                Sprite sky = panel.GetChild(0).GetComponent<Image>().sprite;
                Assert.Equal(new Vector2(64, 32), new Vector2(sky.rect.width, sky.rect.height));
                Assert.Equal(128, ownIcon.GetComponent<Image>().sprite.texture.width);
                // Sea Draw's image stays hidden after its 404, yet its button still opens its
                // android address.
                Assert.False(Shown(panel.GetChild(1)));
                panel.GetChild(1).GetComponent<Button>().onClick.Invoke();
                Assert.Equal("market://sea", Application.lastOpenedURL);
                panel.GetChild(0).GetComponent<Button>().onClick.Invoke();
                Assert.Equal("market://sky", Application.lastOpenedURL);

                // Offline: the proxy is a closed port and the feed is missing.
                TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
                // Starting and stopping a listener yields a port with nothing listening, so
                // proxied requests fail.
                closed.Start();
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
                closed.Stop();
                feedUrl = server.url + "/nofeed.json";
                Application.LoadLevel("MoreGames");
                Engine.Step();
                // After a second offline, the panel stays empty, the own icon hidden and the
                // button disabled.
                StepUntil(() => false, 1);
                Assert.Equal(0, panel.childCount);
                Assert.False(Shown(ownIcon));
                Assert.False(moreGamesButton.interactable);
            }
            finally
            {
                HttpClient.DefaultProxy = proxy;
            }
        }
    }

    Transform stars;

    /// <summary>
    /// The prompt opens after three events or, with withTime, after 5 s; Panel is child 1, starting
    /// at scale zero, and each star has an On image child.
    /// </summary>
    RateUsController LoadRateUs(bool withTime)
    {
        SceneManager.AddScene("Game", () =>
        {
            GameObject prompt = Scenes.Object("RateUs", null, typeof(Canvas));
            prompt.GetComponent<Canvas>().enabled = false;
            RateUsController rate = prompt.AddComponent<RateUsController>();
            rate.withTime = withTime;
            rate.rateCountLimit = 3;
            rate.rateTimeLimit = 5;
            Scenes.Object("Background", prompt.transform);
            Scenes.Object("Panel", prompt.transform).transform.localScale = Vector3.zero;
            rate.stars = stars = Scenes.Object("Stars", prompt.transform).transform;
            for (int i = 0; i < 5; i++)
            {
                Scenes.Object("On", Scenes.Object("Star" + i, stars).transform, typeof(Image));
            }
        });
        return Reload();
    }

    /// <summary>
    /// Two steps after the load, then the static instance is returned, so callers get the
    /// controller of the scene just built.
    /// </summary>
    static RateUsController Reload()
    {
        Application.LoadLevel("Game");
        Engine.Step();
        Engine.Step();
        return RateUsController.instance;
    }

    static bool Open(RateUsController rate) { return rate.GetComponent<Canvas>().enabled; }

    [Fact]
    public void RatePromptOpensAfterTheCountAndFourStarsOpenTheMarketOnce()
    {
        Engine.Reset();
        RateUsController rate = LoadRateUs(false);
        // The third event opens the prompt and pauses time; 1.3 s later the panel has reached
        // scale 0.5.
        rate.SetRateUsEvent();
        rate.SetRateUsEvent();
        Assert.False(Open(rate));
        rate.SetRateUsEvent();
        Assert.True(Open(rate));
        Assert.Equal(0, Time.timeScale);
        Engine.Run(1.3f);
        Assert.Equal(Vector3.one * 0.5f, rate.transform.GetChild(1).localScale);

        // SetStarValues(3) shows On for stars 0 to 3, four stars, which is enough for Rate to open
        // the store page.
        rate.SetStarValues(3);
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(i <= 3, stars.GetChild(i).GetChild(0).gameObject.activeSelf);
        }
        rate.Rate();
        Assert.Equal("market://details?id=com.example.game", Application.lastOpenedURL);
        // Closing takes under 0.4 s and resumes time.
        Engine.Run(0.4f);
        Assert.False(Open(rate));
        Assert.Equal(1, Time.timeScale);

        // After rating, five events in a fresh load open nothing.
        rate = Reload();
        for (int i = 0; i < 5; i++)
        {
            rate.SetRateUsEvent();
        }
        Assert.False(Open(rate));
    }

    [Fact]
    public void RateTimerOpensLaterResetsAndALowRatingOpensNothing()
    {
        Engine.Reset();
        RateUsController rate = LoadRateUs(true);
        // The timer opens the prompt between 4.9 and 5.1 s.
        Engine.Run(4.9f);
        Assert.False(Open(rate));
        Engine.Run(0.2f);
        Assert.True(Open(rate));
        // Later resets RateUsTimer to 0, and 6 s more do not reopen the prompt in this load.
        rate.Later();
        Assert.Equal(0, PlayerPrefs.GetFloat("RateUsTimer"));
        Engine.Run(6);
        Assert.False(Open(rate));
        Assert.Equal(1, Time.timeScale);

        // In a new load the timer opens it again at 5 s.
        rate = Reload();
        Engine.Run(4.9f);
        Assert.False(Open(rate));
        Engine.Run(0.2f);
        Assert.True(Open(rate));
        // One star opens no URL yet still closes the prompt, and the next load stays closed for 6
        // s.
        rate.SetStarValues(1);
        rate.Rate();
        Assert.Null(Application.lastOpenedURL);
        Engine.Run(0.4f);
        Assert.False(Open(rate));

        rate = Reload();
        Engine.Run(6);
        Assert.False(Open(rate));
    }

    static void Pointer(Vector2 world, bool held)
    {
        // Ten world units span the screen height: at 1080 px, world x = 1 lies 108 px right of the
        // centre, and (0, 0) is the screen centre.
        float unitsPerPixel = 10f / Screen.height;
        Input.mousePosition = new Vector3(world.x / unitsPerPixel + Screen.width / 2f, world.y / unitsPerPixel + Screen.height / 2f, 0);
        Input.mouseHeld = held;
        Engine.Step();
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        // Press, midpoint, end, then release at the end: four frames in all.
        Pointer(from, true);
        Pointer((from + to) / 2, true);
        Pointer(to, true);
        Pointer(to, false);
    }

    [Fact]
    public void RadialListLaysCellsTurnsWithinLimitsAndClicksOnlyOnATap()
    {
        Engine.Reset();
        Transform origin = null, slider = null;
        RadialSliderEvents events = null;
        SceneManager.AddScene("Levels", () =>
        {
            Scenes.Object("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            GameObject cell = Engine.Prefab(Scenes.Object("Cell", null, typeof(Button), typeof(CircleCollider2D)));
            origin = Scenes.Object("Origin", null, typeof(Scroll)).transform;
            // Scroll keeps the origin's z rotation between 30 and 150 degrees; it starts at 90.
            origin.GetComponent<Scroll>().xMin = 30;
            origin.GetComponent<Scroll>().xMax = 150;
            origin.localRotation = Quaternion.Euler(0, 0, 90);
            slider = Scenes.Object("Slider").transform;
            // Slider x = 100 is the baseline from which later moves are measured.
            slider.localPosition = new Vector3(100, 0, 0);
            RadialSliderCreator creator = Scenes.Object("Radial", null, typeof(RadialSliderCreator), typeof(RadialScreenController)).GetComponent<RadialSliderCreator>();
            creator.Spawner = cell.transform;
            creator.Origin = origin;
            // Range 3 is the arc radius and LevelDegree 5 the cell count.
            creator.Range = 3;
            creator.LevelDegree = 5;
            creator.isActive = true;
            creator.GetComponent<RadialScreenController>().Origin = origin;
            creator.GetComponent<RadialScreenController>().slider = slider.gameObject;
            ScrollRect scroll = Scenes.Object("Scroll", null, typeof(ScrollRect)).GetComponent<ScrollRect>();
            scroll.content = (RectTransform)Scenes.Object("Content", scroll.transform, typeof(RectTransform)).transform;
            events = Scenes.Object("CellEvents", null, typeof(RadialSliderEvents)).GetComponent<RadialSliderEvents>();
            events.parentScrollRect = scroll;
            events.isButton = true;
        });
        Application.LoadLevel("Levels");
        Engine.Step();
        Engine.Step();

        // 165 / 5 = 33 degrees apart, each cell turned to face outward.
        Assert.Equal(5, origin.childCount);
        List<int> clicks = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            Transform cell = origin.GetChild(i);
            float degrees = 33 * (i + 1);
            Assert.True(Vector3.Distance(new Vector3(3 * Mathf.Cos(degrees * Mathf.Deg2Rad), 3 * Mathf.Sin(degrees * Mathf.Deg2Rad), 0), cell.position) < 1e-3f);
            // Cell 0 at 33 degrees sits at (2.52, 1.63) and faces z = 303.
            Assert.Equal((degrees + 270) % 360, cell.eulerAngles.z, 0.01f);
            int index = i;
            cell.GetComponent<Button>().onClick.AddListener(() => clicks.Add(index));
        }

        Vector2 at0 = origin.GetChild(0).position, at2 = origin.GetChild(2).position, at3 = origin.GetChild(3).position;
        // A tap on cell 0 and a 0.4-unit drag on cell 2 both click; a 0.6-unit drag on cell 3 and
        // a drag from cell 2 to cell 1 do not.
        Drag(at0, at0);
        Drag(at2 - new Vector2(0.2f, 0), at2 + new Vector2(0.2f, 0));
        Drag(at3 - new Vector2(0.3f, 0), at3 + new Vector2(0.3f, 0));
        Drag(at2, origin.GetChild(1).position);
        Assert.Equal(new List<int> { 0, 2 }, clicks);

        // The list drags only while the pointer is over it; a press while it moves cancels the click.
        events.OnPointerEnter(new PointerEventData());
        // Only the first drag, made while the pointer is over the list, moves the content, by
        // exactly 1.
        Drag(Vector2.zero, Vector2.right);
        events.OnPointerExit(new PointerEventData());
        Pointer(Vector2.zero, true);
        Pointer(Vector2.right, true);
        events.OnPointerEnter(new PointerEventData());
        Drag(Vector2.right, Vector2.right);
        Assert.Equal(1, events.parentScrollRect.content.anchoredPosition.x, 0.001f);
        // With the scroll at rest a press still allows a click; a velocity of 5 cancels it.
        events.OnPointerClick(new PointerEventData());
        events.OnPointerDown(new PointerEventData());
        Assert.True(events.canClick);
        events.parentScrollRect.velocity = new Vector2(5, 0);
        events.OnPointerDown(new PointerEventData());
        Assert.False(events.canClick);

        // Slider x moves turn the arc by as many degrees, at most 3 a frame, between the Scroll limits.
        slider.localPosition = new Vector3(98, 0, 0);
        // The slider moving 2 to the left turns the arc 2 degrees, from 90 to 92; a move of 10 is
        // capped at 3, giving 95.
        Engine.Step();
        Assert.Equal(92, origin.eulerAngles.z, 0.01f);
        slider.localPosition = new Vector3(88, 0, 0);
        Engine.Step();
        Assert.Equal(95, origin.eulerAngles.z, 0.01f);
        // Forty 3-unit moves would reach 215 degrees, but the arc stops at the 150 limit.
        for (int i = 0; i < 40; i++)
        {
            slider.localPosition -= new Vector3(3, 0, 0);
            Engine.Step();
        }
        Assert.InRange(origin.eulerAngles.z, 150, 153);
        // Sixty moves back would turn 180 degrees, but the arc stops at the 30 limit.
        for (int i = 0; i < 60; i++)
        {
            slider.localPosition += new Vector3(3, 0, 0);
            Engine.Step();
        }
        Assert.InRange(origin.eulerAngles.z, 27, 30);
    }
}
