/*
 * Starts a task without awaiting it at the call site, and logs any exception it throws instead of
 * letting that exception escape.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Galnefen
{
    public static class AsyncUtils
    {
        public static async void FireAndForget(Func<Task> task)
        {
            try
            {
                await task();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
