// Part of the engine stand-in: sends the engine's life-cycle messages (Awake, OnEnable, OnDisable,
// OnDestroy) to components as game objects are activated, deactivated and destroyed.
using System.Linq;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static void Awake(Component c)
		{
			if (c.awoken || c.destroyed)
			{
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour)
			{
				EnginePlayer.SendMessage(c, "Awake");
			}
		}

		internal static void Enable(Component c)
		{
			if (c is Behaviour b && b.enabled && b.awoken && !b.enabledInEffect && !b.destroyed)
			{
				b.enabledInEffect = true;
				if (b is MonoBehaviour)
				{
					EnginePlayer.SendMessage(b, "OnEnable");
				}
			}
		}

		internal static void Disable(Component c)
		{
			if (c is Behaviour b && b.enabledInEffect)
			{
				b.enabledInEffect = false;
				if (b is MonoBehaviour)
				{
					EnginePlayer.SendMessage(b, "OnDisable");
				}
			}
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!go.activeInHierarchy && active)
				{
					return;
				}
				if (active)
				{
					Awake(c);
					Enable(c);
				}
				else
				{
					Disable(c);
					if (c is MonoBehaviour mb)
					{
						EnginePlayer.StopCoroutines(mb, r => true);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				if (child.gameObject.activeSelf && !child.gameObject.destroyed)
				{
					HierarchyActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			Disable(c);
			if (c is MonoBehaviour mb)
			{
				EnginePlayer.StopCoroutines(mb, r => true);
				EnginePlayer.CancelInvokes(mb, null);
				if (c.awoken)
				{
					EnginePlayer.SendMessage(c, "OnDestroy");
				}
			}
			c.destroyed = true;
		}
	}
}
