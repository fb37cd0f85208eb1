using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace Fentetra.Service
{
    /// <summary>
    /// File cache for server answers and map images: one file a name, in the Cache folder beside
    /// the program's assemblies. An entry's age is the time since its file was written.
    /// </summary>
    public class Cache
    {
        private static readonly string CacheFolder = Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Cache");

        /// <summary>
        /// Returns null when the file is missing or not younger than maxAge, so a maxAge of 0
        /// always misses.
        /// </summary>
        public static string Get(string name, TimeSpan maxAge)
        {
            string path = GetFreshPath(name, maxAge);
            return path == null ? null : File.ReadAllText(path);
        }

        public static void Add(string name, string text)
        {
            Directory.CreateDirectory(CacheFolder);
            File.WriteAllText(Path.Combine(CacheFolder, name), text);
        }

        public static Bitmap GetBitmap(string name, TimeSpan maxAge)
        {
            string path = GetFreshPath(name, maxAge);
            if (path == null)
            {
                return null;
            }

            // Copied so that the file is not held open by the returned bitmap.
            using (var stream = File.OpenRead(path))
            using (var bitmap = new Bitmap(stream))
            {
                return new Bitmap(bitmap);
            }
        }

        public static void Add(string name, Bitmap bitmap)
        {
            Directory.CreateDirectory(CacheFolder);
            bitmap.Save(Path.Combine(CacheFolder, name), ImageFormat.Bmp);
        }

        /// <summary>
        /// Deletes every cached file and returns how many there were.
        /// </summary>
        public static int Clear()
        {
            if (!Directory.Exists(CacheFolder))
            {
                return 0;
            }

            string[] files = Directory.GetFiles(CacheFolder);
            foreach (string file in files)
            {
                File.Delete(file);
            }

            return files.Length;
        }

        public static void Clear(string name)
        {
            string path = Path.Combine(CacheFolder, name);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private static string GetFreshPath(string name, TimeSpan maxAge)
        {
            string path = Path.Combine(CacheFolder, name);
            if (!File.Exists(path) || DateTime.Now - File.GetLastWriteTime(path) >= maxAge)
            {
                return null;
            }

            return path;
        }
    }
}
