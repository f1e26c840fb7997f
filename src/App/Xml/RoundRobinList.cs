/*
 * Hands out strings from a duplicate-free list in rotation. Adding, removing and picking the next
 * item all take one lock, so the cursor and the list always change together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App2;

namespace App.Xml
{
    /// <summary>
    /// 请求链接管理
    /// </summary>
    public class RoundRobinList : List<string>
    {
        private object lockobj = new object();

        /// <summary>
        /// Position of the item last returned by Next. It starts at 0, so on a fresh list of a, b,
        /// c the calls return b, c, a, b.
        /// </summary>
        private int index = 0;

        /// <summary>
        /// 添加链接控制
        /// </summary>
        /// <param name="i">链接配置信息</param>
        public void AddUnique(string i)
        {
            lock (lockobj)
            {
                if (!Contains(i))
                    Add(i);
            }
        }

        /// <summary>
        /// 移除链接控制
        /// </summary>
        /// <param name="i">链接配置信息</param>
        public void RemoveKeepingCursor(string i)
        {
            lock (lockobj)
            {
                var position = IndexOf(i);
                // Moving the cursor back when an earlier item is removed keeps it on the same
                // item. With a, b, c and the cursor on c, removing a leaves the cursor at index 1,
                // which is still c.
                if (position >= 0 && index > position)
                    index--;
                Remove(i);
            }
        }

        /// <summary>
        /// 依次返回控制
        /// </summary>
        public string Next()
        {
            lock (lockobj)
            {
                if (Count == 0)
                    throw new Exception(ResourceStrings.akui());

                // This also wraps when a removal left index at or past Count. With one item it
                // always returns index 0.
                if (index >= (Count - 1))
                {
                    index = 0;
                }
                else
                {
                    index++;
                }
                return this[index];
            }
        }
    }
}
