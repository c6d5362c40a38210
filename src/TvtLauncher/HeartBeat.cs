/*
 * Calls an action repeatedly on a dedicated thread, once per interval, until disposed; exceptions
 * from the action are ignored.
 */
using System;
using System.Threading;

namespace TvtLauncher {
    class HeartBeat : IDisposable {
        readonly Thread _thread;
        readonly int _timeout;
        private Action _action;

        public HeartBeat(Action action, int seconds) {
            _timeout = seconds * 1000;
            _thread  = new Thread(Run);
            _action  = action;
            _thread.Start();
        }

        public void Run() {
            lock (_thread) {
                while (_action != null) {
                    // Wait releases the lock, letting Dispose enter; its Pulse wakes the thread
                    // early, the now null action is skipped and the loop ends.
                    Monitor.Wait(_thread, _timeout);
                    try {
                        _action?.Invoke();
                    } catch (Exception) {
                    }
                }
            }
        }

        public void Dispose() {
            lock (_thread) {
                _action = null;
                Monitor.Pulse(_thread);
            }
        }
    }
}
