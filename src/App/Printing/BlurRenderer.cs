using System;
using System.Collections;
using System.Threading;

namespace App.Printing
{
	/// <summary>
	/// Renders queued blur images on one background thread shared by every HtmlLabel. Labels take
	/// it with Instance() and give it back with Release(); the thread ends with the last release.
	/// A queued run's RenderGate is set once its image is in the run's cache (or once the work is
	/// cancelled), so a paint waiting on the gate never waits for nothing.
	/// </summary>
	internal class BlurRenderer
	{
		private static readonly object instanceLock = new object();

		private static BlurRenderer instance;

		private static int references;

		private readonly Queue pending = new Queue();

		private readonly object renderLock = new object();

		private Thread worker;

		private bool stopping;

		private class WorkItem
		{
			public TextImageRenderer Renderer;

			public StyledLabel Label;

			public float DpiX;

			public float DpiY;

			public ManualResetEvent Gate;
		}

		public static BlurRenderer Instance()
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					instance = new BlurRenderer();
					instance.worker = new Thread(instance.Run);
					instance.worker.IsBackground = true;
					instance.worker.Start();
				}
				references++;
				return instance;
			}
		}

		public static void Release()
		{
			lock (instanceLock)
			{
				if (instance == null || --references > 0)
				{
					return;
				}
				BlurRenderer last = instance;
				instance = null;
				references = 0;
				last.Stop();
			}
		}

		/// <summary>
		/// Queues a run's image at the given resolution (TextImageRenderer.Queue).
		/// </summary>
		internal void Add(TextImageRenderer renderer, StyledLabel label, float dpiX, float dpiY)
		{
			WorkItem item = new WorkItem();
			item.Renderer = renderer;
			item.Label = label;
			item.DpiX = dpiX;
			item.DpiY = dpiY;
			item.Gate = renderer.RenderGate;
			lock (pending)
			{
				pending.Enqueue(item);
				Monitor.Pulse(pending);
			}
		}

		/// <summary>
		/// Drops the work still waiting. The queue does not record which label a run belongs to,
		/// so every waiting run is dropped; its gate is set and its next paint renders the image
		/// itself.
		/// </summary>
		public void Cancel(object owner)
		{
			lock (pending)
			{
				while (pending.Count > 0)
				{
					WorkItem item = (WorkItem)pending.Dequeue();
					if (item.Gate != null)
					{
						item.Gate.Set();
					}
				}
			}
		}

		/// <summary>
		/// Holds the worker between two images while the caller renders on its own thread.
		/// </summary>
		internal void hfp()
		{
			Monitor.Enter(renderLock);
		}

		/// <summary>
		/// Lets the worker go on after hfp.
		/// </summary>
		internal void hfq()
		{
			Monitor.Exit(renderLock);
		}

		/// <summary>
		/// Takes a rendered bitmap (TextImageRenderer.AddToNode), blurs it and stores the blurred
		/// copy in its renderer's cache under the item's key.
		/// </summary>
		internal void hfn(CachedItem item)
		{
			try
			{
				BlurFilter blurFilter = new BlurFilter(item.Renderer.BlurRadius);
				item.Renderer.GetImage(blurFilter.hnv(item.Image, item.Renderer.ForeColor), item.CacheKey);
			}
			finally
			{
				item.Image.Dispose();
			}
		}

		private void Stop()
		{
			Cancel(null);
			lock (pending)
			{
				stopping = true;
				Monitor.Pulse(pending);
			}
		}

		private void Run()
		{
			while (true)
			{
				WorkItem item;
				lock (pending)
				{
					while (pending.Count == 0 && !stopping)
					{
						Monitor.Wait(pending);
					}
					if (stopping)
					{
						return;
					}
					item = (WorkItem)pending.Dequeue();
				}
				try
				{
					lock (renderLock)
					{
						item.Renderer.AddToNode(this, item.Label, item.DpiX, item.DpiY);
					}
				}
				catch (Exception)
				{
					// A run whose font or renderer was disposed meanwhile is skipped; its paint
					// renders the image itself.
				}
				finally
				{
					if (item.Gate != null)
					{
						item.Gate.Set();
					}
				}
			}
		}
	}
}
