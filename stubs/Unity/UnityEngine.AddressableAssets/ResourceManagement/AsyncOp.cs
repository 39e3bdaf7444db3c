// Stand-in for Addressables' operations behind the handles: result, status, completion callbacks and the Task.
using System;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal abstract class AsyncOp
    {
        public AsyncOperationStatus status;
        public Exception exception;
        public bool released;
        public abstract object ResultObject { get; }
    }

    internal sealed class AsyncOp<T> : AsyncOp
    {
        public T result;
        public Action<AsyncOperationHandle<T>> completed;
        public readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>();
        public override object ResultObject => result;

        public void Finish(T value, Exception error)
        {
            result = value;
            exception = error;
            status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            if (error != null) Debug.LogError(error.Message);
            completed?.Invoke(new AsyncOperationHandle<T>(this));
            if (error == null) source.SetResult(value);
            else source.SetException(error);
        }
    }
}
