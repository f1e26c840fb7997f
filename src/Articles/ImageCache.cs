/*
 * Caches images fetched by URL, in memory as one shared load task per URL and, when disk saving is
 * on, as files in a folder under the application's base directory. LoadAsync reuses a stored task
 * or starts LoadFileAsync on the thread pool. LoadFileAsync reads the disk file named by
 * GetCachePath and falls back to DownloadAsync, which writes what it decodes back to disk. All
 * pending loads share one cancellation source that CancelPending replaces. Disposing cancels
 * pending loads and disposes every image whose load finished.
 */
using System;
using System.Net.Http;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Articles
{
    public class ImageCache : IDisposable
    {
        private readonly string          cacheDirectory;
        /// <summary>
        /// Keyed by the URL string; a task stays here whether it is pending, finished or failed, so
        /// a failed load rethrows its exception to later callers until a forced reload replaces it.
        /// </summary>
        private readonly ConcurrentDictionary<string, Task<ImageResource>> tasks;
        private          CancellationTokenSource                cancellation;
        private          bool                                   disposed;
        private          bool                                   saveToDisk = true;

        public bool SaveToDisk
        {
            get
            {
                return saveToDisk;
            }
            set
            {
                saveToDisk = value;
            }
        }

        public ImageCache(bool c = true)
        {
            tasks = new ConcurrentDictionary<string, Task<ImageResource>>();
            cancellation = new CancellationTokenSource();
            SaveToDisk = c;

            // The folder is created only when disk saving is on at construction time.
            cacheDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, App2.ResourceStrings.ImageCacheFolder());

            if (SaveToDisk && !Directory.Exists(cacheDirectory))
            {
                Directory.CreateDirectory(cacheDirectory);
            }
        }

        public long Count
        {
            get
            {
                return tasks.Count;
            }
        }

        public async Task<ImageResource> LoadAsync(string c, bool m = false)
        {
            if (string.IsNullOrEmpty(c))
            {
                return null;
            }

            // When m is true the stored task is ignored and replaced, and LoadFileAsync skips the
            // disk file too, so the URL is fetched again from the network.
            if (!m && tasks.TryGetValue(c, out Task<ImageResource> p))
            {
                return await p;
            }

            // The lambda reads the current token when it runs, so a load started after
            // CancelPending uses the new source.
            Task<ImageResource> t = Task.Run(() => LoadFileAsync(c, m, cancellation.Token));
            tasks[c] = t;

            return await t;
        }

        private async Task<ImageResource> LoadFileAsync(string c, bool m, CancellationToken p)
        {
            string t = GetCachePath(c);

            // Any error reading or decoding the disk file is swallowed and the image is downloaded
            // instead.
            if (!m && SaveToDisk && File.Exists(t))
            {
                try
                {
                    using (var v = new FileStream(t, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return await ImageResource.FromStreamAsync(v).ConfigureAwait(false);
                    }
                }
                catch
                {

                }
            }

            return await DownloadAsync(c, t, p).ConfigureAwait(false);
        }

        private async Task<ImageResource> DownloadAsync(string c, string m, CancellationToken p)
        {
            p.ThrowIfCancellationRequested();

            var t = await HttpClientProvider.GetClient().GetAsync(c, p).ConfigureAwait(false);

            // Throws for a non-success status, which faults the stored task.
            t.EnsureSuccessStatusCode();

            using (var v = await t.Content.ReadAsStreamAsync().ConfigureAwait(false))
            {
                ImageResource x = await ImageResource.FromStreamAsync(v).ConfigureAwait(false);

                if (SaveToDisk && x != null)
                {
                    // A failed write is ignored, so the decoded image is still returned.
                    try { x.Image.Save(m); } catch { /* Do Nothing */ }
                }

                return x;
            }
        }

        private string GetCachePath(string c)
        {
            // The file name comes from CryptoHelper.HashPassword applied to the URL, plus the
            // configured extension.
            string m = CryptoHelper.HashPassword(c, 32);
            return Path.Combine(cacheDirectory, m + App2.ResourceStrings.ImageCacheExtension());
        }

        public ImageResource TryGetCached(string c)
        {
            // Returns null while the load is pending, after it failed or was cancelled, or when
            // the URL was never requested.
            if (!tasks.TryGetValue(c, out Task<ImageResource> m) || m.Status != TaskStatus.RanToCompletion)
            {
                return null;
            }

            return m.Result;
        }

        public void CancelPending()
        {
            var c = cancellation;

            // The new source is installed before the old one is cancelled, so loads started
            // afterwards are not cancelled.
            cancellation = new CancellationTokenSource();

            c.Cancel();
            c.Dispose();
        }

        protected virtual void ReleaseResources(bool c)
        {
            if (disposed)
            {
                return;
            }

            if (c)
            {
                CancelPending();

                foreach (var p in tasks.Values)
                {
                    // Only finished loads hold an image to dispose; pending ones were just
                    // cancelled.
                    if (p.Status == TaskStatus.RanToCompletion)
                    {
                        p.Result?.Dispose();
                    }
                }

                tasks.Clear();
                cancellation.Dispose();
            }

            disposed = true;
        }

        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        ~ImageCache()
        {
            ReleaseResources(false);
        }
    }
}
