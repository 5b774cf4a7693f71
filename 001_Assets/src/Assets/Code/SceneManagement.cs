/*
 * Loads scenes additively and, once a load finishes, makes the new scene active, optionally
 * unloading the scene that was active when the load began. On start it loads the Login scene
 * without unloading anything and then initializes the asset bundle loader. Load begins the async
 * load and hands it to a coroutine that polls until done, unloads, activates and finally runs the
 * callback.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code
{
    public class SceneManagement : SingletonMonoBehaviour<SceneManagement>
    {
        protected void Start()
        {
            Load("Login", false, () =>
            {
                SingletonSerializedMonoBehaviour<AssetBundleLoader>.Instance.Init();
            });
        }
        

        public void Load(string newSceneName, bool unloadPrevious = true, System.Action onComplete = null)
        {
            var asyncOp = SceneManager.LoadSceneAsync(newSceneName, LoadSceneMode.Additive);
            asyncOp.allowSceneActivation = true;
            // The active scene is read before the coroutine activates the new one, so with
            // unloadPrevious the scene being left is the one unloaded.
            var oldScene = SceneManager.GetActiveScene();
            StartCoroutine(SetActiveScene(asyncOp, newSceneName, unloadPrevious ? oldScene : default(Scene?), onComplete));
        }

        static System.Action onPhotonLobbyConnect;

        private static IEnumerator SetActiveScene(AsyncOperation op, string newSceneName, Scene? oldScene = null, System.Action onComplete = null)
        {
            while (!op.isDone)
                yield return new WaitForEndOfFrame();
            if (oldScene.HasValue)
                SceneManager.UnloadSceneAsync(oldScene.Value);
            var newScene = SceneManager.GetSceneByName(newSceneName);
            SceneManager.SetActiveScene(newScene);

            if(onComplete != null)
                onComplete();
        }
    }
}
