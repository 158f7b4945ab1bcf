/*
 * Starts and stops one assigned particle system on request.
 */
using UnityEngine;

public class ExhaustController : MonoBehaviour {

	public ParticleSystem fire;

	public void TurnOn(){
		fire.Play();
	}

	public void TurnOff(){
		fire.Stop();
	}
}
