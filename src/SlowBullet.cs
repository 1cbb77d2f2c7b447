/// <summary>
/// A Bullet set up at speed 10 without calling base Init. It clears hit records and resolves the
/// target's hit point, falling back to ShieldPos and then to the target itself. It then aims
/// straight at the target.
/// </summary>
public class SlowBullet : Bullet {
	
	public override void Init () {
		StartedFlying = false;
		IsRequireTarget = true;
		targetEnemy = Target.GetComponent<CharacterObject>().characterScript;
		hittedTransforms.Clear();
		
		if(Target != null) {
			targetHitPoint = Target.FindChild("hit_point");
		}
		
		if(targetHitPoint == null) {
			targetHitPoint = Target.FindChild("ShieldPos");
			if(targetHitPoint == null) {
				targetHitPoint = Target;
			}
		}
		
		FlyHorizontalSpeed = 10;
		FlyDuration = (Target.transform.position - transform.position).magnitude / FlyHorizontalSpeed;
		transform.forward = Target.transform.position - transform.position;
	}
}
