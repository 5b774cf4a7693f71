/*
 * Base lifecycle for runtime services: Initialize registers listeners and runs the OnInitialized
 * hook once, and Shutdown removes listeners and resets the flag so Initialize can run again.
 */
using System.Diagnostics;

namespace Starborne.Commons.Managers.Handlers
{
	public abstract class ARuntimeHandler : IService
	{
		private bool _hasInitialized;

		public abstract void Log(params string[] messages);

		protected abstract void SetListeners();

		protected abstract void RemoveListeners();

		public void Initialize()
		{
			Log("Initializing ..");
			// Repeat calls still log but skip re-registering listeners.
			if (_hasInitialized)
				return;
			var stopwatch = Stopwatch.StartNew();
			SetListeners();
			OnInitialized();
			_hasInitialized = true;
			stopwatch.Stop();
			Log("Initialized");
		}

		protected virtual void OnInitialized()
		{
		}

		public void Shutdown()
		{
			Log("Shutting down ..");
			RemoveListeners();
			_hasInitialized = false;
			Log("Successfully shutdown");
		}

		public virtual void Clear()
		{
		}
	}
}
