// Stand-in for the scroll adapter (frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter:
// ScrollRectItemsAdapter8, ScrollRectItemsAdapter.BaseParams, BaseItemViewsHolder), which no
// registry serves: it fills a scroll view's content with one views holder per item, made by the
// subclass and updated by it with its item's data. As nothing is drawn there is no culling: every
// item has its holder, and holders are reused when the count changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
	/// <summary>
	/// Holds the settings type the adapters share.
	/// </summary>
	public class ScrollRectItemsAdapter
	{
		/// <summary>
		/// The scroll view the adapter fills.
		/// </summary>
		[Serializable]
		public class BaseParams
		{
			public ScrollRect scrollRect;
		}
	}

	/// <summary>
	/// The views of one item: the root object made from the prefab, and the index of the item it
	/// shows.
	/// </summary>
	public class BaseItemViewsHolder
	{
		public RectTransform root;

		public int itemIndex;

		/// <summary>
		/// Makes the root as a copy of the prefab, activating it and collecting the views if asked.
		/// </summary>
		public void Init(RectTransform rootPrefab, int itemIndex, bool activateRootGameObject = true, bool callCollectViews = true)
		{
			root = UnityEngine.Object.Instantiate(rootPrefab);
			this.itemIndex = itemIndex;
			if (activateRootGameObject)
			{
				root.gameObject.SetActive(true);
			}
			if (callCollectViews)
			{
				CollectViews();
			}
		}

		/// <summary>
		/// Finds the views under the root; a subclass looks up its components here.
		/// </summary>
		public virtual void CollectViews()
		{
		}
	}

	/// <summary>
	/// Fills the scroll view's content with the items' views holders; the subclass makes and
	/// updates them and gives each item's size.
	/// </summary>
	public abstract class ScrollRectItemsAdapter8<TParams, TItemViewsHolder> : IDisposable
		where TParams : ScrollRectItemsAdapter.BaseParams
		where TItemViewsHolder : BaseItemViewsHolder
	{
		protected TParams _Params;

		readonly List<TItemViewsHolder> holders = new List<TItemViewsHolder>();

		public void Init(TParams parameters)
		{
			_Params = parameters;
		}

		/// <summary>
		/// Shows the given number of items: a holder is made for each new index, reused holders
		/// are updated for their index, holders beyond the count are destroyed, and the content
		/// is sized to the items along the scroll direction.
		/// </summary>
		public virtual void ChangeItemCountTo(int itemsCount)
		{
			while (holders.Count > itemsCount)
			{
				var last = holders[holders.Count - 1];
				holders.RemoveAt(holders.Count - 1);
				if (last.root != null)
				{
					UnityEngine.Object.Destroy(last.root.gameObject);
				}
			}
			var content = _Params.scrollRect != null ? _Params.scrollRect.content : null;
			var horizontal = _Params.scrollRect != null && _Params.scrollRect.horizontal;
			var total = 0f;
			for (var i = 0; i < itemsCount; i++)
			{
				TItemViewsHolder holder;
				if (i < holders.Count)
				{
					holder = holders[i];
					holder.itemIndex = i;
				}
				else
				{
					holder = CreateViewsHolder(i);
					holders.Add(holder);
					if (content != null && holder.root != null)
					{
						holder.root.SetParent(content, false);
					}
				}
				UpdateViewsHolder(holder);
				total += horizontal ? GetItemWidth(i) : GetItemHeight(i);
			}
			if (content != null)
			{
				var size = content.sizeDelta;
				if (horizontal)
				{
					size.x = total;
				}
				else
				{
					size.y = total;
				}
				content.sizeDelta = size;
			}
		}

		protected abstract float GetItemHeight(int index);

		protected abstract float GetItemWidth(int index);

		protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

		protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

		/// <summary>
		/// Destroys the holders' objects.
		/// </summary>
		public virtual void Dispose()
		{
			foreach (var holder in holders)
			{
				if (holder.root != null)
				{
					UnityEngine.Object.Destroy(holder.root.gameObject);
				}
			}
			holders.Clear();
		}
	}
}
