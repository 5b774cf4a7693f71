/*
 * Wraps a List<AObject> so a sequence of objects serializes to BSON as a document holding a
 * Sequence array. It adds static byte conversion and an AsSequence extension that builds one from
 * any enumerable of AObject subtypes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Prosper;
using DravaRix.Sorcery;


namespace Prosper
{
	using MongoDB.Bson;
	using MongoDB.Bson.Serialization;
	using MongoDB.Bson.Serialization.Attributes;
	using System.Runtime.CompilerServices;

	public class ObjectSequence : IEnumerable<AObject>, ICollection<AObject>
	{
		[BsonElement]
		public List<AObject> Sequence { get; set; }

		[BsonIgnore]
		public int Count { get { return this.Sequence.Count; } }

		[BsonIgnore]
		public bool IsReadOnly { get { return true; } }

		public IEnumerable<AObject> Unpack()
		{
			return this.Sequence;
		}

		/// <summary>
		/// The served MongoDB driver writes any collection as a BSON array, which cannot stand at
		/// the root; the class map keeps the document with its Sequence element.
		/// </summary>
		static ObjectSequence()
		{
			// Calling ToBytes or FromBytes, both static members, runs this static constructor
			// first, so the serializer is registered before they use it; it runs only once, so the
			// registration is not repeated.
			BsonSerializer.RegisterSerializer(typeof(ObjectSequence), new BsonClassMapSerializer<ObjectSequence>(BsonClassMap.LookupClassMap(typeof(ObjectSequence))));
		}

		[BsonConstructor]
		public ObjectSequence()
		{
			this.Sequence = new List<AObject>();
		}

		/// <summary>
		/// Copies the input with ToList, so later changes to the source are not reflected.
		/// </summary>
		public ObjectSequence(IEnumerable<AObject> sequence)
		{
			this.Sequence = sequence.ToList();
		}

		public IEnumerator<AObject> GetEnumerator()
		{
			return this.Sequence.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.Sequence.GetEnumerator();
		}

		public static byte[] ToBytes(object mongoEntity)
		{
			return mongoEntity.ToBson(typeof(ObjectSequence));
		}

		public static object FromBytes(byte[] bytes)
		{
			return BsonSerializer.Deserialize(bytes, typeof(ObjectSequence));
		}

		public void Add(AObject item){
			this.Sequence.Add(item);
		}

		public void Clear(){
			this.Sequence.Clear();
		}

		public bool Contains(AObject item){
			return this.Sequence.Contains(item);
		}

		public void CopyTo(AObject[] array, int arrayIndex){
			this.Sequence.CopyTo(array, arrayIndex);
		}

		public bool Remove(AObject item){
			return this.Sequence.Remove(item);
		}
	}

	public static class AObjectExstensions
	{
		public static ObjectSequence AsSequence<T>(this IEnumerable<T> collection) where T : AObject {
			// The cast succeeds by interface covariance because T is constrained to AObject, a
			// reference type.
			return new ObjectSequence(collection as IEnumerable<AObject>);
		}
	}
}
