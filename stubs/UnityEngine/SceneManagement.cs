// Stand-in for the engine's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): the
// loaded scenes and the active one, with loading as a change of scene that destroys the replaced
// scene's objects, runs the scene's builder (EnginePlayer.SceneBuilders) and raises the scene events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	[Serializable]
	public struct Scene : IEquatable<Scene>
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		static readonly HashSet<int> loadedHandles = new HashSet<int>();

		static int nextHandle;

		readonly int handleValue;

		internal static readonly Scene dontDestroyOnLoad = Create("DontDestroyOnLoad");

		Scene(int handle)
		{
			handleValue = handle;
		}

		internal static Scene Create(string name)
		{
			Scene scene = new Scene(++nextHandle);
			names[scene.handleValue] = name;
			return scene;
		}

		internal static void SetLoaded(Scene scene, bool loaded)
		{
			if (loaded)
			{
				loadedHandles.Add(scene.handleValue);
			}
			else
			{
				loadedHandles.Remove(scene.handleValue);
			}
		}

		public int handle
		{
			get { return handleValue; }
		}

		public string name
		{
			get { return names.TryGetValue(handleValue, out string n) ? n : null; }
		}

		public bool isLoaded
		{
			get { return loadedHandles.Contains(handleValue); }
		}

		public bool IsValid()
		{
			return handleValue != 0;
		}

		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.handleValue == rhs.handleValue;
		}

		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.handleValue != rhs.handleValue;
		}

		public bool Equals(Scene other)
		{
			return handleValue == other.handleValue;
		}

		public override bool Equals(object other)
		{
			return other is Scene s && Equals(s);
		}

		public override int GetHashCode()
		{
			return handleValue;
		}
	}

	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		static readonly List<Scene> loaded = new List<Scene>();

		static Scene active;

		static Scene? loading;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static event Action<Scene> sceneUnloaded;

		public static event Action<Scene, Scene> activeSceneChanged;

		static void EnsureStarted()
		{
			if (!active.IsValid())
			{
				active = Scene.Create("Main");
				Scene.SetLoaded(active, true);
				loaded.Add(active);
			}
		}

		internal static Scene CreationScene
		{
			get
			{
				EnsureStarted();
				return loading ?? active;
			}
		}

		public static Scene GetActiveScene()
		{
			EnsureStarted();
			return active;
		}

		public static bool SetActiveScene(Scene scene)
		{
			EnsureStarted();
			if (!scene.isLoaded)
			{
				return false;
			}
			if (scene != active)
			{
				Scene old = active;
				active = scene;
				activeSceneChanged?.Invoke(old, scene);
			}
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			EnsureStarted();
			return loaded.FirstOrDefault(s => s.name == name);
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EnsureStarted();
			EnginePlayer.Later(() => Load(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			EnsureStarted();
			AsyncOperation op = new AsyncOperation();
			// Progress is fixed at 0.9 from the start and the load happens in one deferred step;
			// in Unity progress rises as the scene loads.
			op.progress = 0.9f;
			Action activate = () =>
			{
				Load(sceneName, mode);
				op.Complete();
			};
			EnginePlayer.Later(() =>
			{
				if (op.allowSceneActivation)
				{
					activate();
				}
				else
				{
					op.activate = activate;
				}
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			AsyncOperation op = new AsyncOperation();
			if (!scene.isLoaded || loaded.Count <= 1)
			{
				return null;
			}
			EnginePlayer.Later(() =>
			{
				Unload(scene);
				op.Complete();
			});
			return op;
		}

		static void Unload(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return;
			}
			EnginePlayer.DestroyScene(scene);
			loaded.Remove(scene);
			Scene.SetLoaded(scene, false);
			if (scene == active && loaded.Count > 0)
			{
				active = loaded[0];
				activeSceneChanged?.Invoke(scene, active);
			}
			sceneUnloaded?.Invoke(scene);
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			// Any name makes a new scene, built only if a builder is registered; Unity refuses a
			// scene missing from the build settings and logs an error.
			Scene scene = Scene.Create(sceneName);
			Scene.SetLoaded(scene, true);
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single)
			{
				Scene old = active;
				foreach (Scene other in loaded.Where(s => s != scene).ToList())
				{
					EnginePlayer.DestroyScene(other);
					loaded.Remove(other);
					Scene.SetLoaded(other, false);
					sceneUnloaded?.Invoke(other);
				}
				active = scene;
				activeSceneChanged?.Invoke(old, scene);
			}
			loading = scene;
			try
			{
				if (EnginePlayer.SceneBuilders.TryGetValue(sceneName, out Action build))
				{
					build();
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				loading = null;
			}
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}
