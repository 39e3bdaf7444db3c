using System;
using BeastBreaker.Dialogue;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceDialogueData : AssetReferenceT<DialogueData>
    {
        public AssetReferenceDialogueData(string guid) : base(guid)
        {
        }
    }
}
