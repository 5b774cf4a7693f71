using System.Collections.Generic;
using Assets.Code.Components.Interface;
using UnityEngine;

namespace Assets.Code.Components.Object_Pools
{
    /// <summary>
    /// Shared pool of view elements: Pull hands out a parked copy of a prefab or a new one, Push
    /// parks an element, inactive under the pool, for the next Pull of its prefab.
    /// </summary>
    public class ViewElementPool : SingletonMonoBehaviour<ViewElementPool>
    {
        private readonly Dictionary<AViewElement, Stack<AViewElement>> _parked = new Dictionary<AViewElement, Stack<AViewElement>>();
        private readonly Dictionary<AViewElement, AViewElement> _prefabOf = new Dictionary<AViewElement, AViewElement>();

        /// <summary>
        /// The element comes back active; with init set it is also initialised without a parent.
        /// </summary>
        public AViewElement Pull(AViewElement prefab, bool init = true)
        {
            AViewElement element = null;
            Stack<AViewElement> parked;
            if (_parked.TryGetValue(prefab, out parked))
            {
                // Parked copies destroyed with their scene are skipped.
                while (parked.Count > 0 && element == null)
                    element = parked.Pop();
            }

            if (element == null)
            {
                element = Instantiate(prefab);
                _prefabOf[element] = prefab;
            }

            element.gameObject.SetActive(true);
            if (init)
                element.Init();

            return element;
        }

        /// <summary>
        /// Deactivating the element discards it. An element the pool did not hand out is
        /// destroyed, since no prefab is known to park it under.
        /// </summary>
        public void Push(AViewElement element)
        {
            if (element == null)
                return;

            AViewElement prefab;
            if (!_prefabOf.TryGetValue(element, out prefab))
            {
                Destroy(element.gameObject);
                return;
            }

            element.gameObject.SetActive(false);
            element.transform.SetParent(transform, false);

            Stack<AViewElement> parked;
            if (!_parked.TryGetValue(prefab, out parked))
                _parked.Add(prefab, parked = new Stack<AViewElement>());

            if (!parked.Contains(element))
                parked.Push(element);
        }
    }
}
