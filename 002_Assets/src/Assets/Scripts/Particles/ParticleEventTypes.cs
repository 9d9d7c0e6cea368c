/*
 * Particle ADD and SPAWN event names, carried by ParticleEvent.
 */
using UnityEngine;

public enum ParticleEventTypes
{
	[TEvent("ParticleEventTypes.ADD", typeof(ParticleEvent), ParticleEventTypes.ADD)]ADD,
	[TEvent("ParticleEventTypes.SPAWN", typeof(ParticleEvent), ParticleEventTypes.SPAWN)]SPAWN
};
