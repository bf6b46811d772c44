// Stand-in for the engine's device and display settings (UnityEngine.Screen, Resolution, SystemInfo,
// QualitySettings, LayerMask): a 1280x720 screen and the facts of the machine this runs on.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }
    }

    public static class SystemInfo
    {
        private static string uid;

        // A hash of the machine and user names: the same on every run on one machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uid == null)
                {
                    using (var sha = SHA1.Create())
                    {
                        var h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        uid = BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
                    }
                }
                return uid;
            }
        }
        public static string deviceModel { get { return "PC (" + RuntimeInformation.OSArchitecture + ")"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static bool supportsVibration { get { return false; } }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    public static class QualitySettings
    {
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
    }

    // A set of layers as bits. Layer names are numbered as they are first asked for: the engine's built-in ones
    // first, then the program's own from 8 on.
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                int i = layers.IndexOf(layerName);
                if (i >= 0) return i;
                if (layers.Count >= 32) return -1;
                layers.Add(layerName);
                return layers.Count - 1;
            }
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}
