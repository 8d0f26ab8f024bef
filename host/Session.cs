/*
 * Sets up one run of the app in this process and drives it from text commands. The constructor
 * points persistentDataPath at the run's folder, puts the app's static fields back to their
 * initial values, empties the recorded URLs and shares, starts the backend once, registers the
 * scenes once, then loads Login and steps one frame. Do splits a command line, acts as a finger,
 * key, camera or AR tracker, steps frames and adds any browser URLs opened since the last command.
 * Show lists what is on screen and any shares not yet reported. The counters openedUrls and shares
 * remember how much of those two lists has already been printed, and lastPoint links Tap to the
 * following Drag.
 */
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
        /// <summary>
        /// Set after the first registration, so later sessions in the same process do not register
        /// the scenes again.
        /// </summary>
        static bool registered;

        /// <summary>The backend stand-in, started with the first session of the process.</summary>
        public static StandInServer.BackendServer Server { get; private set; }
        /// <summary>
        /// Index of the next entry in Application.OpenedUrls that has not been printed; only
        /// DeviceNews advances it.
        /// </summary>
        int openedUrls;
        /// <summary>
        /// Index of the next ShareSDK share that has not been printed; only Show advances it, so a
        /// share appears in the next show output rather than right after the command that made it.
        /// </summary>
        int shares;

        public Session(string dataPath)
        {
            // Set first, so app code that runs while Login loads below already sees this run's
            // folder.
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            // Restored before Login loads, so nothing a previous session in this process left in
            // static fields carries over.
            ResetStatics(typeof(HTTPStart).Assembly);
            // Both lists are emptied because this session's counters start at zero; otherwise a
            // previous session's entries would be printed again.
            Application.OpenedUrls.Clear();
            cn.sharesdk.unity3d.ShareSDK.Shares.Clear();
            // Starts the backend only if no earlier session or Start has done so already.
            Server ??= StandInServer.BackendServer.Start();
            // A lambda, so SavePath is read on every call and follows the value left after the
            // statics reset.
            cn.sharerec.ShareREC.VideoFolder = () => UIViewManger.SavePath;
            if (!registered)
            {
                LoginScene.Register();
                ScanScene.Register();
                ARScenes.Register();
                OtherScenes.Register();
                registered = true;
            }
            // Reset, load, then one Step, so Login is built and has run a frame before the first
            // command arrives.
            Engine.Reset();
            Engine.LoadFirstScene("Login");
            Engine.Step();
        }

        /// <summary>The host's start: the backend's state is kept in DATA-FOLDER.server.json beside the data folder, then the app runs.</summary>
        public static Session Start(string dataPath)
        {
            (Server ??= StandInServer.BackendServer.Start()).KeepIn(Path.TrimEndingDirectorySeparator(dataPath) + ".server.json");
            // Start has already created the server and given it its file, so the constructor's ??=
            // keeps that same server; for a data path of "/tmp/run/" the file is
            // "/tmp/run.server.json".
            return new Session(dataPath);
        }

        /// <summary>
        /// Set by the quit command; the host loop checks it before reading each new line.
        /// </summary>
        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>
        /// Filled once per process by the first ResetStatics; each entry holds a copy of the
        /// field's value as it was right after its type's initialisation.
        /// </summary>
        static List<(FieldInfo Field, object Value)> initialStatics;

        /// <summary>The app's static fields start as a new process has them: the values their initialisers gave.</summary>
        static void ResetStatics(Assembly app)
        {
            // Only the first call records values; every call, the first one included, then
            // restores them.
            if (initialStatics == null)
            {
                initialStatics = new List<(FieldInfo, object)>();
                foreach (Type type in app.GetTypes())
                {
                    // Open generic definitions are skipped; their static fields exist only for
                    // each closed type.
                    if (type.IsGenericTypeDefinition) continue;
                    // Runs the type's static initialisers before the fields are read, so what is
                    // recorded is what they assign.
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Constants and readonly fields are left out. The value is copied when it
                        // is recorded, so later changes the app makes to the live collection do
                        // not reach the snapshot.
                        if (!f.IsLiteral && !f.IsInitOnly) initialStatics.Add((f, Copy(f.GetValue(null))));
                    }
                }
            }
            // Copied again when restored, so each session gets its own new collection and the
            // snapshot is never the object the app changes.
            foreach ((FieldInfo field, object value) in initialStatics) field.SetValue(null, Copy(value));
        }

        /// <summary>A fresh copy of a collection, so that what one run adds is gone in the next.</summary>
        static object Copy(object value)
        {
            // A shallow copy made through the type's parameterless constructor: the keys and
            // values themselves are shared, and only the container is new.
            if (value is IDictionary dictionary)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dictionary) copy.Add(entry.Key, entry.Value);
                return copy;
            }
            // Arrays are left out because they have a fixed size and IList.Add cannot grow them;
            // they are returned as they are.
            if (value is IList list && !(value is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item);
                return copy;
            }
            // Any other value, whether a reference or a boxed value, is returned unchanged.
            return value;
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Do(string line)
        {
            // At most three parts, so the text of type keeps its spaces: "type Root/Input hello
            // world" gives "type", "Root/Input" and "hello world".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank line prints nothing, steps no frame and reports no device news.
            if (words.Length == 0) return "";
            StringBuilder output = new StringBuilder();
            switch (words[0])
            {
                case "show":
                    output.Append(Show());
                    break;
                case "click":
                    // Everything after the five letters of "click" is the path, so a path
                    // containing spaces stays whole.
                    output.Append(Click(line.Trim().Substring(5).Trim()));
                    break;
                case "type":
                    if (words.Length < 2) return "usage: type PATH TEXT\n";
                    output.Append(Type(words[1], words.Length > 2 ? words[2] : ""));
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse the same whatever the machine's
                    // locale.
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "usage: wait SECONDS\n";
                    Engine.Run(seconds);
                    break;
                case "key":
                    // Escape is the only key accepted; one frame is stepped so the app sees the
                    // press.
                    if (words.Length < 2 || words[1] != "escape") return "usage: key escape\n";
                    Input.PressKey(KeyCode.Escape);
                    Engine.Step();
                    break;
                case "target":
                    if (words.Length < 2) return "usage: target PAGEID\n";
                    // The frame is stepped even when no page with that id is tracked here.
                    if (!EasyAR.ImageTargetBaseBehaviour.See(words[1])) output.AppendLine("no page " + words[1] + " is tracked here");
                    Engine.Step();
                    break;
                case "lost":
                    EasyAR.ImageTargetBaseBehaviour.LoseAll();
                    Engine.Step();
                    break;
                case "qr":
                    // The QR text is the rest of the line after "qr", spaces included.
                    if (!EasyAR.QRCodeScannerBehaviour.See(line.Trim().Substring(2).Trim())) output.AppendLine("nothing here scans QR codes");
                    Engine.Step();
                    break;
                case "camera":
                    // No frame is stepped here; the image only waits as the screen for the app to
                    // read later.
                    output.Append(Camera(line.Trim().Substring(6).Trim()));
                    break;
                case "tap":
                case "drag":
                    // For tap the two numbers are a screen point; for drag they are an offset from
                    // the last touch point.
                    if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float a)
                        || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float b)) return "usage: " + words[0] + " X Y\n";
                    output.Append(words[0] == "tap" ? Tap(a, b) : Drag(a, b));
                    break;
                case "pinch":
                    // The factor must be positive; a factor of 1 leaves the fingers 200 pixels
                    // apart.
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float factor) || factor <= 0) return "usage: pinch FACTOR\n";
                    output.Append(Pinch(factor));
                    break;
                case "scene":
                    output.AppendLine("scene " + Engine.ActiveSceneName);
                    break;
                case "quit":
                    // Only sets the flag; no frame is stepped.
                    Engine.QuitRequested = true;
                    break;
                default:
                    // Returns early, so an unknown command reports no device news.
                    return "unknown command: " + words[0] + "\n";
            }
            // URLs opened during this command's frames are printed after the command's own output.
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
            // An exact path match is tried first; the suffix match below is used only when there
            // is none.
            List<GameObject> matches = all.Where(go => Engine.PathOf(go) == path).ToList();
            // The suffix must start at a "/", so "BtnBack" matches ".../ScanGroup/BtnBack" but not
            // ".../XBtnBack".
            if (matches.Count == 0) matches = all.Where(go => Engine.PathOf(go).EndsWith("/" + path)).ToList();
            List<GameObject> active = matches.Where(go => go.activeInHierarchy).ToList();
            if (active.Count == 1) return active[0];
            // The message tells apart several active matches, matches that are all inactive, and
            // no match at all.
            if (active.Count > 1) problem = "ambiguous: " + string.Join(", ", active.Select(Engine.PathOf));
            else if (matches.Count > 0) problem = "not active: " + path;
            else problem = "no such object: " + path;
            return null;
        }

        string Click(string path)
        {
            GameObject go = Resolve(path, out string problem);
            if (go == null) return problem + "\n";
            // Press down, press up and click, in NGUI's order, sent straight to the object without
            // any collider or position check; then one frame.
            go.SendMessage("OnPress", true);
            go.SendMessage("OnPress", false);
            go.SendMessage("OnClick");
            Engine.Step();
            return "";
        }

        /// <summary>The camera image, a PNG: what ReadPixels reads from the screen.</summary>
        static string Camera(string file)
        {
            if (!File.Exists(file)) return "no such file: " + file + "\n";
            Texture2D image = new Texture2D(2, 2) { name = Path.GetFileName(file) };
            // LoadImage returns false when the bytes are not an image; the name set above is what
            // Describe later shows as [picture NAME].
            if (!image.LoadImage(File.ReadAllBytes(file))) return "not a PNG: " + file + "\n";
            Engine.ScreenImage = image;
            return "";
        }

        /// <summary>The topmost active UI object with a collider under a screen point: what NGUI sends touches to.</summary>
        static GameObject TouchedObject(Vector3 point)
        {
            UnityEngine.Camera ui = UICamera.currentCamera;
            // Without a UI camera nothing can be hit, and Tap and Gesture then report that there
            // is nothing to touch.
            if (ui == null) return null;
            GameObject top = null;
            // Keeps the last hit, in the array's order, that has a UIEventListener or UIButton;
            // colliders with neither are passed over. Rays reach 1000 units.
            foreach (RaycastHit hit in Physics.RaycastAll(ui.ScreenPointToRay(point), 1000f))
            {
                GameObject go = hit.collider.gameObject;
                if (go.GetComponent<UIEventListener>() != null || go.GetComponent<UIButton>() != null) top = go;
            }
            return top;
        }

        /// <summary>
        /// Static, so it keeps its value across commands; a drag made before any tap starts here.
        /// </summary>
        static Vector3 lastPoint = new Vector3(360, 640, 0);

        string Tap(float x, float y)
        {
            // Stored so that a following drag starts where this tap landed.
            lastPoint = new Vector3(x, y, 0);
            Input.mousePosition = lastPoint;
            GameObject go = TouchedObject(lastPoint);
            Input.SetMouseButton(true);
            go?.SendMessage("OnPress", true);
            // Two frames: one with the button held, one after the release and the click.
            Engine.Step();
            Input.SetMouseButton(false);
            go?.SendMessage("OnPress", false);
            go?.SendMessage("OnClick");
            Engine.Step();
            // Checks the reference itself, so the message depends only on whether a hit was found.
            return (object)go == null ? "nothing to touch there\n" : "";
        }

        /// <summary>A finger pressed where it last touched, moved by (dx, dy) pixels over a third of a second, and lifted.</summary>
        string Drag(float dx, float dy)
        {
            // The offset is split evenly over the steps: drag 100 -50 moves 10, -5 per step, and
            // the Mouse axes get 1 and -0.5.
            Vector2 delta = new Vector2(dx / Steps, dy / Steps);
            return Gesture(lastPoint, i =>
            {
                lastPoint += (Vector3)delta;
                Input.mousePosition = lastPoint;
                Input.SetAxis("Mouse X", delta.x * 0.1f);
                Input.SetAxis("Mouse Y", delta.y * 0.1f);
                return delta;
            });
        }

        /// <summary>Two fingers at the middle of the screen, 200 pixels apart, moved until they are factor times as far apart, and lifted.</summary>
        string Pinch(float factor)
        {
            Vector3 middle = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            string said = Gesture(middle, i =>
            {
                // Half the finger gap grows linearly: with factor 2, step 5 gives 100 × 1.5 = 150
                // and step 10 gives 200, so the fingers end 400 pixels apart.
                float half = 100 * (1 + (factor - 1) * i / Steps);
                Input.touches = new[] { new Touch { position = new Vector2(middle.x, middle.y - half) }, new Touch { position = new Vector2(middle.x, middle.y + half), fingerId = 1 } };
                // A pinch gives the touched object no drag; the fingers reach the app only through
                // Input.touches.
                return new Vector2(0, 0);
            });
            // Emptied afterwards, so later frames see no fingers.
            Input.touches = new Touch[0];
            return said;
        }

        const int Steps = 10;

        /// <summary>Fingers pressed at a point, moved in ten steps over a third of a second (move sets step i's fingers and gives the drag), and lifted.</summary>
        static string Gesture(Vector3 at, Func<int, Vector2> move)
        {
            Input.mousePosition = at;
            GameObject go = TouchedObject(at);
            // Steps + 2 frames in all: press and drag start, one frame per move, then release.
            Input.SetMouseButton(true);
            go?.SendMessage("OnPress", true);
            go?.SendMessage("OnDragStart");
            Engine.Step();
            for (int i = 1; i <= Steps; i++)
            {
                // Set again at every step, so each frame sees the button still held.
                Input.SetMouseButton(true);
                go?.SendMessage("OnDrag", move(i));
                Engine.Step();
            }
            Input.SetMouseButton(false);
            go?.SendMessage("OnDragEnd");
            go?.SendMessage("OnPress", false);
            Engine.Step();
            return (object)go == null ? "nothing to touch there\n" : "";
        }

        string Type(string path, string text)
        {
            GameObject go = Resolve(path, out string problem);
            if (go == null) return problem + "\n";
            UIInput input = go.GetComponent<UIInput>();
            if (input == null) return "not an input: " + path + "\n";
            // Sets the value directly and steps one frame; no focus or submit events are sent.
            input.value = text;
            Engine.Step();
            return "";
        }

        /// <summary>What the screen shows: active, visible objects with their texts, inputs and sprites.</summary>
        public string Show()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("scene " + Engine.ActiveSceneName);
            // Only active objects that no parent widget has faded out, and only those that
            // Describe has something to say about.
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || !Visible(go)) continue;
                string what = Describe(go);
                if (what.Length > 0) s.AppendLine(Engine.PathOf(go) + what);
            }
            // Web views are listed whether or not their object is active, with " (loaded)" once
            // content has arrived.
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                UniWebView web = go.GetComponent<UniWebView>();
                if (web != null && web.Shown) s.AppendLine("web view " + web.LoadedUrl + (web.Content != null ? " (loaded)" : ""));
            }
            List<KeyValuePair<cn.sharesdk.unity3d.PlatformType, Hashtable>> made = cn.sharesdk.unity3d.ShareSDK.Shares;
            // Only shares made since the last show are printed.
            for (; shares < made.Count; shares++)
            {
                Hashtable c = made[shares].Value;
                s.AppendLine("shared to " + made[shares].Key + ": " + c["title"] + " | " + c["content"] + " | " + c["url"]);
            }
            return s.ToString();
        }

        static bool Visible(GameObject go)
        {
            // The object and each of its ancestors are checked; a single widget with alpha at or
            // below 0.001 hides it, and objects without any widget count as visible.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                UIWidget widget = t.GetComponent<UIWidget>();
                if (widget != null && widget.alpha <= 0.001f) return false;
            }
            return true;
        }

        static string Describe(GameObject go)
        {
            StringBuilder s = new StringBuilder();
            UIButton button = go.GetComponent<UIButton>();
            if (button != null) s.Append(button.isEnabled ? " [button]" : " [button, disabled]");
            else if (go.GetComponent<UIEventListener>() != null && go.GetComponent<BoxCollider>() != null && UICamera.currentCamera != null)
            {
                Vector3 at = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
                s.Append(" [tap " + (int)Math.Round(at.x) + " " + (int)Math.Round(at.y) + "]");
            }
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
            Animator animator = go.GetComponent<Animator>();
            if (animator != null)
            {
                // Adds each enabled Roate part below the model, with its local angles.
                s.Append(" [model, animation " + animator.CurrentState + "] scale " + go.transform.lossyScale.x.ToString("0.00", CultureInfo.InvariantCulture) + " turn " + Angles(go.transform.eulerAngles));
                foreach (Roate part in go.GetComponentsInChildren<Roate>())
                {
                    if (part.enabled) s.Append(", " + part.name + " turn " + Angles(part.transform.localEulerAngles));
                }
            }
            EasyAR.CameraDeviceBaseBehaviour device = go.GetComponent<EasyAR.CameraDeviceBaseBehaviour>();
            if (device != null) s.Append(" [" + device.CameraDeviceType.ToString().ToLowerInvariant() + " camera]");
            // ModelUV objects show the name of their renderer's material texture, when it has one.
            if (go.GetComponent<ModelUV>() != null && go.GetComponent<Renderer>().material.mainTexture is Texture shown) s.Append(" [texture " + shown.name + "]");
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            if (particles != null && particles.isPlaying) s.Append(" [particles playing]");
            EasyAR.VideoPlayerBaseBehaviour video = go.GetComponent<EasyAR.VideoPlayerBaseBehaviour>();
            // Position to one decimal and length to at most one, for example "[video a.mp4 playing
            // 3.2/10 s]".
            if (video != null && video.IsOpen) s.Append(" [video " + Path.GetFileName(video.Path) + (video.IsPlaying ? " playing " : " paused ") + video.Position.ToString("0.0", CultureInfo.InvariantCulture) + "/" + video.Length.ToString("0.#", CultureInfo.InvariantCulture) + " s]");
            return s.ToString();
        }

        /// <summary>Euler angles in whole degrees, 0 to 359.</summary>
        static string Angles(Vector3 e) { return "(" + string.Join(", ", new[] { e.x, e.y, e.z }.Select(a => (int)Math.Round(a) % 360)) + ")"; }
    }
}
