/*
 * Response base that exposes an abstract Code and reads its attribute metadata from the concrete
 * class.
 */
namespace Starborne.Shared.Commons.Responses
{
    using System;

    public abstract class AResponse<TEnum,TAttrib>
        where TAttrib: Attribute
    {
        public abstract TEnum Code { get; }

        /// <summary>
        /// Reflection runs on every read, and an absent attribute gives null.
        /// </summary>
        protected TAttrib CodeAttribute { get { return (TAttrib)Attribute.GetCustomAttribute(GetType(), typeof(TAttrib)); } }

        public override string ToString()
        {
            return this.GetType().Name;
        }
    }
}
