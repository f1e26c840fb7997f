/*
 * Five ints, four raw pointers, two names that marshal as string pointers, and one more pointer.
 * The marshaller never dereferences the IntPtr fields.
 */
using System;

namespace Concurrency
{
    public struct ServiceInfo
    {
        public int Type;

        public int State;

        public int Accepted;

        public int Control;

        public int ErrorLevel;

        public IntPtr Binary;

        public IntPtr Group;

        public IntPtr Tag;

        public IntPtr Dependency;

        public string DisplayName;

        public string ServiceName;

        public IntPtr Password;
    }
}
