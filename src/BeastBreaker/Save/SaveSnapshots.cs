/*
 * Maps a save's snapshot name to one of nine sprite references assigned in the Unity inspector,
 * and loads that sprite asynchronously through the asset manager singleton in the level asset
 * group. Names must match exactly, including case. A null or unrecognised name falls through to
 * the missing-snapshot sprite. Each load also passes a short text describing the image.
 */
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Save
{
    public class SaveSnapshots : MonoBehaviour
    {
        [SerializeField] private AssetReferenceSprite homeBaseSnapshot;
        [SerializeField] private AssetReferenceSprite farmSnapshot;
        [SerializeField] private AssetReferenceSprite forestSnapshot;
        [SerializeField] private AssetReferenceSprite beachSnapshot;
        [SerializeField] private AssetReferenceSprite swampSnapshot;
        [SerializeField] private AssetReferenceSprite desertSnapshot;
        [SerializeField] private AssetReferenceSprite mountainsSnapshot;
        [SerializeField] private AssetReferenceSprite castleSnapshot;
        /// <summary>
        /// Fallback sprite, used for a null name or any name that no case below matches.
        /// </summary>
        [SerializeField] private AssetReferenceSprite missingSnapshot;

        /// <summary>
        /// Picks the reference by exact string match and awaits its load. For example, "Farm"
        /// yields the farm sprite, while "farm" matches no case and yields the missing snapshot.
        /// </summary>
        public async Task<Sprite> GetSnapshot(string snapshot)
        {
            // A null name skips the switch and goes straight to the fallback load.
            if (snapshot != null)
            {
                switch (snapshot)
                {
                    case "HomeBase":
                        return await BBAssetManager.I.Load<Sprite>(homeBaseSnapshot, BBAssetGroup.LEVEL,
                            "home base save snapshot image");
                    case "Farm":
                        return await BBAssetManager.I.Load<Sprite>(farmSnapshot, BBAssetGroup.LEVEL,
                            "farm save snapshot image");
                    case "Forest":
                        return await BBAssetManager.I.Load<Sprite>(forestSnapshot, BBAssetGroup.LEVEL,
                            "forest save snapshot image");
                    case "Beach":
                        return await BBAssetManager.I.Load<Sprite>(beachSnapshot, BBAssetGroup.LEVEL,
                            "beach save snapshot image");
                    case "Swamp":
                        return await BBAssetManager.I.Load<Sprite>(swampSnapshot, BBAssetGroup.LEVEL,
                            "swamp save snapshot image");
                    case "Desert":
                        return await BBAssetManager.I.Load<Sprite>(desertSnapshot, BBAssetGroup.LEVEL,
                            "desert save snapshot image");
                    case "Mountains":
                        return await BBAssetManager.I.Load<Sprite>(mountainsSnapshot, BBAssetGroup.LEVEL,
                            "mountains save snapshot image");
                    case "Castle":
                        return await BBAssetManager.I.Load<Sprite>(castleSnapshot, BBAssetGroup.LEVEL,
                            "castle save snapshot image");
                }
            }
            
            // Reached only when no case returned early: a null name or a name outside the eight
            // listed.
            return await BBAssetManager.I.Load<Sprite>(missingSnapshot, BBAssetGroup.LEVEL,
                "missing save snapshot image");
        }
    }
}
