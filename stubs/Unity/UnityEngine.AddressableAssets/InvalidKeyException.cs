// Stand-in for Addressables' InvalidKeyException: no catalog entry of the requested type has that address or label.
using System;

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public object Key { get; }
        public Type Type { get; }

        public InvalidKeyException(object key, Type type) : base($"InvalidKeyException: No Location found for Key={key}, Type={type}")
        {
            Key = key;
            Type = type;
        }
    }
}
