using UnityEngine;
using System.Collections.Generic;

using DalreDex.Core;

namespace DalreDex.CameraSystem {
    public abstract class PostProcessEffectBase {
        public abstract void DoPostProcessEffect(RenderTexture a_Source, RenderTexture a_Destination);
    }

    /// <summary>
    /// Placed on the main camera. This component is for handling post process effects that should be applied to the screen
    /// any time the camera is rendering.
    /// </summary>
    public class PostProcessComponent : MonoBehaviour {
        // ====================================================================================================================
        // Post Processing Effects
        public PostProcessTransitionEffects TransitionEffects { get; private set; }

        /// <summary>
        /// List containing all active post process effects 
        /// </summary>
        private List<PostProcessEffectBase> m_ActivePostProcessEffects = new List<PostProcessEffectBase>();
        // ====================================================================================================================

        private void Awake() {
            // Built in Awake, so the transition effect is always first in the chain and
            // is present before any frame renders.
            TransitionEffects = new PostProcessTransitionEffects();
            AddEffect(TransitionEffects);
        }

        /// <summary>
        /// Adding the same effect twice only logs an error and then adds it anyway, so it would run
        /// twice per frame.
        /// </summary>
        public void AddEffect(PostProcessEffectBase a_Effect) {
            Assert.Check(
                !m_ActivePostProcessEffects.Contains(a_Effect),
                "Unable to add effect to post process component Effect already active in post process component");
            m_ActivePostProcessEffects.Add(a_Effect);
        }

        /// <summary>
        /// List.Remove takes out only the first match, so a doubly added effect stays in the chain
        /// once.
        /// </summary>
        public void RemoveEffect(PostProcessEffectBase a_Effect) {
            Assert.Check(
                m_ActivePostProcessEffects.Contains(a_Effect),
                "Unable to remove effect from post process component Effect not active in post process component");
            m_ActivePostProcessEffects.Remove(a_Effect);
        }
         
        public void OnRenderImage(RenderTexture a_Source, RenderTexture a_Target) {
            // Only apply post process when if current post process effect list is not empty
            if(m_ActivePostProcessEffects.Count > 0) {
                RenderTexture inputTexture  = a_Source;
                // The first pass reads from the camera's source texture, while every later pass
                // reads the previous pass's output, so effects apply in the order they were added.
                RenderTexture outputTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
                // Apply all the active effects
                for(int iEffectIndex = 0; iEffectIndex < m_ActivePostProcessEffects.Count; ++iEffectIndex) {
                    PostProcessEffectBase currentEffect = m_ActivePostProcessEffects[iEffectIndex];
                    // Apply post process effect
                    currentEffect.DoPostProcessEffect(inputTexture, outputTexture);
                    // If this is not the first texture release it
                    if(inputTexture != a_Source) {
                        RenderTexture.ReleaseTemporary(inputTexture);
                    }
                    // Set output to be the input for the new function
                    inputTexture = outputTexture;
                    // Get a new temp texture to write to
                    outputTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
                }
                // Write the source to the final render target
                Graphics.Blit(inputTexture, a_Target);
                // Release temp textures
                RenderTexture.ReleaseTemporary(inputTexture);
                // This extra texture was fetched after the last pass and never written to, but it
                // must still be released or the temporary pool grows every frame.
                RenderTexture.ReleaseTemporary(outputTexture);
            } else {
                // Just run the source though the render target if no effects are active                
                Graphics.Blit(a_Source, a_Target);
            }
        }
    }

    /// <summary>
    /// Some post process effects to be used when blending cameras 
    /// </summary>
    public class PostProcessTransitionEffects : PostProcessEffectBase {
        /// <summary>
        /// Resources.Load path, relative to a Resources folder and without an extension.
        /// </summary>
        private const string MaterialPath = "Effects/PostProcess/CameraTransition/CameraTransitionMaterial";
        // ====================================================================================================================
        private Material m_Material;
        // ====================================================================================================================

        public PostProcessTransitionEffects() {
            m_Material = Resources.Load<Material>(MaterialPath);
            Assert.Check(m_Material != null, string.Format("Could not find post process material at {0}", MaterialPath));
            // Puts the material into a neutral state, since the loaded asset keeps any values set
            // on it earlier.
            Reset();
        }

        public void Reset() {
            SetColorMultiplier(new Color(1, 1, 1, 1));
            SetEncounterStartCirlceSize(0.0f);
            SetEncounterStartCircleColor(new Color(1, 1, 1, 1));
            // The overlay colour is set but its strength is 0, so the overlay has no visible
            // effect until the strength is raised.
            SetColorOverlay(new Color(1, 0, 1, 1), 0.0f);
        }

        public void SetColorMultiplier(Color a_ColorMultiplier) {
            m_Material.SetColor("_MultiplierColor", a_ColorMultiplier);
        }

        public void SetEncounterStartCircleColor(Color a_CircleColor) {
            m_Material.SetColor("_EncounterStartCircleColor", a_CircleColor);
        }

        public void SetEncounterStartCirlceSize(float a_CircleSize) {
            m_Material.SetFloat("_EncounterStartCircleSizeUnit", a_CircleSize);
        }

        public void SetColorOverlay(Color a_OverlayColor, float a_OverlayStrength) {
            m_Material.SetColor("_ColorOverlayColor", a_OverlayColor);
            m_Material.SetFloat("_ColorOverlayStrength", a_OverlayStrength);
        }

        public override void DoPostProcessEffect(RenderTexture a_Source, RenderTexture a_Target) {
            Graphics.Blit(a_Source, a_Target, m_Material);
        }
    }
}
