// Stand-in for Addressables' AsyncOperationHandle<T>: a handle onto an operation that completes on a later loop frame.
// Awaitable as a Task, or directly through UnityAsync's IEnumerator awaiter (MoveNext is true while not done).
using System;
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal readonly AsyncOp<TObject> op;
        internal AsyncOperationHandle(AsyncOp<TObject> op) => this.op = op;

        public Task<TObject> Task => op.source.Task;
        public TObject Result => op.result;
        public AsyncOperationStatus Status => op.status;
        public bool IsDone => op.status != AsyncOperationStatus.None;
        public Exception OperationException => op.exception;
        public bool IsValid() => op != null && !op.released;

        // Like Addressables, a handler added after completion is called on a later frame.
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (!IsDone) op.completed += value;
                else
                {
                    var handle = this;
                    EngineLoop.Post(() => value(handle));
                }
            }
            remove => op.completed -= value;
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
            => new AsyncOperationHandle(handle.op);
    }
}
