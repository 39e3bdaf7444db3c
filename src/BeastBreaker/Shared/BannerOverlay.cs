/*
 * Shows a temporary on-screen banner. ShowBanner loads and instantiates the overlay prefab, then
 * awaits Show, which sets both texts, opens, waits the given duration and closes. Only after that
 * does ShowBanner destroy the instance.
 */
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using UnityAsync;
using UnityEngine;
using Galnefen;
using Galnefen.Localization;
using Galnefen.Attributes;

namespace BeastBreaker.Shared
{
	public class BannerOverlay : OpenCloseView
	{
		[SerializeField, Cached] private TextView mainText;
		[SerializeField, Cached] private TextView subText;

		public static async Task ShowBanner(string mainText, string subText, float duration = 3f)
		{
			var overlayPrefab = await BBAssetManager.I.Load<GameObject>("BannerOverlay", BBAssetGroup.Utility, "banner overlay");
			var overlay = Instantiate(overlayPrefab);
			
			var controller = overlay.GetComponent<BannerOverlay>();
			await controller.Show(mainText, subText, duration);
			
			// Destroy runs only after Close has completed, so the closing transition plays out
			// before the object goes away.
			Destroy(overlay.gameObject);
		}
		
		async Task Show(string mainText, string subText, float duration)
		{
			this.mainText.SetString(mainText);
			this.subText.SetString(subText);

			await Open();
			await Await.Seconds(duration);

			await Close();
		}
	}
}
