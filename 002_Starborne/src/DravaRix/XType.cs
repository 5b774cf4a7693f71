/*
 * Renders a System.Type as C#-style text, turning generic arity suffixes into angle brackets,
 * arrays into bracket suffixes and common CLR names into C# keywords. The recursive helper walks
 * element and argument types down to a fixed depth, writing into one shared builder.
 */
using System;
using System.Text;

namespace DravaRix
{
   /// <summary>
	/// Contains extension methods for System.Type.
	/// </summary>
	public static class XType
	{
		/// <summary>
		/// Converts a Type variable to a typename familiar in C#.
		/// </summary>
		/// <returns>C#-compatible name of a type</returns>
		/// <param name="type">type name of the type thisValue.</param>
		public static string ToStringSharp(this Type type)
		{
			if (type == null)
			{
				return "unknown type";
			}
			else if (!type.IsArray && !type.IsGenericType)
			{
				// Plain types return Name without the keyword mapping, so typeof(int) gives Int32
				// here; only the recursive path maps names.
				return type.Name;
			}
			else
			{
				var builder = new StringBuilder();
				ToStringSharpRecursive(type, builder);
				return builder.ToString();
			}
		}

		public static string ToStringSharp(this Type type, string prefix, string postfix)
		{
			// This overload always takes the recursive path, so int becomes "int" and a null type
			// yields prefix + "unknown type" + postfix.
			var builder = new StringBuilder(prefix);
			ToStringSharpRecursive(type, builder);
			builder.Append(postfix);
			return builder.ToString();
		}

		private static void ToStringSharpRecursive(Type type, StringBuilder builder, int level = 20)
		{
			// level starts at 20 and drops by one for each nested element or argument type; past
			// that depth the text "unknown type" is written instead.
			if (type == null || level < 0)
			{
				builder.Append("unknown type");
				return;
			}
			if (type.IsArray)
			{
				ToStringSharpRecursive(type.GetElementType(), builder, level - 1);
				// Rank r adds r - 1 commas, so int[,] has rank 2 and gives [,]. A jagged int[][]
				// recurses on int[] first and yields int[][].
				builder.Append('[').Append(',', type.GetArrayRank() - 1).Append(']');
			}
			else
			{
				var args = type.GetGenericArguments();
				if (args.Length == 0)
				{
					builder.Append(GetTypeName(type.Name));
				}
				else
				{
					var name = type.Name;
					builder.Append(
						GetTypeName(name.Substring(0, name.Length - (args.Length > 9 ? 3 : 2)))
					).Append('<');
					for (var idx = 0; idx < args.Length; ++idx)
					{
						if (idx > 0)
						{
							builder.Append(',');
						}
						ToStringSharpRecursive(args[idx], builder, level - 1);
					}
					builder.Append('>');
				}
			}
		}

		private static string GetTypeName(string name)
		{
			switch (name)
			{
				case "Boolean":
					return "bool";
				case "Single":
					return "float";
				case "Int32":
					return "int";
				case "Double":
					return "double";
				case "Byte":
					return "byte";
				case "Int64":
					return "long";
				case "Int16":
					return "short";
				case "UInt64":
					return "ulong";
				case "UInt32":
					return "uint";
				case "UInt16":
					return "ushort";
				case "String":
					return "string";
				case "Char":
					return "char";
				case "Object":
					return "object";
				default:
					return name;
			}
		}
	}
}
