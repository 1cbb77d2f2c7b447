using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for per-skill behaviour attached to a Skill; every hook is a no-op or neutral default so a
/// subclass overrides only what it uses.
/// </summary>
public class SpecifiedSkill
{
    public Skill parent;
    public CharacterObject characterObject;
    public CharacterScript characterScript;

    public SpecifiedSkill()
    {
    }

    /// <summary>
    /// Per-level tables indexed by Level - 1; an empty array means the stat does not change with
    /// level and the live value on parent is used instead.
    /// </summary>
    protected float[] cooldowns = new float[0];
    protected int[] heats = new int[0];
    protected int[] ranges = new int[0];

    /// <summary>
    /// Must run after parent is assigned, since both cached references and Init read parent.source;
    /// a skill built without a unit has no unit object.
    /// </summary>
    public void Awake()
    {
        characterScript = parent.source;
        characterObject = (parent.source == null) ? null : parent.source.characterObject;
        Init();
    }


    public virtual void Init()
    {
    }

    public virtual void _Update(float _deltaTime)
    {
    }

    public virtual void OnGUI()
    {

    }

    public virtual string StatString()
    {
        // Level is raised to at least 1 while the text is built, so a skill not yet learned shows
        // its level-1 numbers; the saved level is restored before returning.
        int level = parent.Level;
        if (parent.Level < 1)
        {
            parent.Level++;
        }
        string text = string.Empty;
        int num = this.DamageAmount();
        // Skills whose DamageAmount is zero or less get no Power line.
        if (num > 0)
        {
            text = text + this.PowerString() + "\n";
        }
        text = text + this.CooldownString() + "\n";
        string text2 = this.RangeString();
        // An empty range string drops the Range line; the base always returns text, so only an
        // override can hide it.
        if (text2 != string.Empty)
        {
            text = text + this.RangeString() + "\n";
        }
        text = text + this.HeatString() + "\n";

        parent.Level = level;
        return text;
    }

    protected virtual string PowerString()
    {
        return "<color=cyan>Power:</color> " + DamageAmount();
    }

    protected virtual string CooldownString()
    {
        return "<color=cyan>Cooldown:</color> " + parent.CoolDown;
    }

    protected virtual string RangeString()
    {
        return "<color=cyan>Range:</color> " + parent.Range;
    }

    protected virtual string HeatString()
    {
        return "<color=cyan>Heat Cost:</color> " + parent.HeatCost;
    }

    public virtual string StatStringNextLevel()
    {
        // An unlearned skill has no "next" step to compare, so it shows its level-1 stats.
        if (parent.Level == 0)
        {
            return StatString();
        }
        string text = string.Empty;
        int num = DamageAmount();
        if (num > 0)
        {
            text = text + this.NextLevelStatString("Power") + "\n";
        }
        text = text + this.NextLevelStatString("Cooldown") + "\n";
        // Unlike StatString, the Range line here depends on Range being positive, not on
        // RangeString.
        if (parent.Range > 0)
        {
            text = text + this.NextLevelStatString("Range") + "\n";
        }
        text = text + this.NextLevelStatString("Heat Cost") + "\n";
        return text;
    }

    /// <summary>
    /// Builds "Name: current -&gt; next", or just "Name: current" when both are equal. Level is
    /// bumped, read and restored twice, so parent.Level is unchanged on return.
    /// </summary>
    protected string NextLevelStatString(string statName)
    {
        int level = parent.Level;
        parent.Level++;
        float value = 0f;
        switch (statName)
        {
            case ("Power"):
                value = (float)DamageAmount();
                break;
            case ("Cooldown"):
                if (cooldowns.Length == 0)
                {
                    value = parent.CoolDown;
                }
                else
                {
                    // Indexes the table at the next level; a table shorter than that level throws,
                    // so tables must cover every reachable level.
                    value = cooldowns[parent.Level - 1];
                }
                break;
            case ("Range"):
                if (ranges.Length == 0)
                {
                    value = parent.Range;
                }
                else
                {
                    value = (float)this.ranges[parent.Level - 1];
                }
                break;
            case ("Heat Cost"):
                if (heats.Length == 0)
                {
                    value = parent.HeatCost;
                }
                else
                {
                    value = (float)heats[parent.Level - 1];
                }
                break;
        }
        parent.Level = level;
        // Current value is read at level 1 or more, matching StatString, so level 0 compares level
        // 1 against itself.
        if (parent.Level < 1)
        {
            parent.Level++;
        }
        float num2 = 0f;
        switch (statName)
        {
            case ("Power"):
                num2 = (float)DamageAmount();
                break;
            case ("Cooldown"):
                if (cooldowns.Length == 0)
                {
                    num2 = parent.CoolDown;
                }
                else
                {
                    num2 = cooldowns[parent.Level - 1];
                }
                break;
            case ("Range"):
                if (ranges.Length == 0)
                {
                    num2 = parent.Range;
                }
                else
                {
                    num2 = (float)this.ranges[parent.Level - 1];
                }
                break;
            case ("Heat Cost"):
                if (heats.Length == 0)
                {
                    num2 = parent.HeatCost;
                }
                else
                {
                    num2 = (float)heats[parent.Level - 1];
                }
                break;
        }
        parent.Level = level;
        // Float equality is enough here because both values come from the same table or formula.
        if (value == num2)
        {
            return "<color=cyan>" + statName + ":</color> " + num2;
        }
        return "<color=cyan>" + statName + ":</color> " + num2 + " -> " + value;
    }

    public virtual void OnHitEffect(CharacterScript enemy)
    {
    }

    public virtual void OnLevelUp()
    {
    }

    public virtual void OnInvoked()
    {
    }

    public virtual void OnInvokedWithTargetPosition(Vector3 position)
    {

    }

    public virtual List<Vector2> GetTargetableCoors()
    {
        return new List<Vector2>();
    }

    public virtual List<CharacterScript> GetTargetableUnits()
    {
        // Range + 1 is passed as the search radius; side index 1 - OwnerSide assumes exactly two
        // sides numbered 0 and 1.
        return GameModel.GetUnitsNearPos(characterObject.myTransform.position, parent.Range + 1, 1 - characterScript.OwnerSide);
    }

    /// <summary>
    /// Draws an outline around a set of cells: one edge effect is spawned on each side of a cell
    /// whose neighbour is not in the set, so inner edges are skipped. Caller owns the returned
    /// objects and must hide them.
    /// </summary>
    protected List<GameObject> AOEObj(List<Vector2> groupCoors, Color aoeColor)
    {
        List<GameObject> o = new List<GameObject>();
        // Set gives constant-time neighbour lookups; duplicates in groupCoors spawn duplicate
        // edges.
        HashSet<Vector2> hashSet = new HashSet<Vector2>(groupCoors);
        for (int i = 0; i < groupCoors.Count; i++)
        {
            Vector2 vector;
            vector.x = groupCoors[i].x;
            vector.y = groupCoors[i].y + 1f;
            if (!hashSet.Contains(vector))
            {
                // Edge is placed half a cell from the centre and faced outward; the long lifetime
                // keeps it until removed by the caller.
                Vector3 position = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.forward;
                GameObject gameObject = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position, 9999f);
                gameObject.transform.forward = Vector3.forward;
                Renderer[] componentsInChildren = gameObject.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in componentsInChildren)
                {
                    // Setting renderer.material creates a per-instance material copy, so each edge
                    // takes its own tint.
                    renderer.material.SetColor("_TintColor", aoeColor);
                }
                o.Add(gameObject);
            }
            vector.y = groupCoors[i].y - 1f;
            if (!hashSet.Contains(vector))
            {
                Vector3 position2 = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.back;
                GameObject gameObject2 = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position2, 9999f);
                gameObject2.transform.forward = Vector3.back;
                Renderer[] componentsInChildren2 = gameObject2.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer2 in componentsInChildren2)
                {
                    renderer2.material.SetColor("_TintColor", aoeColor);
                }
                o.Add(gameObject2);
            }
            vector.x = groupCoors[i].x + 1f;
            vector.y = groupCoors[i].y;
            if (!hashSet.Contains(vector))
            {
                Vector3 position3 = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.left;
                GameObject gameObject3 = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position3, 9999f);
                gameObject3.transform.forward = Vector3.left;
                Renderer[] componentsInChildren3 = gameObject3.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer3 in componentsInChildren3)
                {
                    renderer3.material.SetColor("_TintColor", aoeColor);
                }
                o.Add(gameObject3);
            }
            vector.x = groupCoors[i].x - 1f;
            vector.y = groupCoors[i].y;
            if (!hashSet.Contains(vector))
            {
                Vector3 position4 = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.right;
                GameObject gameObject4 = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position4, 9999f);
                gameObject4.transform.forward = Vector3.right;
                Renderer[] componentsInChildren4 = gameObject4.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer4 in componentsInChildren4)
                {
                    renderer4.material.SetColor("_TintColor", aoeColor);
                }
                o.Add(gameObject4);
            }
        }
        return o;
    }

    public virtual void OnPickTargetLocation(Vector2 pickedCoor)
    {
    }

    public virtual void OnPickTargetUnit(CharacterScript pickedUnit)
    {
        parent.PickedTarget = pickedUnit;
    }

    public virtual void OnCancel()
    {
    }

    /// <summary>
    /// Default ends the cast at once; skills with animations override and call DoneCastingSkill
    /// themselves when finished.
    /// </summary>
    public virtual void OnCast()
    {
        GameModel.DoneCastingSkill(parent.ExpValue, characterScript);
    }

    public virtual void OnTimeTick()
    {
    }

    public virtual void OnOtherEndTurn(CharacterScript endingUnit)
    {
    }

    public virtual bool IsTargetInRange()
    {
        return true;
    }

    public virtual void OnDisabled()
    {
    }

    public virtual void OnTargetHit(CharacterScript hittedTarget, int _damage, Skill callerSkill)
    {
    }

    public virtual void OnHPChange(float amount)
    {
    }

    public virtual void OnComboGain(int amount)
    {
    }

    public virtual void OnTakingDamage(int amount)
    {
    }

    public virtual void OnCastingOtherSkill(Skill castingSkill)
    {
    }

    public virtual void OnPerformingCombatAction()
    {
    }

    public virtual bool IsStillPerformingAfterCast()
    {
        return false;
    }

    public virtual bool IsIgnoreCooldown()
    {
        return false;
    }

    public virtual string CantBeActivateReason()
    {
        return string.Empty;
    }

    public virtual bool CanBeLearned()
    {
        for (int i = 0; i < parent.RequiredTechs.Count; i++)
        {
            if (!GameModel.HasTechLearned(parent.RequiredTechs[i], characterScript.OwnerSide))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A skill that needs a cell or unit cannot start with no candidates, which keeps the picker
    /// from opening empty.
    /// </summary>
    public virtual bool CanBeActivated()
    {
        bool flag = RequireTargetLocation();
        bool flag2 = RequireTargetUnit();
        if (!flag && !flag2)
        {
            return true;
        }
        if (flag && GetTargetableCoors().Count == 0)
        {
            return false;
        }
        if (flag2 && GetTargetableUnits().Count == 0)
        {
            return false;
        }
        return true;
    }

    public virtual bool CanBeDeactivated()
    {
        return false;
    }

    public virtual bool RequireTargetLocation()
    {
        return false;
    }

    public virtual bool RequireTargetUnit()
    {
        return false;
    }

    public virtual float EnhanceDamageForType(ActivateType skillType)
    {
        return 0f;
    }

    public virtual float EnhanceDamageForSkill(int actingSkill)
    {
        return 0f;
    }

    public virtual float EnhanceDurationForType(ActivateType skillType)
    {
        return 0f;
    }

    public virtual int DamageAmount()
    {
        return 0;
    }

    public virtual bool IsSkillLearnable(CharacterScript unit)
    {
        return true;
    }

    public virtual bool IsNotSkillMaxLevel(CharacterScript unit, int numberofSkill)
    {
        return true;
    }

    public virtual void OnUnitPreparingToMove()
    {
    }

    public virtual void OnStartMoving()
    {
    }

    public virtual void OnUnitChangeCoor()
    {
    }

    public virtual void OnOtherUnitChangeCoor(CharacterScript unit)
    {
    }

    public virtual void OnUnitDie()
    {
    }

    public virtual void OnOtherUnitDie(CharacterScript otherUnit)
    {
    }

    public virtual bool OnAllyTakingHit(CharacterScript takenHitCharacter, Vector2 attackerCoor)
    {
        return false;
    }

    public virtual void RotateToRightDirection()
    {
        characterObject.RotateToTargetPosition(Map.GetRealWorldPosition(parent.pickedCoor));
    }

    public virtual int AIScore()
    {
        return 0;
    }

    public virtual int HarassScore(CharacterScript mostImportantUnit)
    {
        return 0;
    }

    public virtual Vector2 AIGetHarrasBestSpot(CharacterScript mostImportantUnit, out int situationalScore)
    {
        situationalScore = 0;
        return characterScript.CurrentCoor;
    }

    public virtual Vector2 AIFindBestTargetCoor()
    {
        // Throws when GetTargetableCoors is empty; callers should check CanBeActivated first.
        return GetTargetableCoors()[0];
    }

    public virtual CharacterScript AIFindBestTargetUnit()
    {
        List<CharacterScript> targetableUnits = GetTargetableUnits();
        if (targetableUnits.Count > 0)
        {
            return targetableUnits[0];
        }
        return null;
    }

    public virtual bool CanHarras(CharacterScript targetUnit)
    {
        if (!characterObject.IsMoved)
        {
            // Each pass looks around one of the squares the unit could move to.
            List<Vector2> list = characterScript.MovableSquares();
            List<CharacterScript> list2 = new List<CharacterScript>();
            for (int i = 0; i < list.Count; i++)
            {
                list2 = GameModel.GetUnitsNearPos(Map.GetRealWorldPosition(list[i]), parent.Range, GameModel.GetEnemySide(characterScript.OwnerSide));
                if (list2.Contains(targetUnit))
                {
                    return true;
                }
            }
        }
        else
        {
            List<Vector2> squareUnderSkillAffect = GetSquareUnderSkillAffect(characterScript.CurrentCoor, parent.Range, Vector2.zero);
            if (squareUnderSkillAffect.Contains(targetUnit.CurrentCoor))
            {
                return true;
            }
        }
        return false;
    }

    protected virtual List<Vector2> GetSquareUnderSkillAffect(Vector2 standCoor, int range, Vector2 direction)
    {
        return Map.staticScript.GetNearWalkableCells(standCoor, range);
    }

    public virtual void AIChooseOption()
    {
    }

    public virtual CharacterScript AIFindTargetByFragile(List<CharacterScript> targetList)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < targetList.Count; i++)
        {
            // Weight is attack per current health, scaled by 100 so integer division keeps
            // precision; e.g. 30 attack and 60 HP gives 50. CurrentHealth of zero throws.
            list.Add(targetList[i].FinalAttackDamage * 100 / targetList[i].CurrentHealth);
        }
        int index = Utility.RandomedAction(list);
        return targetList[index];
    }

    public virtual int BuffScore()
    {
        return 0;
    }

    public virtual int LearnChance()
    {
        return 50;
    }

    /// <summary>
    /// Invisible enemies are removed so they cannot be chosen; removing from the end keeps indices
    /// valid.
    /// </summary>
    public List<Vector2> GetTargetInRangeSkills(int _OwnerSide)
    {
        List<Vector2> list = new List<Vector2>();

        List<CharacterScript> list2 = GameModel.GetUnitsNearPos(characterObject.myTransform.position, parent.Range, GameModel.GetEnemySide(_OwnerSide));
        for (int i = list2.Count - 1; i >= 0; i--)
        {
            if (list2[i].isInvisible)
            {
                list2.RemoveAt(i);
            }
        }
        for (int j = 0; j < list2.Count; j++)
        {
            list.Add(list2[j].CurrentCoor);
        }
        return list;
    }


    /// <summary>
    /// Union of cells reachable by the skill from every square the unit could move to.
    /// </summary>
    public HashSet<Vector2> GetCoorsInRangeAfterMove()
    {
        List<Vector2> list = characterScript.MovableSquares();
        HashSet<Vector2> hashSet = new HashSet<Vector2>();
        for (int i = 0; i < list.Count; i++)
        {
            List<Vector2> nearWalkableCells = Map.staticScript.GetNearWalkableCells(list[i], parent.Range);
            for (int j = 0; j < nearWalkableCells.Count; j++)
            {
                if (!hashSet.Contains(nearWalkableCells[j]))
                {
                    hashSet.Add(nearWalkableCells[j]);
                }
            }
        }
        return hashSet;
    }

    /// <summary>
    /// Snaps to the dominant axis; on a tie, including equal cells, the vertical axis wins.
    /// </summary>
    protected Vector2 GetVDirection(Vector2 targetCoor, Vector2 standCoor)
    {
        if (Mathf.Abs(targetCoor.x - standCoor.x) > Mathf.Abs(targetCoor.y - standCoor.y))
        {
            if (targetCoor.x > standCoor.x)
            {
                return new Vector2(1f, 0f);
            }
            return new Vector2(-1f, 0f);
        }
        else
        {
            if (targetCoor.y > standCoor.y)
            {
                return new Vector2(0f, 1f);
            }
            return new Vector2(0f, -1f);
        }
    }

    /// <summary>
    /// Builds a cone widening one cell per step: step i adds the centre cell plus i - 1 cells each
    /// side, so range 3 gives 1 + 3 + 5 = 9 cells. Centre cells are not bounds-checked, only side
    /// cells.
    /// </summary>
    protected List<Vector2> GetCoorV(Vector2 _direction, Vector2 _currentCoor, int _range)
    {
        List<Vector2> list = new List<Vector2>();
        for (int i = 1; i <= _range; i++)
        {
            Vector2 vector = _direction * (float)i;
            list.Add(_currentCoor + vector);
            for (int j = 1; j < i; j++)
            {
                if (_direction.x != 0f)
                {
                    Vector2 vector2 = _currentCoor + vector + new Vector2(0f, (float)j);
                    if (Map.IsInbound(vector2))
                    {
                        list.Add(vector2);
                    }
                    vector2 = _currentCoor + vector + new Vector2(0f, (float)(-(float)j));
                    if (Map.IsInbound(vector2))
                    {
                        list.Add(vector2);
                    }
                }
                else
                {
                    Vector2 vector3 = _currentCoor + vector + new Vector2((float)j, 0f);
                    if (Map.IsInbound(vector3))
                    {
                        list.Add(vector3);
                    }
                    vector3 = _currentCoor + vector + new Vector2((float)(-(float)j), 0f);
                    if (Map.IsInbound(vector3))
                    {
                        list.Add(vector3);
                    }
                }
            }
        }
        return list;
    }

    protected float DistanceToNearestEnemy(Vector3 pos)
    {
        CharacterScript empty;
        return DistanceToNearestEnemy(pos, out empty);
    }

    /// <summary>
    /// Returns 999 and a null enemy when the enemy side is empty.
    /// </summary>
    protected float DistanceToNearestEnemy(Vector3 position, out CharacterScript nearestEnemy)
    {
        float num = 999f;
        nearestEnemy = null;
        for (int i = 0; i < GameModel.Units[1 - characterScript.OwnerSide].Count; i++)
        {
            float num2 = Vector3.Distance(position, GameModel.Units[1 - characterScript.OwnerSide][i].characterObject.myTransform.position);
            if (num2 < num)
            {
                num = num2;
                nearestEnemy = GameModel.Units[1 - characterScript.OwnerSide][i];
            }
        }
        return num;
    }

    protected Vector2 NearestEnemyCoor(Vector2 unitCoor)
    {
        // Seeds with the first enemy, so an empty enemy list throws.
        Vector2 currentCoor = GameModel.Units[1 - characterScript.OwnerSide][0].CurrentCoor;
        int num = Map.DistanceBetweenCells(unitCoor, currentCoor);
        for (int i = 0; i < GameModel.Units[1 - characterScript.OwnerSide].Count; i++)
        {
            int num2 = Map.DistanceBetweenCells(unitCoor, GameModel.Units[1 - characterScript.OwnerSide][i].CurrentCoor);
            if (num2 < num)
            {
                num = num2;
                currentCoor = GameModel.Units[1 - characterScript.OwnerSide][i].CurrentCoor;
            }
        }
        return currentCoor;
    }

    protected CharacterScript NearestEnemy(Vector3 unitPos)
    {
        CharacterScript nearest = GameModel.Units[1 - characterScript.OwnerSide][0];
        float num = Vector3.Distance(unitPos, nearest.characterObject.myTransform.position);
        for (int i = 0; i < GameModel.Units[1 - characterScript.OwnerSide].Count; i++)
        {
            float num2 = Vector3.Distance(unitPos, GameModel.Units[1 - characterScript.OwnerSide][i].characterObject.myTransform.position);
            if (num2 < num)
            {
                num = num2;
                nearest = GameModel.Units[1 - characterScript.OwnerSide][i];
            }
        }
        return nearest;
    }

}
