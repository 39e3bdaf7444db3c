/*
 * Holds async listeners for one argument type, in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BeastBreaker.Dialogue
{
    // An event whose listeners are awaited one after the other
    public class AsyncCallback<T>
    {
        private readonly List<Func<T, Task>> listeners = new List<Func<T, Task>>();

        public async Task Invoke(T arg)
        {
            // ToArray takes a snapshot, so a listener added during Invoke runs only on a later
            // call.
            foreach (Func<T, Task> listener in listeners.ToArray())
            {
                // If a listener throws, the loop ends there and later listeners do not run.
                await listener(arg);
            }
        }

        public static AsyncCallback<T> operator +(AsyncCallback<T> callback, Func<T, Task> listener)
        {
            // Changes the instance and returns the same one, so callback += listener adds to the
            // shared list.
            callback.listeners.Add(listener);
            return callback;
        }
    }
}
