/*
 * BoostChipInfo holds a chip's raw data as plain ints and vectors, and Chip wraps one instance. On
 * construction, SetChip picks a SpecifiedChip subclass by chip number, writes the chip's name from
 * Common.chipNames, links the script back to this Chip and calls its Init. All other Chip members
 * either read and write the shared BoostChipInfo or forward an event or stat query to that script,
 * so the chosen script defines the chip's behaviour. The properties write straight into the info
 * object, so anyone holding the same BoostChipInfo sees each change.
 */
using System;
using UnityEngine;

public class BoostChipInfo
{
    public int uniqueID;
    public int chipNumber;
    public string chipName;
    /// <summary>
    /// Exposed through Chip as UnitNumber.
    /// </summary>
    public int boardIndex;
    public int type; // top, hori, bottom : 0, 1, 2
    public int shapeType;   // Do not use Enum because the data from server are int.
    public int level;
    public int rotation; //90, 180, 270, 360 or 0, 1, 2, 3.
    /// <summary>
    /// Exposed through Chip as Position.
    /// </summary>
    public Vector2[] positions;
}


public class Chip
{
    /// <summary>
    /// Filled by SetChip, which replaces it with a fresh instance on every call.
    /// </summary>
    SpecifiedChip chipScript;
    public CharacterScript unit;
    public bool isLeaderChip = false;

    /// <summary>
    /// The same object passed to the constructor, not a copy.
    /// </summary>
    BoostChipInfo _chipInfo;



    #region Constructors
    /// <summary>
    /// Leaves unit null, so the chip script's Init runs with no unit attached.
    /// </summary>
    public Chip(BoostChipInfo chipInfo)
    {
        _chipInfo = chipInfo;
        SetChip();
    }

    /// <summary>
    /// A chip on a unit: the unit is set before the script's Init, which may reach it.
    /// </summary>
    public Chip(BoostChipInfo chipInfo, CharacterScript unit)
    {
        this.unit = unit;
        _chipInfo = chipInfo;
        SetChip();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Assigning a script here neither sets its parent nor calls its Init; only SetChip does both.
    /// </summary>
    public SpecifiedChip ChipScript { get { return this.chipScript; } set { this.chipScript = value; } }
    public BoostChipInfo ChipInfo { get { return _chipInfo; } set { _chipInfo = value; } }

    public int UniqueID { get { return _chipInfo.uniqueID; } set { _chipInfo.uniqueID = value; } }
    public int ChipNumber { get { return _chipInfo.chipNumber; } set { _chipInfo.chipNumber = value; } }
    public string ChipName { get { return _chipInfo.chipName; } set { _chipInfo.chipName = value; } }
    public int UnitNumber { get { return _chipInfo.boardIndex; } set { _chipInfo.boardIndex = value; } }
    public int Type { get { return _chipInfo.type; } set { _chipInfo.type = value; } }
    public int ShapeType { get { return _chipInfo.shapeType; } set { _chipInfo.shapeType = value; } }
    public int Level { get { return _chipInfo.level; } set { _chipInfo.level = value; } }
    public int Rotation { get { return _chipInfo.rotation; } set { _chipInfo.rotation = value; } }
    public Vector2[] Position { get { return _chipInfo.positions; } set { _chipInfo.positions = value; } }
    #endregion


    /// <summary>
    /// Numbers 1 to 23 map to chip001 through chip023. Any other number falls back to a plain
    /// SpecifiedChip; 0 passes silently, while a number such as 24 also logs an error.
    /// </summary>
    public void SetChip()
    {
        switch (this.ChipNumber)
        {
            case 1:
                this.chipScript = new chip001();
                break;
            case 2:
                this.chipScript = new chip002();
                break;
            case 3:
                this.chipScript = new chip003();
                break;
            case 4:
                this.chipScript = new chip004();
                break;
            case 5:
                this.chipScript = new chip005();
                break;
            case 6:
                this.chipScript = new chip006();
                break;
            case 7:
                this.chipScript = new chip007();
                break;
            case 8:
                this.chipScript = new chip008();
                break;
            case 9:
                this.chipScript = new chip009();
                break;
            case 10:
                this.chipScript = new chip010();
                break;
            case 11:
                this.chipScript = new chip011();
                break;
            case 12:
                this.chipScript = new chip012();
                break;
            case 13:
                this.chipScript = new chip013();
                break;
            case 14:
                this.chipScript = new chip014();
                break;
            case 15:
                this.chipScript = new chip015();
                break;
            case 16:
                this.chipScript = new chip016();
                break;
            case 17:
                this.chipScript = new chip017();
                break;
            case 18:
                this.chipScript = new chip018();
                break;
            case 19:
                this.chipScript = new chip019();
                break;
            case 20:
                this.chipScript = new chip020();
                break;
            case 21:
                this.chipScript = new chip021();
                break;
            case 22:
                this.chipScript = new chip022();
                break;
            case 23:
                this.chipScript = new chip023();
                break;
            default:
                this.chipScript = new SpecifiedChip();
                if(this.ChipNumber!=0)
                    Debug.LogError("Set chip number or this is dummy"  + this.ChipNumber);
                break;
        }

        // The name lookup runs for every number, including those that fell to the default case.
        // The number must therefore be a valid index into Common.chipNames.
        this.ChipName = Common.chipNames[this.ChipNumber];
        // The parent link is set before Init, so Init can reach this Chip and, through it, the
        // unit.
        this.chipScript.parent = this;
        this.chipScript.Init();
    }

    /// <summary>
    /// This and every event method below pass their arguments unchanged to chipScript, so the
    /// chosen subclass decides what each one does.
    /// </summary>
    public void Update(float deltaTime)
    {
        this.chipScript.Update(deltaTime);
    }

    public void OnTurnEnd()
    {
        this.chipScript.OnTurnEnd();
    }

    public void OnCastSkill()
    {
        this.chipScript.OnCastSkill();
    }

    public void OnAddChip()
    {
        this.chipScript.OnAddChip();
    }

    public void OnRemoveChip()
    {
        this.chipScript.OnRemoveChip();
    }

    public void OnPerformAttackProjectile(CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
    {
        this.chipScript.OnPerformAttackProjectile(victim, isHitAttack, isCritted, damage);
    }

    public void OnPerformAttackInstant(CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
    {
        this.chipScript.OnPerformAttackInstant(victim, isHitAttack, isCritted, damage);
    }

    public void OnChangeHealth(int currentHealth)
    {
        this.chipScript.OnChangeHealth(currentHealth);
    }

    public void OnKilledAnEnemy(CharacterScript enemyUnit)
    {
        this.chipScript.OnKilledAnEnemy(enemyUnit);
    }

    public void OnFinishAttack()
    {
        this.chipScript.OnFinishAttack();
    }

    public void OnRevive()
    {
        this.chipScript.OnRevive();
    }

    public void OnShieldBreak()
    {
        this.chipScript.OnShieldBreak();
    }

    /// <summary>
    /// These three flags come straight from the chip script with no combining here.
    /// </summary>
    public bool ShouldDoubleDamageGrowth()
    {
        return this.chipScript.ShouldDoubleDamageGrowth();
    }

    public bool ShouldDoubleSpeedGrowth()
    {
        return this.chipScript.ShouldDoubleSpeedGrowth();
    }

    public bool ShouldDoubleMovementGrowth()
    {
        return this.chipScript.ShouldDoubleMovementGrowth();
    }

    /// <summary>
    /// Each of these stat contributions is whatever the chip script reports. This class neither
    /// caches nor combines them.
    /// </summary>
    public int GetValueDurability()
    {
        return this.chipScript.GetValueDurability();
    }

    public int GetValueAttackDamage()
    {
        return this.chipScript.GetValueAttackDamage();
    }

    public float GetValueSpeed()
    {
        return this.chipScript.GetValueSpeed();
    }

    public float GetValueHeatReduction()
    {
        return this.chipScript.GetValueHeatReduction();
    }

    public float GetValueCooldownReduction()
    {
        return this.chipScript.GetValueCooldownReduction();
    }

    public int GetValueMovement()
    {
        return this.chipScript.GetValueMovement();
    }

    public float GetValueHealthRegenOutside()
    {
        return this.chipScript.GetValueHealthRegenOutside();
    }

    public float GetValuePercentHeatCostReduction()
    {
        return this.chipScript.GetValuePercentHeatCostReduction();
    }

    public int GetValueTacticPoint()
    {
        return this.chipScript.GetValueTacticPoint();
    }

    public float GetValueCritChance()
    {
        return this.chipScript.GetValueCritChance();
    }

    public bool CanRepairNotCost()
    {
        return this.chipScript.CanRepairNotCost();
    }

    /// <summary>
    /// The affected character is passed through, so a chip can act on a unit other than its own.
    /// </summary>
    public void OnActiveEffect(CharacterScript affectedCharacter)
    {
        this.chipScript.OnActiveEffect(affectedCharacter);
    }

    public void OnInactiveEffect(CharacterScript affectedCharacter)
    {
        this.chipScript.OnInactiveEffect(affectedCharacter);
    }

    /// <summary>
    /// Both description texts are built by the chip script.
    /// </summary>
    public string DescriptionInfo()
    {
        return this.chipScript.DescriptionInfo();
    }

    public string StatisticDescription()
    {
        return this.chipScript.StatisticDescription();
    }
}
