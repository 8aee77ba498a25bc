// Plays the splash scene on the UnityEngine stand-in: the host's part, what Unity does when the
// scene opens, and no more. Arguments: [offline] [tap-ad|tap-close].
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        // Set before anything is added, so OBMENOReadXML's Start, which runs on the first Step
        // inside RunUntil, already sees no network.
        if (args.Contains("offline"))
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        // Orthographic size 5 with a 16:9 aspect makes the view 10 units high and 10 × 16/9 ≈
        // 17.78 wide; the tests expect the ad's scale to match these.
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 5;
        camera.aspect = 16f / 9f;
        new GameObject("OBMENOReadXML").AddComponent<OBMENOReadXML>();

        // Either outcome ends the wait: a loaded level, or a MenuAdButtonHandler in the scene,
        // meaning the ad prefab's copy is showing.
        if (!RunUntil(() => Application.loadedLevelName != null || UnityEngine.Object.FindObjectOfType<MenuAdButtonHandler>() != null))
        {
            return 1;
        }
        if (Application.loadedLevelName != null)
        {
            return 0;
        }
        foreach (Renderer renderer in GameObject.Find("MenuAd(Clone)").GetComponentsInChildren<Renderer>())
        {
            Texture texture = renderer.material.mainTexture;
            Console.WriteLine(renderer.gameObject.name + " scale " + renderer.transform.localScale + " position " + renderer.transform.position
                + " texture " + (texture == null ? "none" : texture.width + "x" + texture.height));
        }
        // tap-ad wins when both are given; with neither, only the layout is printed.
        string tapped = args.Contains("tap-ad") ? "Ad" : args.Contains("tap-close") ? "Close" : null;
        if (tapped == null)
        {
            return 0;
        }
        // The child is found by name because Instantiate puts every copied child in the flat scene
        // list.
        GameObject.Find(tapped).SendMessage("OnMouseDown");
        return RunUntil(() => Application.loadedLevelName != null) ? 0 : 1;
    }

    static bool RunUntil(Func<bool> condition)
    {
        if (PlayerLoop.RunUntil(condition, 30))
        {
            return true;
        }
        Console.WriteLine("No level was loaded within 30 seconds.");
        return false;
    }
}
