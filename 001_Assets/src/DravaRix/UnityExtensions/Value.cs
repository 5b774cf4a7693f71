/*
 * Plain mutable holders: a single value, or a value paired with a parameter.
 */
namespace DravaRix.UnityExtensions
{
	public class Value<T>
	{
		public T value = default(T);
	}

	public class Value<T, ParamType>
	{
		public T value = default(T);
		public ParamType param = default(ParamType);
	}
}
