/*
 * Ammunition with vertical movement turned on before base Init. Every update it spins about its
 * local right axis at one full turn per second.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Bombard : BaseAmmunition {

	public override void Init () {
		HasVerticalMovement = true;
		base.Init ();
	}
	
	protected override void _Update (float _deltaTime) {
		base._Update (_deltaTime);
		Rotating(_deltaTime);
	}
	
	void Rotating(float _deltaTime) {
		transform.RotateAroundLocal(Vector3.right, 360 * _deltaTime);
	}
}
