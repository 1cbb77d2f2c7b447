/*
 * Draws a world-space status display over a character: a stack of health segments, a stack of
 * shield segments, a heat gauge and a level label. Start links to the parent's character data,
 * caches the starting values and builds the first layout. LateUpdate keeps the display in front of
 * the camera each frame and rebuilds a stack only when its cached value no longer matches the
 * character. Segments are pooled clones of template child objects, grown on demand and hidden
 * rather than destroyed. Heat changes and level-ups arrive through the public callbacks instead of
 * per-frame polling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    /// <summary>
    /// Template object that every health segment is cloned from; the shield template plays the same
    /// role for shield segments.
    /// </summary>
    private GameObject healthBar;

    private GameObject shieldBar;

    private CharacterScript unit;

    /// <summary>
    /// Values from the last rebuild; LateUpdate compares them to the character to decide whether a
    /// stack needs redrawing.
    /// </summary>
    private int oldHP;

    private int oldShield;

    private Vector3 offset;

    private Transform myTransform;

    private Transform cameraTransform;

    /// <summary>
    /// Pool of cloned health segments, indexed by segment number from the top of the stack.
    /// </summary>
    private List<GameObject> healthBarList = new List<GameObject>();

    private List<GameObject> shieldBarList = new List<GameObject>();

    public TextMesh levelText;

    public Texture[] barTex;

    public Transform heatTex;

    private Vector3 heatTopLocalPos;

    private Material heatMaterial;

    /// <summary>
    /// Same local length as totalBarHeight, so a full heat gauge spans the same height as the bar
    /// stacks.
    /// </summary>
    private float heatMaxLength = 0.81f;

    private bool isEnabled = true;

    private float numberOfBars;

    private float singleBarHeight;

    private float totalBarHeight = 0.81f;

    /// <summary>
    /// Each segment stands for 100 points of health or shield.
    /// </summary>
    private float numberOfHPPerBar = 100f;

    private Vector3 firstLocalBarPos = new Vector3(0.04f, 0.345f, 0.006f);

    /// <summary>
    /// Sits 0.001 further along local z than the health stack, so the two stacks never share the
    /// same depth.
    /// </summary>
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
        // The gauge's starting position is captured as its top anchor before UpdateHeatObj moves
        // it, so this must run first.
        this.heatTopLocalPos = this.heatTex.localPosition;
        this.heatMaterial = this.heatTex.GetComponentInChildren<Renderer>().material;
        this.UpdateHeatObj();
    }

    private void UpdateHealthBarObj()
    {
        // Segment count is capped at 50; for FinalMaxHP 400 it is 4, giving each segment 0.81 / 4
        // = 0.2025 units of height.
        this.numberOfBars = Mathf.Min(50f, this.unit.FinalMaxHP / this.numberOfHPPerBar);
        this.singleBarHeight = this.totalBarHeight / this.numberOfBars;
        // Health above 50 segments' worth (5000) is clamped so the drawn stack never runs past the
        // bar's full length.
        float healthBarCount = Mathf.Min(50f * this.numberOfHPPerBar, this.unit.CurrentHealth) / this.numberOfHPPerBar;
        for (int i = 0; i < healthBarCount; i++)
        {
            if (healthBarCount - i >= 1f)
            {
                GameObject healthBarObj = this.GetHealthBarObj(i);
                healthBarObj.transform.localScale = new Vector3(healthBarObj.transform.localScale.x, this.singleBarHeight, healthBarObj.transform.localScale.z);
                // Centres segment i half a segment plus i segments below the first position, so
                // full segments stack downward with no gaps.
                healthBarObj.transform.localPosition = this.firstLocalBarPos + (this.singleBarHeight / 2f + i * this.singleBarHeight) * Vector3.down;
                healthBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                GameObject healthBarObj = this.GetHealthBarObj(i);
                // Last partial segment: e.g. 350 HP gives healthBarCount 3.5, so segment 3 is drawn
                // at half height, directly below the three full ones.
                float lastBarHeight = (healthBarCount - i) * this.singleBarHeight;
                healthBarObj.transform.localScale = new Vector3(healthBarObj.transform.localScale.x, lastBarHeight, healthBarObj.transform.localScale.z);
                healthBarObj.transform.localPosition = this.firstLocalBarPos + ((int)healthBarCount * this.singleBarHeight + lastBarHeight / 2f) * Vector3.down;
                healthBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
        // Hides pooled segments beyond the current count; dropping from 3.5 to 2 segments hides
        // indices 2 and 3.
        for (int j = Mathf.CeilToInt(healthBarCount); j < this.healthBarList.Count; j++)
        {
            this.healthBarList[j].renderer.enabled = false;
        }
    }

    private void UpdateShieldBarObj()
    {
        this.numberOfBars = Mathf.Min(50f, this.unit.FinalMaxHP / this.numberOfHPPerBar);
        this.singleBarHeight = this.totalBarHeight / this.numberOfBars;
        // Shield length is measured against max health, so 200 shield with 400 max HP fills half
        // the bar; unlike health, it is not clamped.
        float shieldBarCount = this.unit.FinalShield / this.numberOfHPPerBar;
        for (int i = 0; i < shieldBarCount; i++)
        {
            if (shieldBarCount - i >= 1f)
            {
                GameObject shieldBarObj = this.GetShieldBarObj(i);
                shieldBarObj.transform.localScale = new Vector3(shieldBarObj.transform.localScale.x, this.singleBarHeight, shieldBarObj.transform.localScale.z);
                shieldBarObj.transform.localPosition = this.firstLocalShieldBarPos + (this.singleBarHeight / 2f + i * this.singleBarHeight) * Vector3.down;
                shieldBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                GameObject shieldBarObj = this.GetShieldBarObj(i);
                float lastBarHeight = (shieldBarCount - i) * this.singleBarHeight;
                shieldBarObj.transform.localScale = new Vector3(shieldBarObj.transform.localScale.x, lastBarHeight, shieldBarObj.transform.localScale.z);
                shieldBarObj.transform.localPosition = this.firstLocalShieldBarPos + ((int)shieldBarCount * this.singleBarHeight + lastBarHeight / 2f) * Vector3.down;
                shieldBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
        for (int j = Mathf.CeilToInt(shieldBarCount); j < this.shieldBarList.Count; j++)
        {
            this.shieldBarList[j].renderer.enabled = false;
        }
    }

    private void UpdateHeatObj()
    {
        // Example: heat 50 of 100 gives a ratio of 0.5, length 0.405, and a centre 0.2025 below
        // the anchor, so the gauge grows downward from a fixed top.
        float heatLength = this.heatMaxLength * Mathf.Min(this.unit.CurrentHeat / this.unit.FinalMaxHeat, 1f);
        this.heatTex.localScale = new Vector3(this.heatTex.localScale.x, Mathf.Min(this.unit.CurrentHeat / this.unit.FinalMaxHeat, 1f), this.heatTex.localScale.z);
        this.heatTex.localPosition = this.heatTopLocalPos + heatLength / 2f * Vector3.down;
        // Transparency follows the same heat ratio, so a cooler gauge also looks fainter.
        this.heatMaterial.color = new Color(this.heatMaterial.color.r, this.heatMaterial.color.g, this.heatMaterial.color.b, this.unit.CurrentHeat / this.unit.FinalMaxHeat);
    }

    /// <summary>
    /// Clones the template until the pool reaches the requested index, parenting each clone beside
    /// the template so it uses the same local space; the renderer is re-enabled because the
    /// trailing loop may have hidden it.
    /// </summary>
    private GameObject GetHealthBarObj(int barIndex)
    {
        while (this.healthBarList.Count <= barIndex)
        {
            GameObject newBarObj = (GameObject)UnityEngine.Object.Instantiate(this.healthBar);
            newBarObj.transform.parent = this.healthBar.transform.parent;
            this.healthBarList.Add(newBarObj);
        }
        this.healthBarList[barIndex].renderer.enabled = true;
        return this.healthBarList[barIndex];
    }

    private GameObject GetShieldBarObj(int barIndex)
    {
        while (this.shieldBarList.Count <= barIndex)
        {
            GameObject newBarObj = (GameObject)UnityEngine.Object.Instantiate(this.shieldBar);
            newBarObj.transform.parent = this.shieldBar.transform.parent;
            this.shieldBarList.Add(newBarObj);
        }
        this.shieldBarList[barIndex].renderer.enabled = true;
        return this.shieldBarList[barIndex];
    }

    public void SetColor()
    {
        // OwnerSide indexes barTex directly, so it must lie within the array.
        this.healthBar.transform.renderer.material.mainTexture = this.barTex[this.unit.OwnerSide];
    }

    private void LateUpdate()
    {
        // Sets the forward direction opposite to the camera's, so the bar keeps turning toward the
        // viewer.
        this.myTransform.forward = -this.cameraTransform.forward;
        this.offset = 0.4f * this.cameraTransform.right + 0.7f * Vector3.up + 0.4f * this.myTransform.forward;
        // Two specific character numbers get an extra half unit of height.
        if (this.unit.characterNumber == 5 || this.unit.characterNumber == 15)
        {
            this.offset += 0.5f * Vector3.up;
        }
        // An invisible unit has its bar moved 100 units up and its updates paused; because oldHP
        // and oldShield are left unchanged, any change that happened meanwhile is redrawn once the
        // unit is visible again.
        if (this.unit.isInvisible)
        {
            this.isEnabled = false;
            this.offset += 100f * Vector3.up;
        }
        else if (!this.unit.isInvisible)
        {
            this.isEnabled = true;
        }
        this.myTransform.position = this.unit.characterObject.myTransform.position + this.offset;
        if (this.isEnabled)
        {
            if (this.oldHP != this.unit.CurrentHealth)
            {
                this.UpdateHealthBarObj();
                this.oldHP = this.unit.CurrentHealth;
            }
            // Redrawing is triggered by ModifierProtectionField, while the stack itself is sized
            // from FinalShield.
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
