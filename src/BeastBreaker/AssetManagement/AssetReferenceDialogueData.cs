/*
 * A typed Addressables reference that accepts only DialogueDataObj assets, as PlayConversation
 * loads them.
 */
using System;
using BeastBreaker.Data;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceDialogueData : AssetReferenceT<DialogueDataObj>
    {
        public AssetReferenceDialogueData(string guid) : base(guid)
        {
        }
    }
}
