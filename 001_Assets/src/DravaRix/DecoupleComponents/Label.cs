/*
 * Attribute that attaches a display label to a method, plus static helpers that read it back from
 * a delegate's method through reflection. When no label is present, the two GetLabelOfAction
 * overloads log a warning, passing the delegate target as context only if it is a Unity object,
 * and return the method name.
 */
using System;
using System.Linq;
using DravaRix.DecoupleComponents;
using UnityEngine;

namespace DravaRix.DecoupleComponents
{
	public sealed class Label : Attribute
	{
		public readonly string Value;

		public Label(string label)
		{
			Value = label;
		}

		public static string GetLabelOfAction(Action action)
		{
			Label label = action.Method.GetCustomAttributes(true).OfType<Label>().FirstOrDefault();

			if (label == null)
			{
				Debug.LogWarningFormat(action.Target as UnityEngine.Object, "Please add a Label() attribute to {0}() on {1}.", action.Method.Name, action.Method.DeclaringType);
				return action.Method.Name;
			}

			return label.Value;
		}

		public static string GetLabelOfAction<TParam>(Action<TParam> action)
		{
			Label label = action.Method.GetCustomAttributes(true).OfType<Label>().FirstOrDefault();

			if (label == null)
			{
				Debug.LogWarningFormat(action.Target as UnityEngine.Object, "Please add a Label() attribute to {0}() on {1}.", action.Method.Name, action.Method.DeclaringType);
				return action.Method.Name;
			}

			return label.Value;
		}

		public static string GetLabelOfActionOrParamType<TParam>(Action<TParam> action)
		{
			Label label = action.Method.GetCustomAttributes(true).OfType<Label>().FirstOrDefault();

			// This variant falls back silently to the name of the generic parameter type, with no
			// warning.
			if (label == null)
				return typeof(TParam).ToStringSharp();

			return label.Value;
		}
	}
}
