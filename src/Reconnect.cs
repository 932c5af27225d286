/*
 * Schedules up to three reconnect attempts on a MonoBehaviour, with 0, 5 and 10 second delays. A
 * fourth TryReconnect resets the state and reports failure. The attempt count only resets in
 * Cleanup.
 */
using System;
using System.Collections;
using UnityEngine;

public class Reconnect
{


	private const int RECONNECT_TIME = 3;
	private const float RECONNECT_PERIODTIME = 5f;

	private int _CurReconnectTime;
	private Coroutine _Task;
	private readonly MonoBehaviour _Be;
	private readonly Action _OnReconnect;

	public bool IsReconnecting()
	{
		return _CurReconnectTime > 0;
	}

	public Reconnect(MonoBehaviour be, Action on_reconnect)
	{
		_Be = be;
		_OnReconnect = on_reconnect;
	}

	public void TryReconnect(Action on_failed)
	{
		if (_CurReconnectTime < RECONNECT_TIME)
		{
			// The delay grows with each attempt: 0 × 5, 1 × 5 and 2 × 5 seconds.
			float delayTime = _CurReconnectTime * RECONNECT_PERIODTIME;
			++_CurReconnectTime;
			_Task = _Be.StartCoroutine(DelayConnect(delayTime));
		}
		else
		{
			Cleanup();
			on_failed?.Invoke();
		}
	}

	IEnumerator DelayConnect(float t)
	{
		yield return new WaitForSeconds(t);
		_OnReconnect?.Invoke();
	}

	public void Cleanup()
	{
		if (_Task != null)
		{
			// Stops an attempt that is still waiting, so _OnReconnect will not fire after Cleanup.
			_Be.StopCoroutine(_Task);
			_Task = null;
		}

		_CurReconnectTime = 0;
	}
}
