/*
 * Tracks which input context drives the input event manager, and keeps a stack of earlier contexts
 * so that dismissing one restores what came before. Assigning a new context pushes the current
 * one, with a copy of the manager's event list, and then hands the new context's events to the
 * manager. Dismissing removes that context's history entry; if it was the current context, the top
 * entry is popped and its copied events are restored. For example, with B current and A in
 * history, assigning C pushes B, and dismissing C pops B back. History is cleared on scene unload,
 * on level load and on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Components.Interface.InputControl
{
  public class InputController : SingletonMonoBehaviour<InputController>
  {
    [SerializeField]
    private InputEventManager _inputEventManager;
    #region Inspector
    [SerializeField]
    private InputContext _defaultContext;
    [Header("Globals")]
    public float ScrollSensitivity;
    #endregion

    private InputContext _currentContext;
    /// <summary>
    /// The top of the stack is the context that was replaced most recently.
    /// </summary>
    private Stack<InputContextInstance> _contextHistory;

    private void Awake()
    {
      // The history stack is created with the subscriptions, so an assign or dismiss raised
      // before Start already has a stack to use.
      _contextHistory = new Stack<InputContextInstance>();
      InputContext.AssignContext += InputContext_AssignContext;
      InputContext.DismissContext += InputContext_DismissContext;
      SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;
    }

    private void SceneManagerOnSceneUnloaded(Scene unloadedScene)
    {
      _contextHistory.Clear();
    }

    private void Start()
    {
      if (_defaultContext != null)
      {
        _currentContext = _defaultContext;

        _inputEventManager.Set(_currentContext.InputEvents, _currentContext.MergeWithManager);
      }
    }

    private void OnDestroy()
    {
      _contextHistory.Clear();

      InputContext.AssignContext -= InputContext_AssignContext;
      InputContext.DismissContext -= InputContext_DismissContext;
      SceneManager.sceneUnloaded -= SceneManagerOnSceneUnloaded;
    }

    private void OnLevelWasLoaded()
    {
      _contextHistory.Clear();
    }

    private void InputContext_AssignContext(InputContext inputContext)
    {
      if (_currentContext != inputContext)
      {
        // Don't give the same context multiple times
        if (_contextHistory.Any(c => c.ActiveContext.name.Equals(inputContext.name)))
          return;

        // With no default context and no earlier assign, nothing is pushed.
        if (_currentContext != null)
          AddToHistory(_currentContext);

        _currentContext = inputContext;

        _inputEventManager.Set(inputContext.InputEvents, inputContext.MergeWithManager);
      }
    }

    private void InputContext_DismissContext(InputContext inputContext)
    {
      RemoveFromHistory(inputContext);

      // A dismissed context that isn't current only loses its history entry, and with an empty
      // history the current context stays.
      if (_contextHistory.Count > 0 && _currentContext == inputContext)
      {
        var previousContext = _contextHistory.Pop();

        _currentContext = previousContext.ActiveContext;

        // Uses the saved copy, not the context's own InputEvents, so the list is as it was when
        // this context was replaced.
        _inputEventManager.Set(previousContext.InstanceEventList, false);
      }
    }

    private void AddToHistory(InputContext context)
    {
      var instance = new InputContextInstance
      {
        ActiveContext = context,
        InstanceEventList = new List<InputEvent>(_inputEventManager.InputEvents)
      };

      _contextHistory.Push(instance);
    }

    private void RemoveFromHistory(InputContext inputContext)
    {
      if (_contextHistory.Count == 0)
        return;

      var tempHistory = new Stack<InputContextInstance>();

      // Pops until the topmost entry for this context and drops it, while the entries above it go
      // to tempHistory. Example: removing B from the stack C, B, A leaves C, A; with no match,
      // everything is put back in order.
      while (_contextHistory.Count > 0)
      {
        var current = _contextHistory.Pop();

        if (current.ActiveContext == inputContext)
          break;

        tempHistory.Push(current);
      }

      while (tempHistory.Count > 0)
      {
        var current = tempHistory.Pop();

        _contextHistory.Push(current);
      }
    }
  }
}
