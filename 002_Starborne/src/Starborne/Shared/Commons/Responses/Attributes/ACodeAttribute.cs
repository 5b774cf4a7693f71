/*
 * Base attribute carrying a one-byte code. The parameterless constructor leaves Code at zero.
 */
using System;

namespace Starborne.Shared.Commons.Responses.Attributes
{
    public abstract class ACodeAttribute : Attribute
    {
        public byte Code { get; }

        protected ACodeAttribute ()
        {
        }

        protected ACodeAttribute ( byte code )
        {
            Code = code;
        }
    }
}
