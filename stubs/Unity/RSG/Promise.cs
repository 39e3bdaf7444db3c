// Stand-in for RSG C# Promise: a value promise with resolve/reject and then/catch handlers (run at once when already settled).
using System;
using System.Collections.Generic;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public interface IPromise<PromisedT>
    {
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
    }

    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        public PromiseState CurState { get; private set; }
        PromisedT value;
        Exception error;
        readonly List<Action> handlers = new List<Action>();

        public void Resolve(PromisedT value)
        {
            Settle(PromiseState.Resolved);
            this.value = value;
            Flush();
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected);
            error = ex;
            Flush();
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved) => Chain(v => { onResolved(v); return true; }, null);
        public IPromise<PromisedT> Catch(Action<Exception> onRejected) => Chain(null, ex => { onRejected(ex); return false; });

        // onRejected returns whether the chained promise still rejects (a Catch handles the error).
        IPromise<PromisedT> Chain(Func<PromisedT, bool> onResolved, Func<Exception, bool> onRejected)
        {
            var next = new Promise<PromisedT>();
            handlers.Add(() =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved)
                    {
                        onResolved?.Invoke(value);
                        next.Resolve(value);
                    }
                    else if (onRejected == null || onRejected(error)) next.Reject(error);
                    else next.Resolve(default);
                }
                catch (Exception ex) when (next.CurState == PromiseState.Pending)
                {
                    next.Reject(ex);
                }
            });
            Flush();
            return next;
        }

        void Settle(PromiseState state)
        {
            // A second Resolve or Reject throws InvalidOperationException here, where RSG throws
            // its own PromiseStateException.
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to settle a promise that is already in state: " + CurState + ", must be in state Pending");
            CurState = state;
        }

        void Flush()
        {
            if (CurState == PromiseState.Pending) return;
            var run = handlers.ToArray();
            handlers.Clear();
            foreach (var h in run) h();
        }
    }
}
