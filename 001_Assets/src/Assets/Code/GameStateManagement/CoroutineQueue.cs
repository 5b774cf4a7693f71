using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.GameStateManagement
{
	/// <summary>
	/// Runs coroutines through the given starter, at most a fixed number at once; the others wait
	/// in Queue and start in the order they were given as running ones end.
	/// </summary>
	public class CoroutineQueue
	{
		private readonly int _maxActive;

		private readonly Func<IEnumerator, Coroutine> _startCoroutine;

		private int _active;

		/// <summary>
		/// The coroutines waiting for their turn.
		/// </summary>
		public Queue<IEnumerator> Queue { get; private set; }

		public CoroutineQueue(int maxActive, Func<IEnumerator, Coroutine> startCoroutine)
		{
			_maxActive = maxActive;
			_startCoroutine = startCoroutine;
			Queue = new Queue<IEnumerator>();
		}

		/// <summary>
		/// Starts the coroutine now if fewer than the maximum are running, else queues it.
		/// </summary>
		public void Run(IEnumerator coroutine)
		{
			if (_active < _maxActive)
			{
				_active++;
				_startCoroutine(RunAndContinue(coroutine));
			}
			else
			{
				Queue.Enqueue(coroutine);
			}
		}

		private IEnumerator RunAndContinue(IEnumerator coroutine)
		{
			try
			{
				while (coroutine.MoveNext())
				{
					yield return coroutine.Current;
				}
			}
			finally
			{
				_active--;
			}

			if (Queue.Count > 0)
			{
				Run(Queue.Dequeue());
			}
		}
	}
}
