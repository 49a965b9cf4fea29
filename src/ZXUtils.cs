/*
 * Helpers for gzip decoding, aspect-preserving image sizing and writing bytes to a file, plus
 * LogAgent, which forwards messages to Unity's Debug log.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace MelneLix
{
    public static class ZXUtils
    {
        //解压gzip
        public static byte[] GZipDecode(byte[] data)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                // The whole decompressed stream is held in memory.
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }

        //等比缩放到最大尺寸内，bySmallerSide按短边适配
        public static Vector2 GetFitableImageSize(int width, int height, int maxWidth, int maxHeight, bool bySmallerSide)
        {
            float sw = (float)maxWidth / width, sh = (float)maxHeight / height;
            // Fitting 200x100 into 100x100 gives sw 0.5 and sh 1. By default the smaller scale
            // gives 100x50; with bySmallerSide the larger scale gives 200x100, which fills the box
            // and overflows it.
            float scale = bySmallerSide ? Mathf.Max(sw, sh) : Mathf.Min(sw, sh);
            return new Vector2(width * scale, height * scale);
        }

        public static void SaveTextureData2File(string absPath, byte[] data)
        {
            // Creates any missing folders first; an existing file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(absPath));
            File.WriteAllBytes(absPath, data);
        }
    }

    public static class LogAgent
    {
        public static void Log(string msg)
        {
            Debug.Log(msg);
        }

        public static void LogWarning(string msg)
        {
            Debug.LogWarning(msg);
        }

        public static void LogError(string msg)
        {
            Debug.LogError(msg);
        }
    }
}
