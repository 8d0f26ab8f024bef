using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// One run of the app: a fresh player with its own persistentDataPath, the scenes registered and
    /// Login loaded. Each command is what a user's hand, eye or camera does.
    /// </summary>
    public sealed class Session
    {
        static bool registered;
        int openedUrls;
        int shares;

        public Session(string dataPath)
        {
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            ResetStatics(typeof(HTTPStart).Assembly);
            Application.OpenedUrls.Clear();
            cn.sharesdk.unity3d.ShareSDK.Shares.Clear();
            if (!registered)
            {
                LoginScene.Register();
                registered = true;
            }
            Engine.Reset();
            Engine.LoadFirstScene("Login");
            Engine.Step();
        }

        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>The app's static fields start as a new process has them.</summary>
        static void ResetStatics(Assembly app)
        {
            foreach (Type type in app.GetTypes())
            {
                if (type.IsGenericTypeDefinition) continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                type.TypeInitializer?.Invoke(null, null);
            }
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Do(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            StringBuilder output = new StringBuilder();
            switch (words[0])
            {
                case "show":
                    output.Append(Show());
                    break;
                case "click":
                    output.Append(Click(line.Trim().Substring(5).Trim()));
                    break;
                case "type":
                    if (words.Length < 2) return "usage: type PATH TEXT\n";
                    output.Append(Type(words[1], words.Length > 2 ? words[2] : ""));
                    break;
                case "wait":
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "usage: wait SECONDS\n";
                    Engine.Run(seconds);
                    break;
                case "key":
                    if (words.Length < 2 || words[1] != "escape") return "usage: key escape\n";
                    Input.PressKey(KeyCode.Escape);
                    Engine.Step();
                    break;
                case "scene":
                    output.AppendLine("scene " + Engine.ActiveSceneName);
                    break;
                case "quit":
                    Engine.QuitRequested = true;
                    break;
                default:
                    return "unknown command: " + words[0] + "\n";
            }
            output.Append(DeviceNews());
            return output.ToString();
        }

        /// <summary>What the phone did on its own: pages opened in the browser.</summary>
        string DeviceNews()
        {
            StringBuilder s = new StringBuilder();
            while (openedUrls < Application.OpenedUrls.Count) s.AppendLine("browser opens " + Application.OpenedUrls[openedUrls++]);
            return s.ToString();
        }

        /// <summary>The active object at a path from a root, or the one active object whose path ends with it.</summary>
        public static GameObject Resolve(string path, out string problem)
        {
            problem = null;
            List<GameObject> all = Engine.AllSceneObjects().ToList();
            List<GameObject> matches = all.Where(go => Engine.PathOf(go) == path).ToList();
            if (matches.Count == 0) matches = all.Where(go => Engine.PathOf(go).EndsWith("/" + path)).ToList();
            List<GameObject> active = matches.Where(go => go.activeInHierarchy).ToList();
            if (active.Count == 1) return active[0];
            if (active.Count > 1) problem = "ambiguous: " + string.Join(", ", active.Select(Engine.PathOf));
            else if (matches.Count > 0) problem = "not active: " + path;
            else problem = "no such object: " + path;
            return null;
        }

        string Click(string path)
        {
            GameObject go = Resolve(path, out string problem);
            if (go == null) return problem + "\n";
            go.SendMessage("OnPress", true);
            go.SendMessage("OnPress", false);
            go.SendMessage("OnClick");
            Engine.Step();
            return "";
        }

        string Type(string path, string text)
        {
            GameObject go = Resolve(path, out string problem);
            if (go == null) return problem + "\n";
            UIInput input = go.GetComponent<UIInput>();
            if (input == null) return "not an input: " + path + "\n";
            input.value = text;
            Engine.Step();
            return "";
        }

        /// <summary>What the screen shows: active, visible objects with their texts, inputs and sprites.</summary>
        public string Show()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("scene " + Engine.ActiveSceneName);
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || !Visible(go)) continue;
                string what = Describe(go);
                if (what.Length > 0) s.AppendLine(Engine.PathOf(go) + what);
            }
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                UniWebView web = go.GetComponent<UniWebView>();
                if (web != null && web.Shown) s.AppendLine("web view " + web.LoadedUrl + (web.Content != null ? " (loaded)" : ""));
            }
            List<KeyValuePair<cn.sharesdk.unity3d.PlatformType, Hashtable>> made = cn.sharesdk.unity3d.ShareSDK.Shares;
            for (; shares < made.Count; shares++)
            {
                Hashtable c = made[shares].Value;
                s.AppendLine("shared to " + made[shares].Key + ": " + c["title"] + " | " + c["content"] + " | " + c["url"]);
            }
            return s.ToString();
        }

        static bool Visible(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null && rect.alpha <= 0.001f) return false;
            }
            return true;
        }

        static string Describe(GameObject go)
        {
            StringBuilder s = new StringBuilder();
            UIButton button = go.GetComponent<UIButton>();
            if (button != null) s.Append(button.isEnabled ? " [button]" : " [button, disabled]");
            UIInput input = go.GetComponent<UIInput>();
            if (input != null) s.Append(" [input] \"" + input.value + "\"");
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text)) s.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) s.Append(" [sprite " + sprite.spriteName + "]");
            UISlider slider = go.GetComponent<UISlider>();
            if (slider != null) s.Append(" [slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
            UITexture texture = go.GetComponent<UITexture>();
            if (texture != null && texture.mainTexture != null) s.Append(" [picture " + texture.mainTexture.name + "]");
            return s.ToString();
        }
    }
}
