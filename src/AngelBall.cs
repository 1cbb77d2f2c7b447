/// <summary>
/// On arrival it plays an explosion sound, light and normal hit effects and the target's hit
/// animation, then hides itself at once and shakes the camera.
/// </summary>
public class AngelBall : Bullet
{
    protected override void ReachTargetAnimate()
    {
		SoundManager.PlayClipEnum(SoundClipEnum.explodemini);
		EffectManager.ShowEffect(GraphicalEffect.HitByLight, targetHitPoint.position, 3);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, targetHitPoint.position, 3);
		targetEnemy.characterObject.PlayGetHitAnimation();
		EffectManager.HideImmediately(gameObject);
		CameraControl.currentCamera.Shake();
    }
}
