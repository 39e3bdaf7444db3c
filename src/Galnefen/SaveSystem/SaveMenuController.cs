/*
 * Lists every local save of type T on the device and lets the view pick one. Closing the menu
 * without loading makes the cast yield null, so callers get null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Galnefen.SaveSystem
{
    public class SaveMenuController : MonoBehaviour
    {
        public SaveMenuView view;

        private readonly VoSaveManager saveManager = new VoSaveManager();

        public async Task<T> LoadSave<T>() where T : VoSave
        {
            List<T> saves = await saveManager.GetAllLocalSaves<T>(SaveLocation.DEVICE);
            return (T)await view.ChooseSave(saves);
        }
    }
}
