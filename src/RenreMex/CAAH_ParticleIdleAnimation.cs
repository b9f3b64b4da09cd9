/*
 * Idle animation strategy that toggles the GameObjects of the ParticleSystems under the given
 * transform. They are collected and hidden in Initialize, shown in StartAnimation and hidden in
 * EndAnimation. Initialize must run first, because the other two methods use the cached array.
 */
using System.Linq;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_ParticleIdleAnimation : CAAH_IIdleAnimationable
    {
        private ParticleSystem[] _particleSystem;

        public void Initialize(Transform self)
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so particle
            // systems that are inactive at this point are never toggled.
            _particleSystem = self.GetComponentsInChildren<ParticleSystem>();
            _particleSystem.ToList().ForEach(i => i.gameObject.SetActive(false));
        }

        public void StartAnimation(Transform self)
        {
            _particleSystem.ToList().ForEach(i => i.gameObject.SetActive(true));
        }

        public void EndAnimation(Transform self)
        {
            _particleSystem.ToList().ForEach(i => i.gameObject.SetActive(false));
        }
    }
}
