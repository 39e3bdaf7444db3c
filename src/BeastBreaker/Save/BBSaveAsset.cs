/*
 * Lets a BBSave be created as a project asset and edited in the Inspector.
 */
using UnityEngine;

namespace BeastBreaker.Save
{
    [CreateAssetMenu(menuName = "Beast Breaker/Save Asset")]
    public class BBSaveAsset : ScriptableObject
    {
        public BBSave save = new BBSave();
    }
}
