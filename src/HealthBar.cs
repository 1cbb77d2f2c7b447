using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating bar shown above a character: health and shield are drawn as stacked segments of 100
/// points each, plus a heat gauge and a level label.
/// </summary>
public class HealthBar : MonoBehaviour
{
    private GameObject healthBar;

    private GameObject shieldBar;

    private CharacterScript unit;

    private int oldHP;

    private int oldShield;

    private Vector3 offset;

    private Transform myTransform;

    private Transform cameraTransform;

    private List<GameObject> healthBarList = new List<GameObject>();

    private List<GameObject> shieldBarList = new List<GameObject>();

    public TextMesh levelText;

    public Texture[] barTex;

    public Transform heatTex;

    private Vector3 heatTopLocalPos;

    private Material heatMaterial;

    private float heatMaxLength = 0.81f;

    private bool isEnabled = true;

    private float numberOfBars;

    private float singleBarHeight;

    private float totalBarHeight = 0.81f;

    private float numberOfHPPerBar = 100f;

    private Vector3 firstLocalBarPos = new Vector3(0.04f, 0.345f, 0.006f);

    private Vector3 firstLocalShieldBarPos = new Vector3(0.04f, 0.345f, 0.007f);

    private void Start()
    {
        this.myTransform = base.transform;
        this.cameraTransform = Camera.main.transform;
        this.healthBar = base.gameObject.transform.FindChild("HealthBar").gameObject;
        this.shieldBar = base.gameObject.transform.FindChild("ShieldBar").gameObject;
        this.unit = this.myTransform.parent.gameObject.GetComponent<CharacterObject>().characterScript;
        this.oldHP = this.unit.CurrentHealth;
        this.oldShield = this.unit.ModifierProtectionField;
        this.levelText.text = this.unit.Level.ToString();
        this.numberOfBars = this.unit.FinalMaxHP / this.numberOfHPPerBar;
        this.SetColor();
        this.UpdateHealthBarObj();
        this.UpdateShieldBarObj();
        this.heatTopLocalPos = this.heatTex.localPosition;
        this.heatMaterial = this.heatTex.GetComponentInChildren<Renderer>().material;
        this.UpdateHeatObj();
    }

    private void UpdateHealthBarObj()
    {
        // Capped at 50 segments so they stay visible; e.g. FinalMaxHP 1000 gives 10 segments, each
        // 0.81 / 10 = 0.081 tall. The column always spans totalBarHeight whatever the max HP.
        this.numberOfBars = Mathf.Min(50f, this.unit.FinalMaxHP / this.numberOfHPPerBar);
        this.singleBarHeight = this.totalBarHeight / this.numberOfBars;
        // Health is capped at 50 segments' worth too, so it never overflows the column.
        float num = Mathf.Min(50f * this.numberOfHPPerBar, (float)this.unit.CurrentHealth) / this.numberOfHPPerBar;
        for (int i = 0; (float)i < num; i++)
        {
            if (num - (float)i >= 1f)
            {
                GameObject healthBarObj = this.GetHealthBarObj(i);
                healthBarObj.transform.localScale = new Vector3(healthBarObj.transform.localScale.x, this.singleBarHeight, healthBarObj.transform.localScale.z);
                // Full segments stack downward from firstLocalBarPos; localPosition is the segment
                // centre, hence the half-height offset.
                healthBarObj.transform.localPosition = this.firstLocalBarPos + (this.singleBarHeight / 2f + (float)i * this.singleBarHeight) * Vector3.down;
                healthBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                GameObject healthBarObj2 = this.GetHealthBarObj(i);
                // Last partial segment: e.g. 350 HP gives num 3.5, so segment 3 is drawn at half
                // height, directly below the three full ones.
                float num2 = (num - (float)i) * this.singleBarHeight;
                healthBarObj2.transform.localScale = new Vector3(healthBarObj2.transform.localScale.x, num2, healthBarObj2.transform.localScale.z);
                healthBarObj2.transform.localPosition = this.firstLocalBarPos + ((float)((int)num) * this.singleBarHeight + num2 / 2f) * Vector3.down;
                healthBarObj2.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
        // Segments left over from a higher earlier value are hidden, not destroyed, so
        // GetHealthBarObj can reuse them.
        for (int j = Mathf.CeilToInt(num); j < this.healthBarList.Count; j++)
        {
            this.healthBarList[j].renderer.enabled = false;
        }
    }

    private void UpdateShieldBarObj()
    {
        this.numberOfBars = Mathf.Min(50f, this.unit.FinalMaxHP / this.numberOfHPPerBar);
        this.singleBarHeight = this.totalBarHeight / this.numberOfBars;
        // Shield is neither capped at 50 segments nor at max HP, but uses the same segment height
        // as health, so both columns share one scale.
        float num = this.unit.FinalShield / this.numberOfHPPerBar;
        for (int i = 0; (float)i < num; i++)
        {
            if (num - (float)i >= 1f)
            {
                GameObject shieldBarObj = this.GetShieldBarObj(i);
                shieldBarObj.transform.localScale = new Vector3(shieldBarObj.transform.localScale.x, this.singleBarHeight, shieldBarObj.transform.localScale.z);
                shieldBarObj.transform.localPosition = this.firstLocalShieldBarPos + (this.singleBarHeight / 2f + (float)i * this.singleBarHeight) * Vector3.down;
                shieldBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                GameObject shieldBarObj2 = this.GetShieldBarObj(i);
                float num2 = (num - (float)i) * this.singleBarHeight;
                shieldBarObj2.transform.localScale = new Vector3(shieldBarObj2.transform.localScale.x, num2, shieldBarObj2.transform.localScale.z);
                shieldBarObj2.transform.localPosition = this.firstLocalShieldBarPos + ((float)((int)num) * this.singleBarHeight + num2 / 2f) * Vector3.down;
                shieldBarObj2.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
        for (int j = Mathf.CeilToInt(num); j < this.shieldBarList.Count; j++)
        {
            this.shieldBarList[j].renderer.enabled = false;
        }
    }

    private void UpdateHeatObj()
    {
        // Heat ratio is clamped to 1 for size and position; the alpha below uses the unclamped
        // ratio.
        float num = this.heatMaxLength * Mathf.Min(this.unit.CurrentHeat / this.unit.FinalMaxHeat, 1f);
        this.heatTex.localScale = new Vector3(this.heatTex.localScale.x, Mathf.Min(this.unit.CurrentHeat / this.unit.FinalMaxHeat, 1f), this.heatTex.localScale.z);
        // Shifting down by half the length keeps the top edge at its starting position while the
        // gauge grows downward.
        this.heatTex.localPosition = this.heatTopLocalPos + num / 2f * Vector3.down;
        this.heatMaterial.color = new Color(this.heatMaterial.color.r, this.heatMaterial.color.g, this.heatMaterial.color.b, this.unit.CurrentHeat / this.unit.FinalMaxHeat);
    }

    /// <summary>
    /// Grows the pool lazily by cloning the template under the same parent, then re-enables the
    /// requested segment, which may have been hidden earlier.
    /// </summary>
    private GameObject GetHealthBarObj(int barIndex)
    {
        while (this.healthBarList.Count <= barIndex)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.healthBar);
            gameObject.transform.parent = this.healthBar.transform.parent;
            this.healthBarList.Add(gameObject);
        }
        this.healthBarList[barIndex].renderer.enabled = true;
        return this.healthBarList[barIndex];
    }

    private GameObject GetShieldBarObj(int barIndex)
    {
        while (this.shieldBarList.Count <= barIndex)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.shieldBar);
            gameObject.transform.parent = this.shieldBar.transform.parent;
            this.shieldBarList.Add(gameObject);
        }
        this.shieldBarList[barIndex].renderer.enabled = true;
        return this.shieldBarList[barIndex];
    }

    public void SetColor()
    {
        // OwnerSide indexes barTex directly, so barTex needs an entry for every side value.
        this.healthBar.transform.renderer.material.mainTexture = this.barTex[this.unit.OwnerSide];
    }

    private void LateUpdate()
    {
        // Faces the bar toward the camera every frame.
        this.myTransform.forward = -this.cameraTransform.forward;
        this.offset = 0.4f * this.cameraTransform.right + 0.7f * Vector3.up + 0.4f * this.myTransform.forward;
        // Characters 5 and 15 get the bar raised by a further 0.5 units.
        if (this.unit.characterNumber == 5 || this.unit.characterNumber == 15)
        {
            this.offset += 0.5f * Vector3.up;
        }
        if (this.unit.isInvisible)
        {
            this.isEnabled = false;
            // While invisible the bar is moved 100 units up rather than disabled, and redraws are
            // skipped until the unit is visible again.
            this.offset += 100f * Vector3.up;
        }
        else if (!this.unit.isInvisible)
        {
            this.isEnabled = true;
        }
        this.myTransform.position = this.unit.characterObject.myTransform.position + this.offset;
        if (this.isEnabled)
        {
            // Redraws only on a change, so it is not rebuilt every frame.
            if (this.oldHP != this.unit.CurrentHealth)
            {
                this.UpdateHealthBarObj();
                this.oldHP = this.unit.CurrentHealth;
            }
            // The change check uses ModifierProtectionField, while the drawing uses FinalShield.
            if (this.oldShield != this.unit.ModifierProtectionField)
            {
                this.UpdateShieldBarObj();
                this.oldShield = this.unit.ModifierProtectionField;
            }
        }
    }

    public void OnCharacterLevelUp(int newLevel)
    {
        this.levelText.text = newLevel.ToString();
    }

    public void OnCharacterChangeHeat()
    {
        this.UpdateHeatObj();
    }
}
