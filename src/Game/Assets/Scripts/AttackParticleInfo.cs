/*
 * Data holder for an attack particle: an AI flag and a sprite renderer.
 */
using UnityEngine;

public class AttackParticlesInfo : MonoBehaviour {
    public bool AI;
    public SpriteRenderer SpriteRenderer;
}
