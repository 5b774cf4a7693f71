// XComponent.cs

using UnityEngine;

using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace DravaRix.UnityExtensions
{
	public static class XComponent
	{
		/// <summary>
		/// Shared scratch list that lets the helpers below avoid new lists. Each query expects it
		/// to be empty on entry and leaves it empty on return. The ToTemp methods are the
		/// exception: they leave their results in it until GetArrayFromTemp or CopyTempTo takes and
		/// clears them. A predicate or action passed to these helpers must not call back into them,
		/// because that would change _temp during the loop.
		/// </summary>
		static readonly List<Component> _temp = new List<Component>();
		
		/// <summary>
		/// Shared buffer for GetPath, reset to length 0 at the start of each call.
		/// </summary>
		static StringBuilder _pathBuilder = new StringBuilder(200);

		#region request

		/// <summary>
		/// Returns the first component of componentType on the object, or adds one when there is
		/// none. The test uses Unity's bool conversion, so a null or destroyed comp returns null,
		/// and a destroyed match counts as missing.
		/// </summary>
		public static Component RequestComponent(this Component comp, Type componentType)
		{
			if (!comp)
				return null;

			Component component = comp.GetComponent(componentType);

			if (!component)
				component = comp.gameObject.AddComponent(componentType);

			return component;
		}

		/// <summary>
		/// Generic form of the request above, with the same null and destroyed handling.
		/// </summary>
		public static T RequestComponent<T>(this Component comp) where T : Component
		{
			if (!comp)
				return null;

			T component = comp.GetComponent<T>();

			if (!component)
				component = comp.gameObject.AddComponent<T>();

			return component;
		}

		#endregion

		#region internal temp

		/// <summary>
		/// Result length equals the _temp count. Items that are not T become null through the as
		/// cast; for example, [Transform, Rigidbody] with T = Rigidbody gives [null, body].
		/// </summary>
		internal static T[] GetArrayFromTemp<T>() where T : class
		{
			T[] array = new T[_temp.Count];

			for (int i = 0; i < array.Length; ++i)
				array[i] = _temp[i] as T;

			_temp.Clear();

			return array;
		}

		internal static Component[] GetArrayFromTemp()
		{
			Component[] array = _temp.ToArray();

			_temp.Clear();

			return array;
		}

		/// <summary>
		/// Cast&lt;T&gt; throws if an element is not T. AddRange enumerates everything before the
		/// clear, so no items are lost.
		/// </summary>
		internal static void CopyTempTo<T>(List<T> results)
		{
			results.AddRange(_temp.Cast<T>());

			_temp.Clear();
		}

		#endregion
		
		#region list query

		/// <summary>
		/// Filters only the items that appendCommand adds after the starting count, compacting
		/// survivors in place; earlier entries are kept unchecked. Trace: [A,B] plus appended
		/// [C,D,E] with only D passing: i and j start at 2, D is written to index 2, i becomes 3,
		/// and the tail is removed, leaving [A,B,D]. Because i never exceeds j, a write never lands
		/// on an item not yet read.
		/// </summary>
		internal static void AppendComponentList<T>(Action<List<T>> appendCommand, Predicate<T> predicate, List<T> appendList) where T : Component
		{
			int i, j = i = appendList.Count;

			appendCommand(appendList);

			for (; j < appendList.Count; ++j)
			{
				T comp = appendList[j];

				if (predicate(comp) == true)
					appendList[i++] = comp; //will overwrite first elements
			}

			if (i < appendList.Count)
				appendList.RemoveRange(i, appendList.Count - i);
		}
		
		/// <summary>
		/// Does not clear _temp first, so any leftover items stay unfiltered ahead of the new ones.
		/// </summary>
		internal static void AppendComponentListToTemp(Action<List<Component>> appendCommand, Predicate<Component> predicate)
		{
			AppendComponentList(appendCommand, predicate, _temp);
		}

		/// <summary>
		/// Clears _temp, then keeps only items that are T and pass the predicate. They stay typed
		/// as Component, so a caller reads them back with GetArrayFromTemp&lt;T&gt; or CopyTempTo.
		/// </summary>
		internal static void AppendComponentListToTemp<T>(Action<List<Component>> appendCommand, Predicate<T> predicate) where T : class
		{
			int i, j = i = 0;

			_temp.Clear();
			appendCommand(_temp);

			for (; j < _temp.Count; ++j)
			{
				var comp = _temp[j] as T;

				if (comp != null && predicate(comp) == true)
					_temp[i++] = _temp[j]; //will overwrite first elements
			}

			if (i < _temp.Count)
				_temp.RemoveRange(i, _temp.Count - i);
		}

		/// <summary>
		/// Same compaction as above, with the type test as the only filter.
		/// </summary>
		internal static void AppendComponentListToTemp<T>(Action<List<Component>> appendCommand) where T : class
		{
			int i, j = i = 0;

			_temp.Clear();
			appendCommand(_temp);

			for (; j < _temp.Count; ++j)
			{
				var comp = _temp[j] as T;

				if (comp != null)
					_temp[i++] = _temp[j];
			}

			if (i < _temp.Count)
				_temp.RemoveRange(i, _temp.Count - i);
		}

		/// <summary>
		/// Returns the first match in the order appendCommand produced. It clears _temp on both
		/// exits but never before filling, so it relies on the list being empty on entry.
		/// </summary>
		internal static Component GetComponentWithPredicate(Action<List<Component>> appendCommand, Predicate<Component> predicate)
		{
			appendCommand(_temp);

			for (int i = 0; i < _temp.Count; ++i)
			{
				var obj = _temp[i];

				if (predicate(obj) == true)
				{
					_temp.Clear();

					return obj;
				}
			}

			_temp.Clear();

			return null;
		}

		/// <summary>
		/// T only needs to be a class, so an interface works here; items failing the as cast are
		/// skipped.
		/// </summary>
		internal static T GetComponentWithPredicate<T>(Action<List<Component>> appendCommand, Predicate<T> predicate) where T : class
		{
			appendCommand(_temp);

			for (int i = 0; i < _temp.Count; ++i)
			{
				var comp = _temp[i] as T;

				if (comp != null && predicate(comp) == true)
				{
					_temp.Clear();

					return comp;
				}
			}

			_temp.Clear();

			return null;
		}

		/// <summary>
		/// Used by GetComponentByInterface, where T is an interface, which is why the constraint is
		/// class rather than Component.
		/// </summary>
		internal static T GetComponentByType<T>(Action<List<Component>> appendCommand) where T : class
		{
			appendCommand(_temp);

			for (int i = 0; i < _temp.Count; ++i)
			{
				var comp = _temp[i] as T;

				if (comp != null)
				{
					_temp.Clear();

					return comp;
				}
			}

			_temp.Clear();

			return null;
		}

		/// <summary>
		/// The action runs while _temp still holds the list. The clear happens only after the loop,
		/// so an exception in the action leaves _temp filled.
		/// </summary>
		internal static void DoForEach<T>(Action<List<Component>> appendCommand, Action<T> action) where T : class
		{
			appendCommand(_temp);

			for (int i = 0; i < _temp.Count; ++i)
			{
				var comp = _temp[i] as T;

				if (comp != null)
					action(comp);
			}

			_temp.Clear();
		}

		internal static void DoForEach<T, TParam>(Action<List<Component>> appendCommand, Action<T, TParam> action, TParam param) where T : class
		{
			appendCommand(_temp);

			for (int i = 0; i < _temp.Count; ++i)
			{
				var comp = _temp[i] as T;

				if (comp != null)
					action(comp, param);
			}

			_temp.Clear();
		}

		internal static void DoForEach<T, TParam1, TParam2>(Action<List<Component>> appendCommand, Action<T, TParam1, TParam2> action, TParam1 param1, TParam2 param2) where T : class
		{
			appendCommand(_temp);

			for (int i = 0; i < _temp.Count; ++i)
			{
				var comp = _temp[i] as T;

				if (comp != null)
					action(comp, param1, param2);
			}

			_temp.Clear();
		}

		#region IncludingInactive

		/// <summary>
		/// Each overload in this region binds the includeInactive flag with Append.If, turning the
		/// two-argument command into the one-argument form, then defers to the matching method
		/// above.
		/// </summary>
		internal static void AppendComponentList<T>(Action<Boolean, List<T>> appendCommand, Predicate<T> predicate, List<T> appendList, Boolean includeInactive) where T : Component
		{
			AppendComponentList(Append<T>.If(includeInactive, appendCommand), predicate, appendList);
		}

		internal static void AppendComponentListToTemp(Action<Boolean, List<Component>> appendCommand, Predicate<Component> predicate, Boolean includeInactive)
		{
			AppendComponentList(Append<Component>.If(includeInactive, appendCommand), predicate, _temp);
		}

		internal static void AppendComponentListToTemp<T>(Action<Boolean, List<Component>> appendCommand, Predicate<T> predicate, Boolean includeInactive) where T : class
		{
			AppendComponentListToTemp<T>(Append<Component>.If(includeInactive, appendCommand), predicate);
		}

		internal static void AppendComponentListToTemp<T>(Action<Boolean, List<Component>> appendCommand, Boolean includeInactive) where T : class
		{
			AppendComponentListToTemp<T>(Append<Component>.If(includeInactive, appendCommand));
		}

		internal static Component GetComponentWithPredicate(Action<Boolean, List<Component>> appendCommand, Predicate<Component> predicate, Boolean includeInactive)
		{
			return GetComponentWithPredicate(Append<Component>.If(includeInactive, appendCommand), predicate);
		}

		internal static T GetComponentWithPredicate<T>(Action<Boolean, List<Component>> appendCommand, Predicate<T> predicate, Boolean includeInactive) where T : class
		{
			return GetComponentWithPredicate<T>(Append<Component>.If(includeInactive, appendCommand), predicate);
		}

		internal static T GetComponentByType<T>(Action<Boolean, List<Component>> appendCommand, Boolean includeInactive) where T : class
		{
			return GetComponentByType<T>(Append<Component>.If(includeInactive, appendCommand));
		}

		/// <summary>
		/// Always binds true, so inactive objects are included with no flag parameter.
		/// </summary>
		internal static void DoForEachIncludingInactice<T>(Action<Boolean, List<Component>> appendCommand, Action<T> action) where T : class
		{
			DoForEach(Append<Component>.If(true, appendCommand), action);
		}

		internal static void DoForEachIncludingInactice<T, TParam>(Action<Boolean, List<Component>> appendCommand, Action<T, TParam> action, TParam param) where T : class
		{
			DoForEach(Append<Component>.If(true, appendCommand), action, param);
		}

		internal static void DoForEachIncludingInactice<T, TParam1, TParam2>(Action<Boolean, List<Component>> appendCommand, Action<T, TParam1, TParam2> action, TParam1 param1, TParam2 param2) where T : class
		{
			DoForEach(Append<Component>.If(true, appendCommand), action, param1, param2);
		}

		#endregion

		#endregion
		
		#region children query

		/// <summary>
		/// Starts at each direct child, so the component's own object is skipped; Unity's
		/// GetComponentsInChildren is expected to clear results on each call, so results is
		/// cleared once and each child is queried into a separate list whose items are then
		/// appended to results.
		/// </summary>
		public static void GetComponentsInChildrenOnly<T>(this Component comp, List<T> results) where T : Component
		{
			results.Clear();
			// A separate list is needed because each child's query replaces its contents; AddRange
			// copies them into results before the next child refills it. Components of
			// grandchildren are included too, since each child search also covers that child's
			// descendants.
			var childResults = new List<T>();
			// Enumerating a Transform yields its direct children as object, hence the cast inside
			// the loop.
			foreach (var child in comp.transform)
			{
				((Transform)child).GetComponentsInChildren(childResults);
				results.AddRange(childResults);
			}
		}

		/// <summary>
		/// Same as the overload above, with includeInactive passed through to each child search.
		/// </summary>
		public static void GetComponentsInChildrenOnly<T>(this Component comp, Boolean includeInactive, List<T> results) where T : Component
		{
			results.Clear();
			var childResults = new List<T>();
			foreach (var child in comp.transform)
			{
				((Transform)child).GetComponentsInChildren(includeInactive, childResults);
				results.AddRange(childResults);
			}
		}

		#endregion
		
		/// <summary>
		/// Position of comp in the object's GetComponents order, or -1 from IndexOf if it is not
		/// found.
		/// </summary>
		public static int GetComponentIndex(this Component comp)
		{
			comp.GetComponents(_temp);

			int i = _temp.IndexOf(comp);

			_temp.Clear();

			return i;
		}

		public static void SetComponentIndex(this Component comp, int index)
		{

		}

		public static void PlaceComponentBelow(this Component comp, Component other)
		{

		}

		/// <summary>
		/// Tries the attachedRigidbody of the first Collider, which may sit on another object, and
		/// falls back to a Rigidbody on this object. Returns null when neither exists.
		/// </summary>
		public static Rigidbody GetBody(this Component comp)
		{
			Collider collider = comp.GetComponent<Collider>();
			Rigidbody body = collider ? collider.attachedRigidbody : null;

			if (body == null)
				body = comp.GetComponent<Rigidbody>();

			return body;
		}

		/// <summary>
		/// First component on the object that implements the interface T, or null when none does.
		/// </summary>
		public static T GetComponentByInterface<T>(this Component comp) where T : class
		{
			return GetComponentByType<T>(list => comp.GetComponents(list));
		}

		/// <summary>
		/// Unity's bool conversion makes a null or destroyed comp give null instead of calling
		/// GetComponent.
		/// </summary>
		public static T TryGet<T>(this Component comp) where T : Component
		{
			return comp ? comp.GetComponent<T>() : null;
		}

		#region Full Path

		/// <summary>
		/// Format "$/&amp;": ancestor names joined by "/", a literal slash, then the component's
		/// name.
		/// </summary>
		public static string GetFullPath(this Component comp)
		{
			return comp.GetPath("/", "$/&");
		}

		/// <summary>
		/// Same path as above, with a slash and the component's type name from ToStringSharp
		/// appended.
		/// </summary>
		public static string GetFullPathWithType(this Component comp)
		{
			return comp.GetPath("/", "$/&/@");
		}

		#endregion

		public static string GetPath(this Component comp, string format)
		{
			return GetPath(comp, "/", format);
		}

		/// <summary>
		/// Expands tokens: '$' becomes the reversed Ancestors() names joined by delimiter, '&amp;'
		/// the component's name, and '@' its type name. Every other character is copied literally,
		/// so the '/' in a format ignores delimiter. Ancestors and type name are computed at most
		/// once, even if a token repeats. A null or destroyed comp, or an empty format, returns
		/// string.Empty.
		/// </summary>
		public static string GetPath(this Component comp, string delimiter, string format)
		{
			if (comp == null || string.IsNullOrEmpty(format))
				return string.Empty;

			string ancestors	= null;
			string typeName		= null;

			_pathBuilder.Length = 0;

			for (int i = 0; i < format.Length; ++i)
			{
				switch (format[i])
				{
				case '$':
					if (ancestors == null)
						ancestors = comp.transform.Ancestors().Reverse().ToArrayString(x => x.name, delimiter, string.Empty, string.Empty);

					_pathBuilder.Append(ancestors);

					break;
				case '&':
					_pathBuilder.Append(comp.name);

					break;
				case '@':
					if (typeName == null)
						typeName = comp.GetType().ToStringSharp();

					_pathBuilder.Append(typeName);

					break;
				default:
					_pathBuilder.Append(format[i]);

					break;
				}
			}

			return _pathBuilder.ToString();
		}

		/// <summary>
		/// Adapts a command taking an include-inactive flag into a list-only command by fixing the
		/// flag to true or false.
		/// </summary>
		sealed class Append<T>
		{
			Action<Boolean, List<T>> _originalAppendCommand;

			public Append(Action<Boolean, List<T>> appendCommand)
			{
				_originalAppendCommand = appendCommand;
			}

			public void AppendAll(List<T> list)
			{
				_originalAppendCommand(true, list);
			}

			public void AppendActiveOnly(List<T> list)
			{
				_originalAppendCommand(false, list);
			}

			/// <summary>
			/// Allocates a new Append on each call and returns one of its two methods as the
			/// delegate.
			/// </summary>
			public static Action<List<T>> If(Boolean includeInactive, Action<Boolean, List<T>> appendCommand)
			{
				if (includeInactive)
					return new Append<T>(appendCommand).AppendAll;

				return new Append<T>(appendCommand).AppendActiveOnly;
			}
		}
	}
}
