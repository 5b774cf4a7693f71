/*
 * Delegate that turns a byte array back into an object.
 */
using System;

namespace Prosper
{
    public delegate Object FromBytesMethod(byte[] bytes);
}
