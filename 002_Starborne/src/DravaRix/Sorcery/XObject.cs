/*
 * Reflection helpers, written as extension methods, that look up a receiver's members by name at
 * runtime. HasMethod and HasFunction test whether a method exists, optionally with given parameter
 * types and an exact return type. The property helpers read or write a field or property by name,
 * trying a field before a property. The Call family finds a method by name and invokes it,
 * returning null or default(T) when none matches instead of throwing. Helpers on an object
 * receiver call its GetType(), so a null receiver throws NullReferenceException.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;

namespace DravaRix.Sorcery
{
	public static class XObject
	{
		private readonly static List<BackgroundWorker> _delayedCalls = new List<BackgroundWorker>();


		/// <summary>
		/// Matches public and non-public instance methods but not static ones; when the name has
		/// more than one overload, Type.GetMethod throws AmbiguousMatchException instead of
		/// returning.
		/// </summary>
		public static bool HasMethod( this object obj, string methodName )
		{
			return obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance ) != null;
		}


		/// <summary>
		/// Finds only an overload whose parameter list accepts paramTypes through the default
		/// binder; an empty array selects the parameterless overload, e.g. HasMethod(obj, "Tick",
		/// typeof(float)) is true for Tick(float) but false when only Tick() exists.
		/// </summary>
		public static bool HasMethod( this object obj, string methodName, params Type[] paramTypes )
		{
			return obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, paramTypes, null ) != null;
		}


		/// <summary>
		/// The generic forms pass their type arguments in order as parameter types, so
		/// HasMethod&lt;int, string&gt;(obj, "Load") looks for Load(int, string).
		/// </summary>
		public static bool HasMethod<TParam>( this object obj, string methodName )
		{
			return HasMethod( obj, methodName, typeof( TParam ) );
		}


		public static bool HasMethod<TParam1, TParam2>( this object obj, string methodName )
		{
			return HasMethod( obj, methodName, typeof( TParam1 ), typeof( TParam2 ) );
		}


		public static bool HasMethod<TParam1, TParam2, TParam3>( this object obj, string methodName )
		{
			return HasMethod( obj, methodName, typeof( TParam1 ), typeof( TParam2 ), typeof( TParam3 ) );
		}


		public static bool HasMethod<TParam1, TParam2, TParam3, TParam4>( this object obj, string methodName )
		{
			return HasMethod( obj, methodName, typeof( TParam1 ), typeof( TParam2 ), typeof( TParam3 ), typeof( TParam4 ) );
		}
		
		
		/// <summary>
		/// Also requires the return type to equal TReturn exactly, so a method returning string is
		/// rejected when TReturn is object.
		/// </summary>
		public static bool HasFunction<TReturn>( this object obj, string methodName )
		{
			var method = obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );

			return method != null && method.ReturnType == typeof( TReturn );
		}
		
		
		public static bool HasFunction<TReturn>( this object obj, string methodName, params Type[] paramTypes )
		{
			var method = obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, paramTypes, null );

			return method != null && method.ReturnType == typeof( TReturn );
		}
		
		
		/// <summary>
		/// The last type argument is the return type and the ones before it are parameter types, so
		/// HasFunction&lt;int, bool&gt;(obj, "IsValid") looks for bool IsValid(int).
		/// </summary>
		public static bool HasFunction<TParam, TReturn>( this object obj, string methodName )
		{
			return HasFunction<TReturn>( obj, methodName, typeof( TParam ) );
		}


		public static bool HasFunction<TParam1, TParam2, TReturn>( this object obj, string methodName )
		{
			return HasFunction<TReturn>( obj, methodName, typeof( TParam1 ), typeof( TParam2 ) );
		}


		public static bool HasFunction<TParam1, TParam2, TParam3, TReturn>( this object obj, string methodName )
		{
			return HasFunction<TReturn>( obj, methodName, typeof( TParam1 ), typeof( TParam2 ), typeof( TParam3 ) );
		}


		public static bool HasFunction<TParam1, TParam2, TParam3, TParam4, TReturn>( this object obj, string methodName )
		{
			return HasFunction<TReturn>( obj, methodName, typeof( TParam1 ), typeof( TParam2 ), typeof( TParam3 ), typeof( TParam4 ) );
		}


		/// <summary>
		/// Case-sensitive; a field of that name counts as well as a property.
		/// </summary>
		public static bool HasProperty( this object obj, string propertyName )
		{
			var t = obj.GetType();
			return t.GetField( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField ) != null ||
					t.GetProperty( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty ) != null;
		}


		/// <summary>
		/// Runs lazily: the reflection, and the exception for a null receiver, happen when
		/// enumeration starts, not at the call. Field names come first, then property names,
		/// including non-public ones.
		/// </summary>
		public static IEnumerable<string> GetPropertyNames( this object obj )
		{
			var t = obj.GetType();
			var fields = t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField );
			foreach( var field in fields )
				yield return field.Name;

			// properties
			var properties = t.GetProperties( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty );
			foreach( var property in properties )
				yield return property.Name;
		}


		/// <summary>
		/// A field wins over a property with the same name. The cast unboxes exactly, so reading an
		/// int field as long throws InvalidCastException; an unknown name throws
		/// FieldAccessException.
		/// </summary>
		public static T GetPropertyValue<T>( this object obj, string propertyName )
		{
			var t = obj.GetType();
			var field = t.GetField( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField );
			if( field != null )
				return (T)field.GetValue( obj );

			var prop = t.GetProperty( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty );
			if( prop != null )
				return (T)prop.GetValue( obj, null );

			throw new FieldAccessException( "Could not access '" + propertyName + "' of " + obj );
		}


		/// <summary>
		/// Same lookup order as GetPropertyValue&lt;T&gt;, but returns the raw value, boxed for
		/// value types, with no cast.
		/// </summary>
		public static object GetPropertyValueDynamic( this object obj, string propertyName )
		{
			var t = obj.GetType();
			var field = t.GetField( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField );
			if( field != null )
				return field.GetValue( obj );

			var prop = t.GetProperty( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty );
			if( prop != null )
				return prop.GetValue( obj, null );

			throw new FieldAccessException( "Could not access '" + propertyName + "' of " + obj );
		}


		/// <summary>
		/// Returns obj for chaining. A struct receiver is boxed at the call, so the write lands in
		/// that box: the caller's variable is unchanged and the updated copy exists only in the
		/// returned object.
		/// </summary>
		public static object SetPropertyValueDynamic( this object obj, string propertyName, object value )
		{
			var t = obj.GetType();
			var field = t.GetField( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField );
			if( field != null )
			{
				field.SetValue( obj, value );
				return obj;
			}

			var prop = t.GetProperty( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty );
			if( prop != null )
			{
				prop.SetValue( obj, value, null );
				return obj;
			}

			throw new FieldAccessException( "Could not access '" + propertyName + "' of " + obj );
		}


		public static object SetPropertyValue<T>( this object obj, string propertyName, T value )
		{
			var t = obj.GetType();
			var field = t.GetField( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField );
			if( field != null )
			{
				field.SetValue( obj, value );
				return obj;
			}

			var prop = t.GetProperty( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty );
			if( prop != null )
			{
				prop.SetValue( obj, value, null );
				return obj;
			}

			throw new FieldAccessException( "Could not access '" + propertyName + "' of " + obj );
		}


		/// <summary>
		/// For struct receivers overload resolution prefers this form, since it needs no boxing
		/// conversion. The value is boxed once, written through reflection, then unboxed into the
		/// copy that is returned; callers must assign it back, e.g. p = p.SetPropertyValue("X", 5).
		/// </summary>
		public static U SetPropertyValue<T, U>( this U obj, string propertyName, T value )
			where U : struct
		{
			var t = obj.GetType();
			var field = t.GetField( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField );
			if( field != null )
			{
				object boxed = obj;
				field.SetValue( boxed, value );
				obj = (U)boxed;
				return obj;
			}

			var prop = t.GetProperty( propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty );
			if( prop != null )
			{
				object boxed = obj;
				prop.SetValue( boxed, value, null );
				obj = (U)boxed;
				return obj;
			}

			throw new FieldAccessException( "Could not access '" + propertyName + "' of " + obj );
		}


		/// <summary>
		/// Returns null when no instance method has the name, and throws AmbiguousMatchException
		/// when several overloads do.
		/// </summary>
		public static MethodInfo GetMethod( this object obj, string methodName )
		{
			return obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
		}


		/// <summary>
		/// A missing method yields default(T), not an exception; exceptions raised by the target
		/// arrive wrapped in TargetInvocationException.
		/// </summary>
		public static T Call<T>( this object obj, string methodName, params object[] parameters )
		{
			var method = obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			if( method != null )
				return (T)method.Invoke( obj, parameters );

			return default( T );
		}


		/// <summary>
		/// Looks up static methods on t itself; MethodInfo.Invoke ignores the target for static
		/// methods. Calling Call on a Type value selects this overload over the object one, so it
		/// reaches static members of that type, not members of System.Type.
		/// </summary>
		public static object Call( this Type t, string methodName, params object[] parameters )
		{
			var method = t.GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static );
			if( method != null )
				return method.Invoke( t, parameters );

			return null;
		}
		
		
		public static T Call<T>( this Type t, string methodName, params object[] parameters )
		{
			var method = t.GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static );
			if( method != null )
				return (T)method.Invoke( t, parameters );

			return default( T );
		}
		
		
		public static object Call( this object obj, string methodName, params object[] parameters )
		{
			return CallWithParams( obj, methodName, parameters );
		}


		public static object CallWithParams( this object obj, string methodName, object[] parameters )
		{
			var method = obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			if( method != null )
				return method.Invoke( obj, parameters );

			return null;
		}


		public static T CallWithParams<T>( this object obj, string methodName, object[] parameters )
		{
			var method = obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			if( method != null )
				return (T)method.Invoke( obj, parameters );

			return default( T );
		}


		/// <summary>
		/// MethodInfo.Invoke takes object[], and an array of value types such as int[] cannot be
		/// converted to object[], so the elements are boxed into a new array first.
		/// </summary>
		public static T CallWithParams<T,P>( this object obj, string methodName, P[] parameters )
		{
			var method = obj.GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
			if( method != null )
				return (T)method.Invoke( obj, parameters.Cast<object>().ToArray() );

			return default( T );
		}
	}
}
