/*
 * Turns visual effects on or off to match the Effects setting. Depending on effectKind, it enables
 * or disables emission on this particle system or on every child particle system, or it starts or
 * stops this object's or its children's Animation components. The same handler runs once in Awake
 * when PlayOnAwake is set, and again each time Settings raises OnToggleEffect while the object is
 * enabled.
 */
using UnityEngine;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Utils
{
	public class EffectManager : MonoBehaviour
	{
		public enum EffectKind
		{
			Particle,
			Animation,
			MultipleParticles,
			MultipleAnimations
		}
		
		private ParticleSystem particleFX;
		/// <summary>
		/// Caches the ParticleSystem on first use. Only the Particle kind reads it.
		/// </summary>
		private ParticleSystem ParticleFX 
		{
				get
				{
						if (particleFX == null)
						{
								particleFX = GetComponent<ParticleSystem>();
						}
			
						return particleFX;
				}
		}

		public EffectKind effectKind;
		
		public bool PlayOnAwake = true;

		#region Unity events

		private void Awake()
		{
      if (PlayOnAwake)
      {
        Settings_OnToggleEffect();
      }
		}
		
		private void OnEnable()
		{
			// The subscription follows the enabled state. A disabled effect misses toggles made
			// while it is disabled, and OnEnable does not re-apply the setting.
			Settings.OnToggleEffect += Settings_OnToggleEffect;
		}
		
		private void OnDisable()
		{
			Settings.OnToggleEffect -= Settings_OnToggleEffect;
		}
		
		#endregion
		
		
		
		
		#region Events
		
		private void Settings_OnToggleEffect()
		{
			switch (effectKind) 
			{
				case EffectKind.Particle:
					// EmissionModule is a struct that forwards to its particle system, so setting
					// enabled on this local copy still changes the effect.
					ParticleSystem.EmissionModule em = ParticleFX.emission;
					em.enabled = (GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Effects));
					break;
					
				case EffectKind.Animation:
					Animation animation = GetComponent<Animation>();
					
					if (GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Effects)) {
						
						// The isPlaying checks keep an animation that is already running from
						// restarting, and keep Stop from being called on an idle one.
						if (!animation.isPlaying) {
							animation.Play(PlayMode.StopAll);
						}
					}
					else {
						
						if (animation.isPlaying) {
							animation.Stop();
						}
					}
					break;
					
				case EffectKind.MultipleParticles:
					foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
					{
						ParticleSystem.EmissionModule childEmission = ps.emission;
						childEmission.enabled = (GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Effects));
					}
					break;
					
				case EffectKind.MultipleAnimations:
					foreach (Animation childAnimation in GetComponentsInChildren<Animation>())
					{
						if (GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Effects)) {
						
							if (!childAnimation.isPlaying) {
								childAnimation.Play();
							}
						}
						else {
						
							if (childAnimation.isPlaying) {
								childAnimation.Stop();
							}
						}
					}
					break;
				
			}
		}
		
		#endregion
	}
}
