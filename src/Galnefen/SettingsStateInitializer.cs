/*
 * Scene component that supplies the default settings, one object per category.
 */
using UnityEngine;

namespace Galnefen
{
    public abstract class SettingsStateInitializer : MonoBehaviour
    {
        public abstract SettingsState CreateFreshSettingsFile();
    }
}
