// A stand-in for Unity's Application, Resources, TextAsset, Debug and HideInInspector.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
        public static NetworkReachability internetReachability = NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static string loadedLevelName;

        /// <summary>The scene's objects and coroutines go at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Debug.Log("LoadLevel " + name);
            PlayerLoop.levelLoading = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Loads Resources/path.* under Application.dataPath: a .prefab as a GameObject
        /// outside the scene, built from a line per child (its name, then its components), any
        /// other file as a TextAsset; null when nothing is there.</summary>
        public static Object Load(string path)
        {
            string folder = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            if (!file.EndsWith(".prefab"))
                return new TextAsset(File.ReadAllText(file));
            GameObject prefab = new GameObject(Path.GetFileName(path), false);
            foreach (string[] words in File.ReadAllLines(file).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
            {
                GameObject child = new GameObject(words[0], false);
                foreach (string component in words.Skip(1))
                    child.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(component) ?? a.GetType("UnityEngine." + component)).First(t => t != null));
                prefab.transform.children.Add(child.transform);
            }
            return prefab;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
