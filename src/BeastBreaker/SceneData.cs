/*
 * Stores objects in a single list and drops nulls as they are added, so GetData never returns a
 * stored null. It returns default(T) only when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace BeastBreaker
{
    // The objects handed to the next scene, looked up by type
    public class SceneData
    {
        private readonly List<object> data = new List<object>();

        public SceneData(params object[] data)
        {
            foreach (object item in data)
            {
                AddData(item);
            }
        }

        public void AddData(object data)
        {
            if (data != null)
            {
                this.data.Add(data);
            }
        }

        public T GetData<T>()
        {
            // The first match in insertion order wins: new SceneData(a, b), where both are
            // LoadOptions, returns a.
            return data.OfType<T>().FirstOrDefault();
        }
    }
}
