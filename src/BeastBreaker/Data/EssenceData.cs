/*
 * Asset holding only an essence's display name and its saved address.
 */
using Galnefen.AssetManagement;
using UnityEngine;

namespace BeastBreaker.Data
{
    public class EssenceData : ScriptableObject, IAddressable
    {
        public string displayName;

        [field: SerializeField]
        public string address { get; set; }
    }
}
