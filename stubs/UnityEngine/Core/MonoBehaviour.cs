// Stand-in for the engine's UnityEngine.MonoBehaviour: a script component whose messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) the player loop sends, with coroutines
// and delayed invokes.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new System.NullReferenceException("routine is null");
			}
			if (owner == null || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EnginePlayer.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EnginePlayer.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EnginePlayer.StopCoroutines(this, c => c.Routine == routine);
		}

		public void StopAllCoroutines()
		{
			EnginePlayer.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			EnginePlayer.AddInvoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(System.Type type)
		{
			ScriptableObject so = (ScriptableObject)System.Activator.CreateInstance(type, true);
			Lifecycle.FillSerializedFields(so);
			so.name = string.Empty;
			scriptableObjects.Add(so);
			EnginePlayer.SendMessage(so, "Awake");
			EnginePlayer.SendMessage(so, "OnEnable");
			return so;
		}
	}
}
