// Stands in for Unity's engine API: Screen (1920 x 1080 until SetResolution, which the host can call), Resolution, QualitySettings.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; internal set; } = true;
        public static Resolution[] resolutions
        {
            // Fixed list; Unity lists the display's modes.
            get { return new[] { new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1366, 768), new Resolution(1600, 900), new Resolution(1920, 1080) }; }
        }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            fullScreen = fullscreen;
            if (w == width && h == height) return;
            // Takes effect at once here; Unity applies it when the current frame ends.
            width = w;
            height = h;
            foreach (Component c in Engine.comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy) Engine.Call(c, "OnRectTransformDimensionsChange", null);
        }
    }

    public struct Resolution
    {
        public int width { get; private set; }
        public int height { get; private set; }
        internal Resolution(int w, int h) : this() { width = w; height = h; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
