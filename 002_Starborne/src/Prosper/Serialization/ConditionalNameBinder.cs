/*
 * Resolves serialized type names by placing the type name into a format string and loading that
 * type, ignoring the assembly name; Type.GetType returns null when no type matches.
 */
using System;
using System.Runtime.Serialization;

namespace Prosper.Serialization
{
	public class ConditionalNameBinder : SerializationBinder
	{
		public string TypeFormat {get; set;}
		public ConditionalNameBinder(string format) 
		{ 
			this.TypeFormat = format;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			return Type.GetType(string.Format(TypeFormat, typeName));
		}
	}
}
