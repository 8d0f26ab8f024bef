// Stand-in for the EasyAR SDK: the camera device, image targets that the host's camera finds and
// loses (by page id), and a video player that plays a clip file for its length in game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;

namespace EasyAR
{
    public class CameraDevice
    {
        public enum Device { Back, Front }
    }

    public class CameraDeviceBaseBehaviour : MonoBehaviour
    {
        public CameraDevice.Device CameraDeviceType { get; set; } = CameraDevice.Device.Back;
        public bool IsOpen { get; private set; } = true;

        public void Close() { IsOpen = false; }
        public void OpenAndStart() { IsOpen = true; }
    }

    public class CameraDeviceBehaviour : CameraDeviceBaseBehaviour { }

    public class ARBuilder
    {
        public static ARBuilder Instance { get; } = new ARBuilder();

        /// <summary>The camera devices of the active scene.</summary>
        public List<CameraDeviceBehaviour> CameraDeviceBehaviours
        {
            get
            {
                List<CameraDeviceBehaviour> list = new List<CameraDeviceBehaviour>();
                foreach (GameObject go in Engine.AllSceneObjects()) list.AddRange(go.GetComponents<CameraDeviceBehaviour>());
                return list;
            }
        }
    }

    public class Image
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Target
    {
        public string Name { get; set; }
    }

    public class ImageTarget : Target
    {
        public List<Image> Images { get; } = new List<Image>();
        public Vector2 Size { get; set; }
    }

    public enum StorageType { Absolute }

    /// <summary>A picture target: raises TargetFound and TargetLost when the camera sees or loses its page.</summary>
    public class ImageTargetBaseBehaviour : MonoBehaviour
    {
        public string Name = "";
        public Vector2 Size = new Vector2(1, 1);
        ImageTarget target;

        public event Action<ImageTargetBaseBehaviour> TargetFound;
        public event Action<ImageTargetBaseBehaviour> TargetLost;

        public bool IsTracked { get; private set; }

        protected virtual void Awake() { }

        public ImageTarget Target
        {
            get
            {
                if (target == null)
                {
                    target = new ImageTarget { Name = Name, Size = Size };
                    target.Images.Add(new Image { Width = 512, Height = 512 });
                }
                return target;
            }
        }

        /// <summary>The camera sees the page with this id: its target is found, any other tracked one is lost.</summary>
        public static bool See(string pageId)
        {
            bool found = false;
            foreach (ImageTargetBaseBehaviour b in All())
            {
                if (b.Name == pageId) found = true;
                else if (b.IsTracked) b.Lose();
            }
            foreach (ImageTargetBaseBehaviour b in All())
            {
                if (b.Name == pageId && !b.IsTracked)
                {
                    b.IsTracked = true;
                    Raise(b.TargetFound, b);
                }
            }
            return found;
        }

        /// <summary>The camera no longer sees any page.</summary>
        public static void LoseAll()
        {
            foreach (ImageTargetBaseBehaviour b in All())
            {
                if (b.IsTracked) b.Lose();
            }
        }

        void Lose()
        {
            IsTracked = false;
            Raise(TargetLost, this);
        }

        /// <summary>As the tracker does in its frame: an exception of a handler is logged, not thrown.</summary>
        static void Raise(Action<ImageTargetBaseBehaviour> handlers, ImageTargetBaseBehaviour b)
        {
            try { handlers?.Invoke(b); }
            catch (Exception e) { Engine.Report(e); }
        }

        static List<ImageTargetBaseBehaviour> All()
        {
            List<ImageTargetBaseBehaviour> list = new List<ImageTargetBaseBehaviour>();
            foreach (GameObject go in Engine.AllSceneObjects()) list.AddRange(go.GetComponents<ImageTargetBaseBehaviour>());
            return list;
        }
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour { }

    /// <summary>Reads QR codes in the camera image: raises TextDecoded with the text of a code it sees.</summary>
    public class QRCodeScannerBehaviour : MonoBehaviour
    {
        public event Action<string> TextDecoded;

        /// <summary>The camera sees a QR code: each active scanner decodes it. False when none is scanning.</summary>
        public static bool See(string text)
        {
            bool seen = false;
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (QRCodeScannerBehaviour scanner in go.GetComponents<QRCodeScannerBehaviour>())
                {
                    if (!scanner.enabled) continue;
                    seen = true;
                    scanner.TextDecoded?.Invoke(text);
                }
            }
            return seen;
        }
    }

    public class VideoPlayer
    {
        public enum VideoType { Normal }
    }

    /// <summary>
    /// Plays a clip file for its length of game time, then raises VideoReachEndEvent. A clip file of
    /// the stand-ins says its length as "duration=SECONDS"; any other file lasts one second.
    /// </summary>
    public class VideoPlayerBaseBehaviour : MonoBehaviour
    {
        public enum ScaleMode { FitWithinScreen, StretchToFill }

        public StorageType Storage { get; set; }
        public string Path { get; set; }
        public bool EnableAutoPlay { get; set; }
        public bool EnableLoop { get; set; }
        public VideoPlayer.VideoType Type { get; set; }
        public ScaleMode VideoScaleMode { get; set; }
        public event EventHandler VideoReachEndEvent;

        public bool IsOpen { get; private set; }
        public bool IsPlaying { get; private set; }
        public float Length { get; private set; }
        public float Position { get; private set; }

        public void Open()
        {
            string file = Path ?? "";
            if (file.StartsWith("file://")) file = file.Substring("file://".Length);
            IsOpen = File.Exists(file);
            if (!IsOpen) return;
            Match m = Regex.Match(File.ReadAllText(file), @"duration=([0-9.]+)");
            Length = m.Success ? float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : 1f;
            Position = 0;
            if (EnableAutoPlay) IsPlaying = true;
        }

        public bool Play()
        {
            if (!IsOpen) return false;
            IsPlaying = true;
            return true;
        }

        public bool Pause()
        {
            IsPlaying = false;
            return IsOpen;
        }

        public bool Stop()
        {
            IsPlaying = false;
            Position = 0;
            return IsOpen;
        }

        public void Close()
        {
            IsOpen = false;
            IsPlaying = false;
        }

        void Update()
        {
            if (!IsPlaying) return;
            Position += Time.deltaTime;
            if (Position < Length) return;
            if (EnableLoop)
            {
                Position = 0;
            }
            else
            {
                IsPlaying = false;
                Position = Length;
            }
            VideoReachEndEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class VideoPlayerBehaviour : VideoPlayerBaseBehaviour { }
}
