// Stand-in for Unity's AssetBundle: a zip file whose every entry is one asset, named by its path without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        bool unloaded;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle ab = LoadFromMemory(File.ReadAllBytes(path));
            if (ab != null) ab.name = Path.GetFileName(path);
            return ab;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) return null;
            AssetBundle ab = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (Stream s = e.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            ab.entries[e.FullName] = ms.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Error while reading AssetBundle header!");
                return null;
            }
            return ab;
        }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (string key in entries.Keys) names.Add(key.ToLowerInvariant());
            return names.ToArray();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded)
            {
                Debug.LogError("AssetBundle has been unloaded: " + this.name);
                return null;
            }
            string entry = Find(name);
            if (entry == null) return null;
            Object main = Load(entry);
            if (type.IsInstanceOfType(main)) return main;
            if (type == typeof(Sprite) && main is Texture2D)
            {
                Object sprite;
                if (!loaded.TryGetValue(entry + "|sprite", out sprite))
                {
                    Texture2D tex = (Texture2D)main;
                    sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    loaded[entry + "|sprite"] = sprite;
                }
                return sprite;
            }
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded.Values) DestroyImmediate(o, true);
            loaded.Clear();
            entries.Clear();
            unloaded = true;
        }

        // Matches the entry path or the file name, each with or without its extension, ignoring case.
        string Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (string key in entries.Keys)
            {
                string file = Path.GetFileName(key);
                if (Same(key, name) || Same(StripExt(key), name) || Same(file, name) || Same(StripExt(file), name)) return key;
            }
            return null;
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static string StripExt(string path)
        {
            string ext = Path.GetExtension(path);
            return path.Substring(0, path.Length - ext.Length);
        }

        Object Load(string entry)
        {
            Object asset;
            if (loaded.TryGetValue(entry, out asset)) return asset;
            string assetName = StripExt(Path.GetFileName(entry));
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            byte[] data = entries[entry];
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                tex.name = assetName;
                asset = tex;
            }
            else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
                asset = new AudioClip(assetName, data);
            else if (ext == ".ttf" || ext == ".otf")
                asset = new Font(assetName, data);
            else if (ext == ".prefab")
                asset = GameObject.CreateTemplate(assetName, true);
            else
                asset = new TextAsset(assetName, data);   // .txt .bytes .lua .csv .json .ini .xml and any other file
            loaded[entry] = asset;
            return asset;
        }
    }
}
