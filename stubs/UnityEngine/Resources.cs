// Stand-in for the Unity engine: Resources, reading the files under Application.dataPath/Resources,
// the asset types it gives, and the asynchronous load.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// The Assets folder beside the running program.
        /// </summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AsyncOperation
    {
        public event Action<AsyncOperation> completed;

        internal void Done()
        {
            if (completed != null)
                completed(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal string path;
        internal int frame;

        public Object asset { get; private set; }

        internal void Complete()
        {
            asset = Resources.Load(path);
            Done();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The file at path, with any extension, under Resources: .png gives a Texture, .wav an
        /// AudioClip, .txt a TextAsset, .prefab a GameObject template (one component type name a
        /// line). Null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                byte[] bytes = File.ReadAllBytes(file);
                Object asset = Read(name, Path.GetExtension(file).ToLowerInvariant(), bytes);
                if (asset != null)
                {
                    asset.name = name;
                    asset.byteSize = bytes.Length;
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// Completes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path)
        {
            ResourceRequest request = new ResourceRequest { path = path, frame = Time.frameCount };
            StandIn.pendingLoads.Add(request);
            return request;
        }

        static Object Read(string name, string extension, byte[] bytes)
        {
            switch (extension)
            {
                case ".png":
                    // The IHDR chunk holds width and height, big-endian, at bytes 16 and 20.
                    return new Texture { width = BigEndian(bytes, 16), height = BigEndian(bytes, 20) };
                case ".wav":
                    return new AudioClip { length = WavLength(bytes) };
                case ".txt":
                    return new TextAsset { text = new StreamReader(new MemoryStream(bytes)).ReadToEnd() };
                case ".prefab":
                    GameObject template = GameObject.Template(name);
                    foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
                    {
                        Type type = FindType(line.Trim());
                        if (type != null)
                            template.AddComponent(type);
                    }
                    return template;
            }
            return null;
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        /// <summary>
        /// The data chunk's size over the fmt chunk's bytes per second.
        /// </summary>
        static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int at = 12; at + 8 <= b.Length; at += 8 + BitConverter.ToInt32(b, at + 4))
            {
                string id = Encoding.ASCII.GetString(b, at, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(b, at + 16);
                else if (id == "data")
                    return (float)BitConverter.ToInt32(b, at + 4) / byteRate;
            }
            return 0f;
        }

        static Type FindType(string typeName)
        {
            if (typeName.Length == 0)
                return null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(typeName);
                if (t != null)
                    return t;
            }
            return null;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// The stand-in counts a loaded asset as the size of the file it was read from.
        /// </summary>
        public static long GetRuntimeMemorySizeLong(Object o) { return o == null ? 0 : o.byteSize; }
    }
}
