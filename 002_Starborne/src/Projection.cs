#region Custom interfaces.

// Custom interfaces. - copied

public interface ITupleKey2<T>
{
   /// <summary>
   /// Set returns nothing, so an implementer keeps both values inside the instance itself.
   /// </summary>
   void Set(T first, T second);
   int GetHashCode();
   bool Equals(object other);
}

public interface ITupleKey3<T>
{
   void Set(T first, T second, T third);
}
#endregion
