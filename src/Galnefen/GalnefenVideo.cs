using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;

namespace Galnefen
{
    public class GalnefenVideo : MonoBehaviour
    {
        // shows the video; the clip is prepared and playing from the next frame
        public async Task Play()
        {
            gameObject.SetActive(true);
            await Await.NextUpdate();
        }
    }
}
