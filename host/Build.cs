using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds scene objects in code, as the editor would have saved them: only the objects,
    /// components and Inspector values that the scripts look up, and no art.
    /// </summary>
    static class Build
    {
        /// <summary>Where the 3D world is: far from the UI, so rays of one camera miss the other's colliders.</summary>
        public static readonly Vector3 World = new Vector3(0, 5000, 0);

        public static GameObject Node(Transform parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>The object at a slash path under root, made with any missing steps.</summary>
        public static GameObject At(Transform root, string path)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                t = next != null ? next : Node(t, part).transform;
            }
            return t.gameObject;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        /// <summary>
        /// Adds widgets under root. Each spec is "path:Kind,Kind=text" with the kinds Button (a
        /// UIButton with a collider), Input, Label, Sprite, Texture, Slider, Grid, Center and Widget.
        /// The text goes to a label on the same object.
        /// </summary>
        public static void Widgets(Transform root, params string[] specs)
        {
            foreach (string spec in specs)
            {
                string text = null;
                string head = spec;
                int eq = spec.IndexOf('=');
                if (eq >= 0)
                {
                    text = spec.Substring(eq + 1);
                    head = spec.Substring(0, eq);
                }
                string[] parts = head.Split(':');
                GameObject go = At(root, parts[0]);
                if (parts.Length > 1)
                {
                    foreach (string kind in parts[1].Split(',')) AddKind(go, kind);
                }
                if (text != null) Add<UILabel>(go).text = text;
            }
        }

        static void AddKind(GameObject go, string kind)
        {
            switch (kind)
            {
                case "Button":
                    Add<UIButton>(go);
                    Add<BoxCollider>(go);
                    break;
                case "Input": Add<UIInput>(go); Add<BoxCollider>(go); break;
                case "Label": Add<UILabel>(go); break;
                case "Sprite": Add<UISprite>(go); break;
                case "Texture": Add<UITexture>(go); break;
                case "Slider": Add<UISlider>(go); break;
                case "Grid": Add<UIGrid>(go); break;
                case "Center": Add<UICenterOnChild>(go); break;
                case "Widget": Add<UIWidget>(go); break;
                default: throw new ArgumentException("unknown widget kind " + kind);
            }
        }

        /// <summary>Places a widget at a UI position with a touchable size.</summary>
        public static void Place(Transform root, string path, float x, float y, int width, int height)
        {
            Transform t = root.Find(path);
            t.localPosition = new Vector3(x, y, 0);
            UIWidget widget = Add<UIWidget>(t.gameObject);
            widget.width = width;
            widget.height = height;
            BoxCollider box = t.GetComponent<BoxCollider>();
            if (box != null) box.size = new Vector3(width, height, 1);
        }

        /// <summary>A screen: its script with its viewType, and its widgets. Screens start closed.</summary>
        public static T Screen<T>(Transform parent, UIViewType type, bool active, params string[] specs) where T : UIViewBase
        {
            GameObject go = Node(parent, typeof(T).Name, active);
            Add<UIWidget>(go);
            T screen = go.AddComponent<T>();
            screen.viewType = type;
            Widgets(go.transform, specs);
            return screen;
        }

        /// <summary>A prefab: built once as an asset, instantiated by the scripts.</summary>
        public static GameObject Prefab(string name, params string[] specs)
        {
            GameObject go = new GameObject(name);
            Add<UIWidget>(go);
            Widgets(go.transform, specs);
            return go;
        }
    }
}
