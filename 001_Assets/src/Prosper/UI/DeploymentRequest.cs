/*
 * An abstract MovementRequest subtype that adds nothing but a public parameterless constructor.
 */
using Starborne.Commons.Events;

namespace Prosper.UI
{
    public abstract class DeploymentRequest : MovementRequest
    {
        public DeploymentRequest()
        {
        }
    }
}
