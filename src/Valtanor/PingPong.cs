/*
 * Watches a GameConnector's last receive time once a second from a coroutine on the given
 * MonoBehaviour: after 5 quiet seconds it sends a ping, and after 10 it runs the reconnect action
 * and tears itself down. Nothing runs until Setup is called, and Setup first clears any earlier
 * watch. That Cleanup call sets _isCleanup, so the do-while in Tick keeps repeating while the flag
 * stays true.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Valtanor
{
    public class PingPong
    {
        const int SEND_PING_TIME = 5;
        const int RECONNECT_TIME = 10;

        private GameConnector _Connector   = null;        
        private Coroutine     _Task        = null;
        private Action        _ReconnectAction = null;
        private bool          _isCleanup   = false;

        private readonly MonoBehaviour _Be;
        private bool _Enabled;           

        public PingPong(MonoBehaviour be)
        {
            _Be = be;
        }

        public void Setup(GameConnector connector, Action reconnect_action)
        {
            Cleanup();
            _Connector = connector;
            _ReconnectAction = reconnect_action;
            _Enabled = true;

            _Task = _Be.StartCoroutine(Tick());
        }

        /// <summary>
        /// Switching on resets the connector's last receive time, so time spent disabled does not
        /// count toward the ping or reconnect thresholds.
        /// </summary>
        public void DoEnabled(bool v)
        {
            if (_Enabled == v)
                return;
            else if (v)
                _Connector?.ResetLastRecvTime();

            _Enabled = v;
        }

        IEnumerator Tick()
        {
            float wait_t = 1;

            do
            {
                if (!_Enabled)
                {
                    yield return new WaitForSeconds(wait_t);
                    continue;
                }

                long curr_time = DateTimeOffset.Now.ToUnixTimeSeconds();
                long last_time = _Connector.GetLastRecvTime();

                // With a last receive at 100 and a current time of 107, delta is 7 and a ping is
                // sent; at 110 it is 10 and reconnect runs.
                long delta = curr_time - last_time;

                if (delta >= RECONNECT_TIME)
                {
                    // Runs before Cleanup, because Cleanup sets _ReconnectAction to null.
                    _ReconnectAction?.Invoke();
                    Cleanup();
                }
                else if (delta >= SEND_PING_TIME)
                {
                    NetworkHelper.SendPing();
                }

                yield return new WaitForSeconds(wait_t);

            }
            while (_isCleanup);
        }

        public void Cleanup()
        {
            if (_Task is not null)
            {
                _Be.StopCoroutine(_Task);
                _Task = null;
            }
            _Connector = null;
            _ReconnectAction = null;
            _Enabled = false;
            _isCleanup = true;
        }
    }
}
