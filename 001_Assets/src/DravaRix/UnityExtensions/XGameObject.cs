/*
 * GameObject counterparts of the XComponent helpers. They fetch or add a component, filter the
 * object's components through XComponent's shared scratch list, and build a text path from a
 * format string using the same '$' and '&' tokens, though without the '@' type token.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Text;

namespace DravaRix.UnityExtensions
{
	public static class XGameObject
	{
		static StringBuilder _pathBuilder = new StringBuilder(200);

		/// <summary>
		/// Returns the existing T or adds one. A null or destroyed obj returns null through Unity's
		/// bool conversion.
		/// </summary>
		public static T RequestComponent<T>(this GameObject obj) where T : Component
		{
			if (!obj)
				return null;

			T component = obj.GetComponent<T>();

			if (!component)
				component = obj.AddComponent<T>();

			return component;
		}

		/// <summary>
		/// The object's components that pass the predicate, in their order on the object.
		/// </summary>
		public static Component[] GetComponents(this GameObject obj, Predicate<Component> predicate)
		{
			XComponent.AppendComponentListToTemp(list => obj.GetComponents(list), predicate);

			// Copies the filtered items out of XComponent's scratch list and clears it for the
			// next query.
			return XComponent.GetArrayFromTemp();
		}

		/// <summary>
		/// '$' expands to the reversed Ancestors() names joined by delimiter, computed once per
		/// call, and '&amp;' to the object's name. Other characters are copied literally. The
		/// static builder is shared by all calls and reset at the start of each.
		/// </summary>
		public static string GetPath(this GameObject obj, string delimiter, string format)
		{
			if (obj == null || string.IsNullOrEmpty(format))
				return string.Empty;

			string ancestors = null;

			_pathBuilder.Length = 0;

			for (int i = 0; i < format.Length; ++i)
			{
				switch (format[i])
				{
				case '$':
					if (ancestors == null)
						ancestors = obj.transform.Ancestors().Reverse().ToArrayString(x => x.name, delimiter, string.Empty, string.Empty);

					_pathBuilder.Append(ancestors);

					break;
				case '&':
					_pathBuilder.Append(obj.name);

					break;
				default:
					_pathBuilder.Append(format[i]);

					break;
				}
			}

			return _pathBuilder.ToString();
		}
	}
}
