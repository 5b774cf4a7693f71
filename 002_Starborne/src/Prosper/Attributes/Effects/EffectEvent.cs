/*
 * Callback signature that receives the IEffective passed as sender by whoever raises it.
 */
namespace Prosper.Attributes.Effects
{
	public delegate void EffectEvent(IEffective sender);
}
