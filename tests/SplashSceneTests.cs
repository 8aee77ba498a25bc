/*
 * Plays OBMENOReadXML end to end: each test saves settings with SaveAdDetails, adds a camera and
 * the component, then steps the frame loop until MainMenu loads or a test condition holds.
 * Responses come from the served dictionary through an HttpListener on a free loopback port, so
 * any path without a key answers 404. Parallel runs are off because Application, AdIDs, the scene,
 * the frame loop and Console are static and shared.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the splash scene as the host does: settings written by SaveAdDetails into a temporary
/// dataPath, a camera and a GameObject with OBMENOReadXML, stepped by the stand-in's frame loop,
/// with configs and images served on 127.0.0.1.
/// </summary>
public class SplashSceneTests : IDisposable
{
    /// <summary>
    /// Both Console.Out and Console.Error go here, so the stub's Debug.Log and Debug.LogError lines
    /// can be searched.
    /// </summary>
    readonly StringWriter console = new StringWriter();
    readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
    readonly HttpListener listener = new HttpListener();
    readonly string url;

    public SplashSceneTests()
    {
        // Port 0 lets the system pick a free port, which is read and released so HttpListener can
        // bind to it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Serve);

        // Resources.Load looks under Application.dataPath, so each test reads and writes its own
        // temporary copy of the bundled files.
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory + "Resources", "*", SearchOption.AllDirectories))
        {
            // BaseDirectory ends with a separator, so cutting one character short keeps it: with
            // /app/ and /app/Resources/ads.xml the copy goes to dataPath + /Resources/ads.xml.
            string copy = Application.dataPath + file.Substring(AppContext.BaseDirectory.Length - 1);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Reset because the stub's default follows the machine's network and an earlier test may
        // have set NotReachable; the wait conditions also rely on loadedLevelName starting null.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.loadedLevelName = null;
        Console.SetOut(console);
        Console.SetError(console);
    }

    public void Dispose()
    {
        // LoadLevel raises the loading flag, and one Step then clears the static scene and running
        // coroutines, so nothing of this test runs on into the next.
        Application.LoadLevel("next test");
        PlayerLoop.Step();
        listener.Close();
        Directory.Delete(Application.dataPath, true);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            // For example /menupopup/leftlinkto is looked up as menupopup/leftlinkto; a missing
            // key gets 404, which the stub WWW reports as its error text.
            if (served.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out byte[] body))
                context.Response.OutputStream.Write(body);
            else
                context.Response.StatusCode = 404;
            context.Response.Close();
        }
    }

    /// <summary>
    /// Just 24 bytes: a fixed header, then width at offset 16 and height at 20 as big-endian ints,
    /// which is all the stub's LoadImage reads; Png(16, 12) yields a 16×12 texture.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        byte[] png = new byte[24];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(png, 0);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), width);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), height);
        return png;
    }

    /// <summary>The bundled ads.xml with each (node, attribute, value) set, the node added if absent.</summary>
    static byte[] Config(params (string node, string attribute, string value)[] changes)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Application.dataPath + "/Resources/ads.xml");
        foreach ((string node, string attribute, string value) in changes)
        {
            // Looked up under the gameconfigs root; an absent node is appended to the root,
            // holding only the attributes given here.
            XmlElement element = (XmlElement)doc.SelectSingleNode("gameconfigs/" + node) ?? (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(node));
            element.SetAttribute(attribute, value);
        }
        return Encoding.UTF8.GetBytes(doc.OuterXml);
    }

    OBMENOReadXML Play(string xmlPath, string backupPath = "", bool portrait = false, float loadTime = 0.1f)
    {
        AdIDs.XML_Url = url + xmlPath;
        // backupPath defaults to the empty string, so the backup URL is the bare server root,
        // which has no key and answers 404.
        AdIDs.Backup_XML_Url = url + backupPath;
        AdIDs.Resources_XML_FileName = "ads.xml";
        AdIDs.Xml_ID = 1;
        AdIDs.IsPortraitGame = portrait;
        AdIDs.NextLevelLoadTime = loadTime;
        OBMENOReadXML.SaveAdDetails();
        // Cleared after saving, so the component sees the URL only if it reads the saved settings
        // back.
        AdIDs.XML_Url = null;
        new GameObject("Main Camera").AddComponent<Camera>().aspect = 16f / 9f;
        return new GameObject("Splash").AddComponent<OBMENOReadXML>();
    }

    static bool RunUntil(Func<bool> condition, float seconds = 10)
    {
        return PlayerLoop.RunUntil(condition, seconds);
    }

    static bool MainMenuLoaded()
    {
        return Application.loadedLevelName == "MainMenu";
    }

    /// <summary>
    /// Traced: a served primary gives its st; a missing primary falls to the backup; both missing
    /// fall to the bundled file, whose st is 0_0_0_0, after which the file name reads ads.
    /// </summary>
    [Theory]
    [InlineData("primary.xml", "backup.xml", "0_primary_0_0", "ads.xml")]
    [InlineData("missing.xml", "backup.xml", "0_backup_0_0", "ads.xml")]
    [InlineData("missing.xml", "missing.xml", "0_0_0_0", "ads")]
    public void ConfigLoadsFromUrlElseBackupElseBundledFile(string xmlPath, string backupPath, string st, string localName)
    {
        served["primary.xml"] = Config(("g1", "st", "0_primary_0_0"));
        served["backup.xml"] = Config(("g1", "st", "0_backup_0_0"));
        OBMENOReadXML readXML = Play(xmlPath, backupPath);

        Assert.True(RunUntil(MainMenuLoaded));
        Assert.Equal(st, readXML.CurrentIDInfo);
        Assert.Equal(localName, AdIDs.Resources_XML_FileName);
    }

    [Fact]
    public void OfflineReadsTheBundledFileAndGoesToMainMenuAtOnce()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        served["primary.xml"] = Config(("g1", "st", "0_primary_0_0"));
        // The load time is 10 seconds but only one second is allowed, so MainMenu has to come
        // without waiting out the load time.
        OBMENOReadXML readXML = Play("primary.xml", loadTime: 10);

        Assert.True(RunUntil(MainMenuLoaded, 1));
        Assert.Equal("0_0_0_0", readXML.CurrentIDInfo);
        Assert.DoesNotContain("Exception", console.ToString());
    }

    [Fact]
    public void ConfigTurnsOnAdsAndReadsPortraitLinksPromoAndDelayWhateverTheCulture()
    {
        // With st 1_a_b_1 the parts are expected to give, in order, IsMenuAdOn, AppodealData a,
        // AdmobXmlData b and IsNoAdsButton.
        served["ads.xml"] = Config(("g1", "st", "1_a_b_1"), ("mg1", "linkto", "portrait"), ("mg1", "exitlinkto", "portrait exit"),
            ("Promo", "code", "SPRING"), ("AdDelay", "seconds", "1.5"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a decimal comma, so 1.5 comes back as 1.5 only if the delay is
        // parsed independently of the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            OBMENOReadXML readXML = Play("ads.xml", portrait: true);
            Assert.True(RunUntil(MainMenuLoaded));

            Assert.True(readXML.IsMenuAdOn);
            Assert.True(readXML.IsNoAdsButton);
            Assert.Equal("a", readXML.AppodealData);
            Assert.Equal("b", readXML.AdmobXmlData);
            Assert.Equal("portrait", readXML.MoreGamesURL);
            Assert.Equal("portrait exit", readXML.ExitPageURL);
            Assert.Equal("SPRING", readXML.PromoCode);
            Assert.Equal(1.5f, AdIDs.AdDelayTime);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ConfigWithoutOptionalNodesKeepsDefaultsAndReadsLandscapeLinks()
    {
        served["ads.xml"] = Config(("mg1", "linkto", "portrait"), ("mg2", "linkto", "landscape"));
        // Preset so a config without an AdDelay node can be seen to leave it unchanged.
        AdIDs.AdDelayTime = 7;
        OBMENOReadXML readXML = Play("ads.xml");
        Assert.True(RunUntil(MainMenuLoaded));

        Assert.False(readXML.IsMenuAdOn);
        Assert.False(readXML.IsNoAdsButton);
        Assert.Equal("landscape", readXML.MoreGamesURL);
        Assert.Equal("PROMO2015", readXML.PromoCode);
        Assert.Equal(7, AdIDs.AdDelayTime);
    }

    [Fact]
    public void PopupsAreFilledFromTheirNodesAndTheirIconsDownloaded()
    {
        List<(string, string, string)> changes = new List<(string, string, string)>();
        XmlDocument bundled = new XmlDocument();
        bundled.Load(Application.dataPath + "/Resources/ads.xml");
        // Every attribute of the bundled menupopup and levelfailpopup nodes gets a URL naming
        // itself and a served 16×12 PNG, so each field shows its source attribute.
        foreach (string node in new[] { "menupopup", "levelfailpopup" })
        {
            foreach (XmlAttribute attribute in bundled.SelectSingleNode("gameconfigs/" + node).Attributes)
            {
                changes.Add((node, attribute.Name, url + node + "/" + attribute.Name));
                served[node + "/" + attribute.Name] = Png(16, 12);
            }
        }
        served["ads.xml"] = Config(changes.ToArray());
        OBMENOReadXML readXML = Play("ads.xml", loadTime: 10);
        // loadTime 10 keeps MainMenu, and the scene clear that comes with it, from happening while
        // the popups fill.
        Assert.True(RunUntil(() => readXML.LevelFailPopup != null));
        AdDetails[] popups = { readXML.MenuPopup, readXML.LevelCompletePopup, readXML.LevelFailPopup };

        // MenuPopup and LevelCompletePopup are both expected from the menupopup node; the level
        // fail popup takes its own links and icons, but its null-ad link still comes from
        // menupopup.
        foreach (AdDetails popup in popups.Take(2))
        {
            Assert.Equal(url + "menupopup/leftlinkto", popup.LeftIconURL);
            Assert.Equal(url + "menupopup/thirdicon1linkto", popup.thirdIcon1TextureURL);
            Assert.Equal(url + "menupopup/nalinkto4", popup.nalinkto4);
        }
        Assert.Equal(url + "levelfailpopup/leftlinkto", popups[2].LeftIconURL);
        Assert.Equal(url + "levelfailpopup/thirdicon1linkto", popups[2].thirdIcon1TextureURL);
        Assert.Equal(url + "menupopup/nalinkto4", popups[2].nalinkto4);

        // The static URLs are expected to hold levelfailpopup's values, except the null-ad image
        // URL, which holds menupopup's.
        Assert.Equal(url + "levelfailpopup/lefticonlinkto", OBMENOReadXML.Texture1url);
        Assert.Equal(url + "levelfailpopup/third1linkto", OBMENOReadXML.link6url);
        Assert.Equal(url + "levelfailpopup/thirdicon1linkto", OBMENOReadXML.Texture6url);
        Assert.Equal(url + "menupopup/naimg4", OBMENOReadXML.NATexture4url);

        Func<AdDetails, Texture2D[]> icons = p => new[] { p.LeftIconTexture, p.RightIconTexture, p.ThirdIconTexture, p.LeftIcon1Texture, p.RightIcon1Texture, p.ThirdIcon1Texture };
        // All six icons of the first two popups and the first two of the level fail popup must
        // download at 16×12; its other four stay null.
        Assert.True(RunUntil(() => icons(popups[0]).Concat(icons(popups[1])).Concat(icons(popups[2]).Take(2)).All(t => t != null && t.width == 16 && t.height == 12)));
        Assert.All(icons(popups[2]).Skip(2), Assert.Null);
    }

    /// <summary>A config whose menu ad is on, with only the portrait image served.</summary>
    OBMENOReadXML ShowMenuAd(bool portrait, float loadTime = 0.1f)
    {
        served["ad.png"] = Png(64, 32);
        // st 1_a_b_0 turns the menu ad on, and img2 asks for a path that answers 404.
        served["ads.xml"] = Config(("g1", "st", "1_a_b_0"), ("mpad", "img1", url + "ad.png"), ("mpad", "img2", url + "missing.png"), ("mpad", "linkto", "market://game"));
        return Play("ads.xml", portrait: portrait, loadTime: loadTime);
    }

    [Fact]
    public void MenuAdFillsTheCameraViewOnce()
    {
        OBMENOReadXML readXML = ShowMenuAd(true);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<MenuAdButtonHandler>() != null));
        // A second call must not add another copy: two handlers, one each on Ad and Close, are
        // expected.
        readXML.showMenuAddisplay();

        Renderer[] renderers = GameObject.Find("MenuAd(Clone)").GetComponentsInChildren<Renderer>();
        Assert.Equal(64, readXML.MenuAdTexture.width);
        Assert.Same(readXML.MenuAdTexture, renderers[0].material.mainTexture);
        // Size 5 gives a view 10 high and 10 × 16/9 ≈ 17.78 wide, so the image fills it; the
        // second renderer sits at x 7.89, one unit inside the right edge at 8.89.
        Assert.Equal(17.78f, renderers[0].transform.localScale.x, 0.01f);
        Assert.Equal(10f, renderers[0].transform.localScale.y, 0.01f);
        Assert.Equal(7.89f, renderers[1].transform.position.x, 0.01f);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MenuAdButtonHandler>().Length);
        Assert.Null(Application.loadedLevelName);
    }

    [Fact]
    public void MenuAdWithoutItsImageGoesToMainMenuAfterTheLoadTime()
    {
        // Landscape asks for img2, which answers 404, so MainMenu comes after the 0.5 second load
        // time, with up to 5 seconds allowed in all.
        ShowMenuAd(false, 0.5f);
        Stopwatch watch = Stopwatch.StartNew();

        Assert.True(RunUntil(MainMenuLoaded));
        Assert.InRange(watch.Elapsed.TotalSeconds, 0.5, 5);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MenuAdButtonHandler>());
    }

    [Fact]
    public void TappingTheAdOpensTheStoreLinkThenMainMenu()
    {
        ShowMenuAd(true);
        Assert.True(RunUntil(() => GameObject.Find("Ad") != null));
        GameObject.Find("Ad").SendMessage("OnMouseDown");

        Assert.True(RunUntil(MainMenuLoaded));
        string output = console.ToString();
        // IndexOf gives -1 when a line is missing, failing the lower bound; the upper bound puts
        // OpenURL before the LoadLevel line.
        Assert.InRange(output.IndexOf("OpenURL market://game"), 0, output.IndexOf("LoadLevel MainMenu"));
    }

    [Fact]
    public void TappingCloseGoesToMainMenuAfterHalfASecond()
    {
        ShowMenuAd(true);
        Assert.True(RunUntil(() => GameObject.Find("Close") != null));
        GameObject.Find("Close").SendMessage("OnMouseDown");
        Stopwatch watch = Stopwatch.StartNew();

        Assert.True(RunUntil(MainMenuLoaded));
        // Close waits about half a second even though the load time is 0.1, and opens no store
        // link.
        Assert.InRange(watch.Elapsed.TotalSeconds, 0.5, 2);
        Assert.DoesNotContain("OpenURL", console.ToString());
    }

    [Fact]
    public void SavedEditorDetailsAreReadBack()
    {
        // Every public static string field of AdIDs, each set to its own name plus " value"; for
        // example, GameName gets "GameName value".
        FieldInfo[] strings = typeof(AdIDs).GetFields().Where(f => f.FieldType == typeof(string)).ToArray();
        foreach (FieldInfo field in strings)
            field.SetValue(null, field.Name + " value");
        AdIDs.Xml_ID = 12;
        AdIDs.IsPortraitGame = true;
        AdIDs.NextLevelLoadTime = 2.5f;
        OBMENOReadXML.SaveAdDetails();
        // Cleared after saving, so the values checked below come back only from the saved file.
        foreach (FieldInfo field in strings)
            field.SetValue(null, null);
        AdIDs.Xml_ID = 0;
        AdIDs.IsPortraitGame = false;
        AdIDs.NextLevelLoadTime = 0;

        OBMENOReadXML.GetAdDetails();
        foreach (FieldInfo field in strings)
            Assert.Equal(field.Name + " value", field.GetValue(null));
        Assert.Equal(12, AdIDs.Xml_ID);
        Assert.True(AdIDs.IsPortraitGame);
        Assert.Equal(2.5f, AdIDs.NextLevelLoadTime);
    }
}
