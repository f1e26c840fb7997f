/*
 * Inline 32-byte Content followed by a Version byte; alignment pads the total from 33 to 36 bytes.
 */
using System;

namespace Concurrency
{
    public struct Envelope
    {
        public Content Content;

        public byte Version;
    }
}
