/*
 * Reads rule data by string key. It returns single values, a cell addressed by row and index, enum
 * and bitmask arrays named by a second key, arrays, tables, dictionaries holding one or many
 * values per key, and DynamicResource values.
 */
using System.Collections.Generic;

namespace Prosper
{
	public interface IRuleParser
	{
        T Get<T>(string key);
        T Get<T>(string key, int row, int index);

        int[] GetEnumArray(string key, string enumValuesArrayKey);
        int[] GetBitmaskArray(string key, string bitmaskArrayKey);

        TArray GetArray<TArray>(string key);
        TArray GetTable<TArray>(string key);

        Dictionary<TKey, List<TValue>> GetDictionaryMultipleValues<TKey, TValue>(string key);
        Dictionary<TKey, TValue> GetDictionarySingleValue<TKey, TValue>(string key);
        DynamicResource GetDynamicResource(string key);
	}
}
