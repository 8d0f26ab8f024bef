// Stand-in for the ShareREC screen recorder (cn.sharerec): StartRecorder marks the game time and
// StopRecorder writes a small clip file (*.mp4) of that length into the recorder's video folder.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace cn.sharerec
{
    public delegate void OnReturnFromShareHandler();

    public class ShareREC
    {
        public static OnReturnFromShareHandler OnReturnFromShareHandler;
        /// <summary>The folder the recorder saves into: its cache folder under the app's package.</summary>
        public static Func<string> VideoFolder = () => Path.Combine(UnityEngine.Application.persistentDataPath, "videoes");
        static float startTime = -1;

        public static void StartRecorder() { startTime = Engine.Time; }

        public static void StopRecorder()
        {
            if (startTime < 0) return;
            string folder = VideoFolder();
            Directory.CreateDirectory(folder);
            float length = Engine.Time - startTime;
            startTime = -1;
            string file = Path.Combine(folder, "rec" + DateTime.Now.Ticks + ".mp4");
            File.WriteAllText(file, "clip duration=" + length.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
        }

        // The clip's caption and attributes go with a share of it, which the stand-in does not make.
        public static void SetText(string text) { }
        public static void AddCustomAttr(string key, string value) { }
        public static void ShowShare() { OnReturnFromShareHandler?.Invoke(); }
    }
}
