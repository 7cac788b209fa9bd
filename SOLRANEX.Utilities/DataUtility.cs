using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace SOLRANEX.Utilities
{
    public static class DataUtility
    {
        /// <summary>
        /// Writes the text to the file in the folder, making the folder where it is missing
        /// </summary>
        public static void SaveFile(string fileName, string directory, string content)
        {
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, fileName), content, Encoding.UTF8);
        }

        /// <summary>
        /// Writes a ZIP archive at the path holding each named file
        /// </summary>
        public static void SaveFile(string fullPath, string directory, Dictionary<string, byte[]> files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            using (var archive = ZipFile.Open(fullPath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    using (var entry = archive.CreateEntry(file.Key).Open())
                    {
                        entry.Write(file.Value, 0, file.Value.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a ZIP archive at the path holding each named text file (UTF-8) and each named PDF (none when null)
        /// </summary>
        public static void SaveFile(string fullPath, Dictionary<string, string> files, IDictionary<string, byte[]> binaryFiles)
        {
            var entries = files.ToDictionary(f => f.Key, f => Encoding.UTF8.GetBytes(f.Value));
            foreach (var file in binaryFiles ?? new Dictionary<string, byte[]>())
            {
                entries[file.Key] = file.Value;
            }
            SaveFile(fullPath, (string)null, entries);
        }


        /// <summary>
        /// The bytes compressed with gzip
        /// </summary>
        public static byte[] Compressdata(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// The MD5 of the bytes, in lower-case hex
        /// </summary>
        public static string GetHashFromFile(byte[] data)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
