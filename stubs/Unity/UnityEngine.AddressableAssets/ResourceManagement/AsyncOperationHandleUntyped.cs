// Stand-in for Addressables' untyped AsyncOperationHandle: a view of a typed handle's operation.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle
    {
        internal readonly AsyncOp op;
        internal AsyncOperationHandle(AsyncOp op) => this.op = op;

        public object Result => op.ResultObject;
        public AsyncOperationStatus Status => op.status;
        public bool IsDone => op.status != AsyncOperationStatus.None;
        public Exception OperationException => op.exception;
        public bool IsValid() => op != null && !op.released;
    }
}
