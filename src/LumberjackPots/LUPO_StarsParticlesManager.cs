using System;

using UnityEngine;

namespace LordeLix.LumberjackPots {
	/// <summary>
	/// Plays star particles at a landed scatter and sends them to the multipliers through
	/// LUPO_MoveObject.
	/// </summary>
	public class LUPO_StarsParticlesManager : MonoBehaviour {

		[SerializeField]
		private LUPO_MoveObject _objectMoveComponent;

		[SerializeField]
		private ParticleSystemManager[] _particles;

		private const string _staticParticleLayer = "Default";
		private const string _movingParticleLayer = "Layer 2";

		private void Awake () {
			if (_objectMoveComponent == null) {
				_objectMoveComponent = GetComponent<LUPO_MoveObject> ();
			}

			for (int i = 0; i < _particles.Length; i++) {
				//make sure the particles are stopped at start
				_particles [i].StopParticle ();
			}

			// The event is static. Removing before adding keeps a single handler, and OnDestroy
			// must remove it again.
			LUPO_MoveObject.ObjectStoppedEvent -= HandleObjectStoppedEvent;
			LUPO_MoveObject.ObjectStoppedEvent += HandleObjectStoppedEvent;
		}

		private void OnEnable () {
			//make sure the particles are stopped when the component is enabled

			for (int i = 0; i < _particles.Length; i++) {
				_particles [i].StopParticle ();
			}
		}

		/// <summary>
		/// The static event fires for any LUPO_MoveObject. Every instance refreshes the UI and
		/// stops its particles when any mover stops.
		/// </summary>
		private void HandleObjectStoppedEvent (object sender, EventArgs e) {
			//refresh the UI and stop the particles when the moving object has stopped

			LUPO_Minigame2Controller.RefreshTheUI ();

			for (int i = 0; i < _particles.Length; i++) {
				_particles [i].StopParticle ();
			}
		}

		public void EnableParticles (Vector3 newPosition) {
			//enable the particles when the scatter symbol lands, and change layer to be on top of the reels

			_objectMoveComponent.SetPosition (newPosition);

			for (int i = 0; i < _particles.Length; i++) {
				// Static particles use "Default" and moving ones use "Layer 2". The layer is reset
				// here before each play.
				_particles [i].ChangeSortingLayer (_staticParticleLayer);
				_particles [i].PlayParticle ();
			}
		}

		public void MoveParticles () {
			//called in scatter pays to move the particles from the scatter symbols to multipliers

			for (int i = 0; i < _particles.Length; i++) {
				_particles [i].ChangeSortingLayer (_movingParticleLayer);
			}

			_objectMoveComponent.StartToMove ();
		}

		private void OnDestroy () {
			LUPO_MoveObject.ObjectStoppedEvent -= HandleObjectStoppedEvent;
		}
	}
}
