/*
 * Maps string ids to FMOD event paths and plays the matching one as a one-shot when
 * Signal_PlaySound is called with that id.
 */
using FMODUnity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BeastBreaker.Shared
{
    public class SoundSignalReceiver : MonoBehaviour
    {
        [System.Serializable]
        public class SoundId
        {
            public string id;

            [EventRef]
            public string sound;
        }

        public List<SoundId> soundIds = new List<SoundId>();

        public void Signal_PlaySound( string id )
        {
            // SingleOrDefault throws if two entries share an id, so the ids in the list must be
            // unique. An unknown id only logs a warning.
            SoundId sound = soundIds.SingleOrDefault( s => s.id == id );

            if( sound == null ) {
                Debug.LogWarning( $"SoundSignalReceiver: Could not find sound with id {id}", this );
                return;
            }

            SoundController.I.PlayOneShot( sound.sound );
        }
    }
}
