/*
 * Base for movement requests. IsValid calls the subclass's CheckValidity, and BuildTooltip
 * forwards to the subclass's ToTooltip.
 */
using System.Text;
using Starborne.Commons.Events;
namespace Prosper.UI
{
    public abstract class MovementRequest : ITooltipObject
    {
        /// <summary>
        /// The result is not cached, so validity is checked again on every read.
        /// </summary>
        public MovementValidity IsValid => CheckValidity();

        protected abstract MovementValidity CheckValidity();
        public void BuildTooltip(StringBuilder container) => ToTooltip(container);
        protected abstract void ToTooltip(StringBuilder sb);
    }
}
