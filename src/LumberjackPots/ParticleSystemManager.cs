using UnityEngine;

namespace LordeLix.LumberjackPots {
	/// <summary>
	/// Pairs a particle system with its renderer so playback and sorting layer can be switched
	/// together.
	/// </summary>
	[System.Serializable]
	public class ParticleSystemManager {

		[SerializeField]
		private ParticleSystem _particles;

		[SerializeField]
		private ParticleSystemRenderer _particlesRenderer;

		public void PlayParticle () {
			_particles.Play ();
		}

		public void StopParticle () {
			_particles.Stop ();
		}

		public void ChangeSortingLayer (string newLayer) {
			//change the particle render layer when the scatter symbols start to move
			_particlesRenderer.sortingLayerName = newLayer;
		}
	}
}
