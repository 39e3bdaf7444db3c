/*
 * Abstract MonoBehaviour base that declares no members of its own.
 */
using UnityEngine;

namespace Galnefen.AssetManagement
{
    public abstract class AddressableMonoBehaviour : MonoBehaviour
    {
    }
}
