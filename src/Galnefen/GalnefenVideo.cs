// Plain stand-in for the maker's video player: no video is decoded or shown here (that is a renderer's work).
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;

namespace Galnefen
{
    public class GalnefenVideo : MonoBehaviour
    {
        public async Task Play()
        {
            gameObject.SetActive(true);
            await Await.NextUpdate();
        }
    }
}
