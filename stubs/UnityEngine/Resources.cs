// Stand-in for Unity's Resources: loads Sprite (.png), AudioClip (.wav) and TextAsset (.json/.txt) from Player.DataPath/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((type, path), out var o) && o != null) return o;
            o = Read(Path.Combine(Player.DataPath, "Resources", path), type);
            if (o != null) cache[(type, path)] = o;
            return o;
        }

        static Object Read(string file, Type type)
        {
            string name = Path.GetFileName(file);
            if (type == typeof(Sprite) || type == typeof(Object) && File.Exists(file + ".png"))
            {
                if (!File.Exists(file + ".png")) return null;
                var b = File.ReadAllBytes(file + ".png");
                if (b.Length < 24) return null;
                return Sprite.Create(name, BigEndian(b, 16), BigEndian(b, 20));
            }
            if (type == typeof(AudioClip) || type == typeof(Object) && File.Exists(file + ".wav"))
            {
                if (!File.Exists(file + ".wav")) return null;
                var b = File.ReadAllBytes(file + ".wav");
                int rate = b.Length >= 32 ? BitConverter.ToInt32(b, 28) : 0;
                return new AudioClip { name = name, length = rate > 0 ? (b.Length - 44f) / rate : 0 };
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (var ext in new[] { ".json", ".txt" })
                    if (File.Exists(file + ext)) return new TextAsset { name = name, text = File.ReadAllText(file + ext) };
            }
            return null;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }
}
