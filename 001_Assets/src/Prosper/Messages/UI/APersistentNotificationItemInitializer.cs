/*
 * The non-generic base lets a caller pick an initializer by its Handles type and pass untyped
 * data. The generic subclass creates an instance of Prefab, takes its TModule component and
 * initializes it with the data cast to T.
 */
using System;
using UnityEngine;

namespace Prosper.Messages.UI
{
	public abstract class APersistentNotificationItemInitializer : MonoBehaviour
	{
		public GameObject Prefab;
		public abstract Type Handles { get; }

		public abstract GameObject InitializeItem(object data);
	}

	public abstract class APersistentNotificationItemInitializer<TModule, T> : APersistentNotificationItemInitializer
		where TModule : APersistentNotificationItem<T> where T : Prosper.ClientObjects.Notifications.PersistentNotification
	{

		public override Type Handles => typeof(T);

		/// <summary>
		/// data must be a T, or the cast throws. The prefab must carry a TModule, or GetComponent
		/// returns null and Initialize fails.
		/// </summary>
		public override GameObject InitializeItem(object data)
		{
			var item = Instantiate(Prefab).GetComponent<TModule>();
			item.Initialize((T)data);
			return item.gameObject;
		}
	}

}
