// Stand-in for FParticleSystem from the game's extended Futile: a node that holds up to `maxParticleCount` live
// particles. AddParticle gives a particle a life of the definition's lifetime +/- lifeVar (as they are at that
// moment) seconds of game time (Time.time, which stands still while Time.timeScale is 0); when the system is full
// the oldest particle makes room. A particle is gone once its life is over: the expired ones are dropped whenever
// the system is used, so it needs no per-frame update. Nothing is drawn: there is no renderer here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FParticleSystem : FNode
{
	private class Particle
	{
		public float deathTime;
	}

	private readonly int _maxParticleCount;
	// Oldest first.
	private readonly List<Particle> _particles = new List<Particle>();

	public FShader shader = FShader.Basic;

	public FParticleSystem(int maxParticleCount)
	{
		_maxParticleCount = maxParticleCount;
	}

	public void AddParticle(FParticleDefinition definition)
	{
		if (_maxParticleCount <= 0) return;
		RemoveExpired();
		if (_particles.Count >= _maxParticleCount) _particles.RemoveAt(0);
		Particle particle = new Particle();
		particle.deathTime = Time.time + definition.lifetime + RXRandom.Range(-definition.lifeVar, definition.lifeVar);
		_particles.Add(particle);
	}

	public void KillAllParticles()
	{
		_particles.Clear();
	}

	private void RemoveExpired()
	{
		float now = Time.time;
		_particles.RemoveAll(p => p.deathTime <= now);
	}
}
