// Stand-in for Unity's Resources: loads Sprite (.png), AudioClip (.wav) and TextAsset (.json) from Player.DataPath/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!cache.TryGetValue((typeof(T), path), out var o) && (o = Read(Path.Combine(Player.DataPath, "Resources", path), typeof(T))) != null)
                cache[(typeof(T), path)] = o;
            return (T)o;
        }

        static Object Read(string file, Type type)
        {
            string name = Path.GetFileName(file);
            if (type == typeof(Sprite))
            {
                if (!File.Exists(file + ".png")) return null;
                var b = File.ReadAllBytes(file + ".png");
                return Sprite.Create(name, BigEndian(b, 16), BigEndian(b, 20));
            }
            if (type == typeof(AudioClip)) return File.Exists(file + ".wav") ? new AudioClip { name = name } : null;
            return File.Exists(file + ".json") ? new TextAsset { name = name, text = File.ReadAllText(file + ".json") } : null;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }
}
