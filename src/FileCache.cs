/*
 * Downloads a batch of URLs into the cache_tmp folder and lets the caller then merge that folder
 * into the cache folder or throw it away. Each file is named from its URL, so lookups by URL
 * (IsFileCached, GetFilePath, DeleteFile) see only the merged cache folder, and a download stays
 * invisible to them until MergeTemporaryCache runs. CacheFilesTemporary is a coroutine that must
 * be driven by a MonoBehaviour; it starts every request before its first yield and reports the
 * whole batch through one filesCachedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace FenveNor.Util
{
    public class FilesCachedEventArgs : EventArgs
    {
        public string[] urls;
        public bool success;

        public FilesCachedEventArgs(string[] urls, bool success)
        {
            this.urls = urls;
            this.success = success;
        }
    }

    /// <summary>
    /// Keeps downloaded files by URL under persistentDataPath; new downloads go to a temporary
    /// folder first and are merged into the cache or cleared.
    /// </summary>
    public class FileCache
    {
        public event EventHandler<FilesCachedEventArgs> filesCachedEvent;

        private static string CacheFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "cache"); }
        }

        private static string TemporaryFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "cache_tmp"); }
        }

        // The file name is the URL's hash, with the URL's extension kept.
        private static string FileName(string url)
        {
            string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url)));
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? hash + Path.GetExtension(uri.AbsolutePath) : hash;
        }

        public bool IsFileCached(string url)
        {
            return File.Exists(GetFilePath(url));
        }

        public string GetFilePath(string url)
        {
            return Path.Combine(CacheFolder, FileName(url));
        }

        public void DeleteFile(string url)
        {
            File.Delete(GetFilePath(url));
        }

        public void ClearCache()
        {
            if (Directory.Exists(CacheFolder))
                Directory.Delete(CacheFolder, true);
        }

        public void MergeTemporaryCache()
        {
            if (!Directory.Exists(TemporaryFolder))
                return;
            Directory.CreateDirectory(CacheFolder);
            foreach (string file in Directory.GetFiles(TemporaryFolder))
                File.Move(file, Path.Combine(CacheFolder, Path.GetFileName(file)), true);
            Directory.Delete(TemporaryFolder, true);
        }

        public void ClearTemporaryCache()
        {
            if (Directory.Exists(TemporaryFolder))
                Directory.Delete(TemporaryFolder, true);
        }

        /// <summary>
        /// Downloads every URL into the temporary folder, then raises filesCachedEvent once; it
        /// succeeds when every download came without error.
        /// </summary>
        public IEnumerator CacheFilesTemporary(string[] urls, MonoBehaviour caller)
        {
            List<WWW> downloads = new List<WWW>();
            foreach (string url in urls)
                downloads.Add(new WWW(url));

            // A failed download is logged and not written, while the loop carries on with the
            // rest. The event still fires at the end, with success false if even one URL failed.
            bool success = true;
            for (int i = 0; i < urls.Length; i++)
            {
                // The requests were all started above, so they download in parallel. Yielding on
                // them one at a time, in order, only sets the order in which they are checked.
                yield return downloads[i];
                if (downloads[i].error == null)
                {
                    Directory.CreateDirectory(TemporaryFolder);
                    File.WriteAllBytes(Path.Combine(TemporaryFolder, FileName(urls[i])), downloads[i].bytes);
                }
                else
                {
                    Debug.Log("could not cache " + urls[i] + ": " + downloads[i].error);
                    success = false;
                }
            }

            if (filesCachedEvent != null)
                filesCachedEvent(this, new FilesCachedEventArgs(urls, success));
        }
    }
}
