using System;

namespace Prosper
{
    /// <summary>
    /// Delegate that turns an object into a byte array.
    /// </summary>
    public delegate Byte[] ToBytesMethod(Object obj);

}
