/*
 * A clickable health pickup: on click it adds its amount to the shared pickup total, resets the
 * pickup timer, plays sound and effect, then hides itself.
 */
using UnityEngine;

public class HealthPickUp : MonoBehaviour {
    public int amount = 10;
	
    void Start ()
    {
	}
	
	void Update ()
	{
	}
	
	void OnClick() {
		ActivateEffect();
		EffectManager.HideImmediately(gameObject);
    }
	
	void ActivateEffect()
	{
		GameModel.HealthPickUpAmount += amount;
		GamePresentation.timeSinceLastPickUpHP = 0f;
		SoundManager.PlayClipEnum(SoundClipEnum.ArcadeBeep03);
		// The heart effect spawns half a unit above the pickup.
		EffectManager.ShowEffect(GraphicalEffect.PickupHeart, transform.position + 0.5f * Vector3.up, 1f);
		GameManager.ShowDialog("Picked up " + amount + " HP", 2f, DialogPosEnum.RIGHTBOTTOM);
	}
}
