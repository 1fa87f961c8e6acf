// Stands in for UnityEngine.Coroutine: a running IEnumerator, stepped by EngineLoop; nested IEnumerators run inside it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal string _name;
		internal bool _done;
		Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		float _resumeAt;
		int _steppedFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			_owner = owner;
			_name = name;
			_stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if (_steppedFrame == Time._frame) return false;
				if (_wait is WaitForSeconds) return Time.time >= _resumeAt;
				if (_wait is Coroutine) return ((Coroutine)_wait)._done;
				if (_wait is AsyncOperation) return ((AsyncOperation)_wait).isDone;
				// WaitForFixedUpdate and WaitForEndOfFrame just wait a frame here; Unity resumes
				// them after physics or at frame end.
				return true;
			}
		}

		internal void Step()
		{
			_steppedFrame = Time._frame;
			while (_stack.Count > 0 && !_done)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					break;
				}
				if (!more) { _stack.Pop(); continue; }
				_wait = top.Current;
				if (_wait is IEnumerator) { _stack.Push((IEnumerator)_wait); continue; }
				if (_wait is WaitForSeconds) _resumeAt = Time.time + ((WaitForSeconds)_wait)._seconds;
				return;
			}
			_done = true;
		}
	}
}
