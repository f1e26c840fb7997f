/*
 * Holds images under string keys in a dictionary and a WinForms ImageList kept in step, so one key
 * finds both the resource and its image in list controls; enumeration yields the resources.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Articles
{
    public sealed class ImageCollection : IDisposable, IEnumerable<ImageResource>
    {
        private readonly ImageList imageList = new ImageList();
        private readonly Dictionary<string, ImageResource> images = new Dictionary<string, ImageResource>();

        public ImageList Images
        {
            get
            {
                return this.imageList;
            }
        }

        public void Add(string c, ImageResource m)
        {
            // Dictionary.Add throws on a duplicate key before the ImageList is touched, so both
            // stay in step.
            this.images.Add(c, m);

            this.imageList.Images.Add(
                c,
                m.Image
            );
        }

        public void Remove(string c)
        {
            this.images.Remove(c);
            this.imageList.Images.RemoveByKey(c);
        }

        public void Clear()
        {
            // Clearing and disposing leave the ImageResource objects themselves undisposed; their
            // owner releases them.
            this.images.Clear();
            this.imageList.Images.Clear();
        }

        public void Dispose()
        {
            this.Clear();
            this.imageList.Dispose();
        }

        public IEnumerator<ImageResource> GetEnumerator()
        {
            return this.images.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
