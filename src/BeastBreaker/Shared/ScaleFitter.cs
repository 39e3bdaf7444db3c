/*
 * Scales this object uniformly from the size of another RectTransform, reading either its height
 * or its width. Because of ExecuteAlways it recalculates on enable and every frame, in edit mode
 * as well as in play mode.
 */
using UnityEngine;
using Galnefen;
using Galnefen.Attributes;

namespace BeastBreaker.Shared
{
    [ExecuteAlways]
    public class ScaleFitter : MonoBehaviour
    {
        public RectTransform rectReference;
        /// <summary>
        /// With None, UpdateScale leaves the current scale untouched.
        /// </summary>
        public ScaleReference scaleReference = ScaleReference.None;

        [HideIfEnum( "scaleReference", "None" )]
        public float minScale = 0.5f;
        [HideIfEnum( "scaleReference", "None" )]
        public float maxScale = 1.0f;

        [ShowIfEnum( "scaleReference", "Height" )]
        public float minHeight;
        [ShowIfEnum( "scaleReference", "Height" )]
        public float maxHeight;

        [ShowIfEnum( "scaleReference", "Width" )]
        public float minWidth;
        [ShowIfEnum( "scaleReference", "Width" )]
        public float maxWidth;

        private void OnEnable()
        {
            UpdateScale();
        }

        void Update()
        {
            UpdateScale();
        }

        void UpdateScale()
        {
            // Without a reference there is nothing to measure, so the scale stays as it is.
            if( rectReference == null ) {
                return;
            }

            switch( scaleReference ) {
                case ScaleReference.Height: {
                    // The rect size goes through VoHelp.Delerp between the min and max size, then
                    // through Mathf.Lerp, which clamps its factor to 0 to 1 and so keeps the scale
                    // between minScale and maxScale. If Delerp gives 0.5, the default values
                    // produce a scale of 0.75.
                    float t = VoHelp.Delerp( minHeight, maxHeight, rectReference.rect.height );

                    transform.localScale = Vector3.one * Mathf.Lerp( minScale, maxScale, t );
                    break;
                }

                case ScaleReference.Width: {
                    float t = VoHelp.Delerp( minWidth, maxWidth, rectReference.rect.width );

                    transform.localScale = Vector3.one * Mathf.Lerp( minScale, maxScale, t );
                    break;
                }
            }
        }

        public enum ScaleReference
        {
            None,
            Height,
            Width,
        }
    }
}
