/*
 * Provides the base behavior for a skill's specific logic, paired with a Skill object in parent
 * that holds the shared state: level, cooldown, range, heat cost, experience value and the picked
 * target or coordinate. Awake caches the source unit's script and object and then calls Init.
 * After that, the game calls the virtual hooks for targeting, casting, level-up, unit events and
 * AI scoring. The base OnCast reports the cast done at once, so overrides that run their own
 * coroutines call GameModel.DoneCastingSkill themselves. Shared helpers build tooltip stat text,
 * outline areas of effect, and compute grid shapes, directions and nearest enemies for targeting
 * and AI.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecifiedSkill
{
    public Skill parent;
    public CharacterObject characterObject;
    public CharacterScript characterScript;

    public SpecifiedSkill()
    {
    }

    /// <summary>
    /// Optional per-level tables indexed by Level - 1; when a table is empty, the stat text falls
    /// back to the matching parent value.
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
        // A level-0 skill is shown as level 1 during this call so DamageAmount reflects the first
        // learned level; the saved level is written back before returning.
        int level = parent.Level;
        if (parent.Level < 1)
        {
            parent.Level++;
        }
        string text = string.Empty;
        int damage = this.DamageAmount();
        // Power appears only when DamageAmount is positive, and range only when RangeString is not
        // empty; the base RangeString never returns an empty string, so only an override can drop
        // that line.
        if (damage > 0)
        {
            text = text + this.PowerString() + "\n";
        }
        text = text + this.CooldownString() + "\n";
        string rangeString = this.RangeString();
        if (rangeString != string.Empty)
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
        // An unlearned skill shows its first-level stats without arrows.
        if (parent.Level == 0)
        {
            return StatString();
        }
        string text = string.Empty;
        int damage = DamageAmount();
        if (damage > 0)
        {
            text = text + this.NextLevelStatString("Power") + "\n";
        }
        text = text + this.NextLevelStatString("Cooldown") + "\n";
        // Unlike StatString, the range line here depends on parent.Range being above zero.
        if (parent.Range > 0)
        {
            text = text + this.NextLevelStatString("Range") + "\n";
        }
        text = text + this.NextLevelStatString("Heat Cost") + "\n";
        return text;
    }

    /// <summary>
    /// Produces "Name: current" when the stat does not change at the next level, else "Name:
    /// current -&gt; next". The next value is read with Level raised by one, and the current value
    /// with Level as is, where a level of 0 counts as 1. Level is restored after each read. For the
    /// DoubleClaw table at level 2, next reads index 2 (4) and current reads index 1 (4.5), giving
    /// "Cooldown: 4.5 -&gt; 4".
    /// </summary>
    protected string NextLevelStatString(string statName)
    {
        int level = parent.Level;
        parent.Level++;
        float nextValue = 0f;
        switch (statName)
        {
            case ("Power"):
                nextValue = DamageAmount();
                break;
            case ("Cooldown"):
                // A non-empty table needs an entry at index Level, one past the current level's
                // entry, for this lookup.
                if (cooldowns.Length == 0)
                {
                    nextValue = parent.CoolDown;
                }
                else
                {
                    nextValue = cooldowns[parent.Level - 1];
                }
                break;
            case ("Range"):
                if (ranges.Length == 0)
                {
                    nextValue = parent.Range;
                }
                else
                {
                    nextValue = this.ranges[parent.Level - 1];
                }
                break;
            case ("Heat Cost"):
                if (heats.Length == 0)
                {
                    nextValue = parent.HeatCost;
                }
                else
                {
                    nextValue = heats[parent.Level - 1];
                }
                break;
        }
        parent.Level = level;
        // Restoring first and then raising a level of 0 to 1 matches how StatString shows
        // unlearned skills.
        if (parent.Level < 1)
        {
            parent.Level++;
        }
        float currentValue = 0f;
        switch (statName)
        {
            case ("Power"):
                currentValue = DamageAmount();
                break;
            case ("Cooldown"):
                if (cooldowns.Length == 0)
                {
                    currentValue = parent.CoolDown;
                }
                else
                {
                    currentValue = cooldowns[parent.Level - 1];
                }
                break;
            case ("Range"):
                if (ranges.Length == 0)
                {
                    currentValue = parent.Range;
                }
                else
                {
                    currentValue = this.ranges[parent.Level - 1];
                }
                break;
            case ("Heat Cost"):
                if (heats.Length == 0)
                {
                    currentValue = parent.HeatCost;
                }
                else
                {
                    currentValue = heats[parent.Level - 1];
                }
                break;
        }
        parent.Level = level;
        if (nextValue == currentValue)
        {
            return "<color=cyan>" + statName + ":</color> " + currentValue;
        }
        return "<color=cyan>" + statName + ":</color> " + currentValue + " -> " + nextValue;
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
        // Lists units on side 1 - OwnerSide within parent.Range + 1 of the caster's position;
        // OwnerSide must be 0 or 1 for this to name the opposing side.
        return GameModel.GetUnitsNearPos(characterObject.myTransform.position, parent.Range + 1, 1 - characterScript.OwnerSide);
    }

    /// <summary>
    /// Builds the outline of a group of grid cells. For each cell, every side whose neighbour is
    /// not in the group gets an AreaOfEffect edge, placed half a unit from the cell centre toward
    /// that side and facing outward. Shared inner sides are skipped, so cells (0,0) and (1,0) yield
    /// six edges rather than eight. All edges are returned in one list.
    /// </summary>
    protected List<GameObject> AOEObj(List<Vector2> groupCoors, Color aoeColor)
    {
        List<GameObject> edges = new List<GameObject>();
        // The set gives constant-time neighbour checks; duplicate cells in the list still each
        // produce their own edges.
        HashSet<Vector2> hashSet = new HashSet<Vector2>(groupCoors);
        for (int i = 0; i < groupCoors.Count; i++)
        {
            Vector2 neighbour;
            neighbour.x = groupCoors[i].x;
            neighbour.y = groupCoors[i].y + 1f;
            if (!hashSet.Contains(neighbour))
            {
                Vector3 position = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.forward;
                GameObject edge = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position, 9999f);
                edge.transform.forward = Vector3.forward;
                Renderer[] renderers = edge.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in renderers)
                {
                    // Reading renderer.material gives each renderer its own material instance, so
                    // the tint changes only this edge.
                    renderer.material.SetColor("_TintColor", aoeColor);
                }
                edges.Add(edge);
            }
            neighbour.y = groupCoors[i].y - 1f;
            if (!hashSet.Contains(neighbour))
            {
                Vector3 position = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.back;
                GameObject edge = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position, 9999f);
                edge.transform.forward = Vector3.back;
                Renderer[] renderers = edge.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in renderers)
                {
                    renderer.material.SetColor("_TintColor", aoeColor);
                }
                edges.Add(edge);
            }
            // Grid +y maps to world forward and -y to back, while grid +x maps to world left and
            // -x to right.
            neighbour.x = groupCoors[i].x + 1f;
            neighbour.y = groupCoors[i].y;
            if (!hashSet.Contains(neighbour))
            {
                Vector3 position = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.left;
                GameObject edge = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position, 9999f);
                edge.transform.forward = Vector3.left;
                Renderer[] renderers = edge.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in renderers)
                {
                    renderer.material.SetColor("_TintColor", aoeColor);
                }
                edges.Add(edge);
            }
            neighbour.x = groupCoors[i].x - 1f;
            neighbour.y = groupCoors[i].y;
            if (!hashSet.Contains(neighbour))
            {
                Vector3 position = Map.GetRealWorldPosition(groupCoors[i]) + 0.5f * Vector3.right;
                GameObject edge = EffectManager.ShowEffect(GraphicalEffect.AreaOfEffect, position, 9999f);
                edge.transform.forward = Vector3.right;
                Renderer[] renderers = edge.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in renderers)
                {
                    renderer.material.SetColor("_TintColor", aoeColor);
                }
                edges.Add(edge);
            }
        }
        return edges;
    }

    public virtual void OnPickTargetLocation(Vector2 pickedCoor)
    {
    }

    public virtual void OnPickTargetUnit(CharacterScript pickedUnit)
    {
        // Stores the picked unit on parent, where the RequireTargetUnit overrides check it.
        parent.PickedTarget = pickedUnit;
    }

    public virtual void OnCancel()
    {
    }

    public virtual void OnCast()
    {
        // Skills without a coroutine finish here at once; overrides that animate call
        // DoneCastingSkill when their coroutine ends instead.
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
        // Overrides return true when the skill keeps acting after its cast, as ParalyzeSkill does
        // while it holds its target.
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
        // Every tech in RequiredTechs must be learned by the owner's side; with an empty list this
        // returns true.
        for (int i = 0; i < parent.RequiredTechs.Count; i++)
        {
            if (!GameModel.HasTechLearned(parent.RequiredTechs[i], characterScript.OwnerSide))
            {
                return false;
            }
        }
        return true;
    }

    public virtual bool CanBeActivated()
    {
        // A skill that needs no target can be activated here. One that needs a location or a unit
        // is blocked when the matching candidate list is empty.
        bool needsLocation = RequireTargetLocation();
        bool needsUnit = RequireTargetUnit();
        if (!needsLocation && !needsUnit)
        {
            return true;
        }
        if (needsLocation && GetTargetableCoors().Count == 0)
        {
            return false;
        }
        if (needsUnit && GetTargetableUnits().Count == 0)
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
        // Turns the caster toward the world position of parent.pickedCoor.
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
        // The base spot is the unit's current coordinate, with no situational bonus.
        situationalScore = 0;
        return characterScript.CurrentCoor;
    }

    public virtual Vector2 AIFindBestTargetCoor()
    {
        // Needs GetTargetableCoors to return at least one coordinate; an empty list makes the
        // indexing throw.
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
        // Before moving, the target counts if it lies within parent.Range of any square the unit
        // can still move to. After moving, only cells within parent.Range of the current
        // coordinate count. Both checks use a radius one less than the one in GetTargetableUnits.
        if (!characterObject.IsMoved)
        {
            // Each pass looks around one of the squares the unit could move to.
            List<Vector2> movableSquares = characterScript.MovableSquares();
            List<CharacterScript> nearbyEnemies = new List<CharacterScript>();
            for (int i = 0; i < movableSquares.Count; i++)
            {
                nearbyEnemies = GameModel.GetUnitsNearPos(Map.GetRealWorldPosition(movableSquares[i]), parent.Range, GameModel.GetEnemySide(characterScript.OwnerSide));
                if (nearbyEnemies.Contains(targetUnit))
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
        // The base shape ignores direction and returns walkable cells within range; overrides can
        // use direction for shaped areas.
        return Map.staticScript.GetNearWalkableCells(standCoor, range);
    }

    public virtual void AIChooseOption()
    {
    }

    public virtual CharacterScript AIFindTargetByFragile(List<CharacterScript> targetList)
    {
        List<int> weights = new List<int>();
        for (int i = 0; i < targetList.Count; i++)
        {
            // Weight is attack per remaining health: 30 attack at 60 health gives 30 * 100 / 60 =
            // 50. CurrentHealth must be nonzero for every unit in the list.
            weights.Add(targetList[i].FinalAttackDamage * 100 / targetList[i].CurrentHealth);
        }
        // The index chosen from the weights selects the unit, so the two lists stay aligned by
        // position.
        int index = Utility.RandomedAction(weights);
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

    public List<Vector2> GetTargetInRangeSkills(int _OwnerSide)
    {
        List<Vector2> coors = new List<Vector2>();

        // Uses the enemy side of the given side, not of the caster, within parent.Range.
        List<CharacterScript> enemies = GameModel.GetUnitsNearPos(characterObject.myTransform.position, parent.Range, GameModel.GetEnemySide(_OwnerSide));
        // Iterating backwards lets invisible units be removed without skipping the element that
        // shifts into the freed slot.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (enemies[i].isInvisible)
            {
                enemies.RemoveAt(i);
            }
        }
        for (int j = 0; j < enemies.Count; j++)
        {
            coors.Add(enemies[j].CurrentCoor);
        }
        return coors;
    }


    public HashSet<Vector2> GetCoorsInRangeAfterMove()
    {
        // Collects every walkable cell within parent.Range of any square the unit can move to,
        // with overlaps merged by the set.
        List<Vector2> movableSquares = characterScript.MovableSquares();
        HashSet<Vector2> hashSet = new HashSet<Vector2>();
        for (int i = 0; i < movableSquares.Count; i++)
        {
            List<Vector2> nearWalkableCells = Map.staticScript.GetNearWalkableCells(movableSquares[i], parent.Range);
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

    protected Vector2 GetVDirection(Vector2 targetCoor, Vector2 standCoor)
    {
        // Returns the unit step along the axis with the larger offset, and a tie goes to the y
        // axis. From (0,0), target (2,2) gives (0,1) and target (3,1) gives (1,0).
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

    protected List<Vector2> GetCoorV(Vector2 _direction, Vector2 _currentCoor, int _range)
    {
        // Builds a widening wedge: at step i along the direction, it adds the centre cell plus
        // side cells offset 1 to i - 1 either way across it. With range 3 and direction (1,0) from
        // (0,0), that gives (1,0); (2,0), (2,±1); (3,0), (3,±1), (3,±2), nine cells in all. Side
        // cells are kept only when Map.IsInbound accepts them, while centre cells are added as
        // they are.
        List<Vector2> coors = new List<Vector2>();
        for (int i = 1; i <= _range; i++)
        {
            Vector2 centreOffset = _direction * i;
            coors.Add(_currentCoor + centreOffset);
            for (int j = 1; j < i; j++)
            {
                if (_direction.x != 0f)
                {
                    Vector2 sideCoor = _currentCoor + centreOffset + new Vector2(0f, j);
                    if (Map.IsInbound(sideCoor))
                    {
                        coors.Add(sideCoor);
                    }
                    sideCoor = _currentCoor + centreOffset + new Vector2(0f, -j);
                    if (Map.IsInbound(sideCoor))
                    {
                        coors.Add(sideCoor);
                    }
                }
                else
                {
                    Vector2 sideCoor = _currentCoor + centreOffset + new Vector2(j, 0f);
                    if (Map.IsInbound(sideCoor))
                    {
                        coors.Add(sideCoor);
                    }
                    sideCoor = _currentCoor + centreOffset + new Vector2(-j, 0f);
                    if (Map.IsInbound(sideCoor))
                    {
                        coors.Add(sideCoor);
                    }
                }
            }
        }
        return coors;
    }

    protected float DistanceToNearestEnemy(Vector3 pos)
    {
        CharacterScript nearestEnemy;
        return DistanceToNearestEnemy(pos, out nearestEnemy);
    }

    protected float DistanceToNearestEnemy(Vector3 position, out CharacterScript nearestEnemy)
    {
        // 999 is the result, with nearestEnemy null, when the other side has no units or all of
        // them are at least that far away.
        float nearestDistance = 999f;
        nearestEnemy = null;
        for (int i = 0; i < GameModel.Units[1 - characterScript.OwnerSide].Count; i++)
        {
            float distance = Vector3.Distance(position, GameModel.Units[1 - characterScript.OwnerSide][i].characterObject.myTransform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestEnemy = GameModel.Units[1 - characterScript.OwnerSide][i];
            }
        }
        return nearestDistance;
    }

    protected Vector2 NearestEnemyCoor(Vector2 unitCoor)
    {
        // Seeds the search with the first enemy, so the other side must have at least one unit.
        // Distance is counted in cells by Map.DistanceBetweenCells, and the earliest of equally
        // near enemies is kept.
        Vector2 currentCoor = GameModel.Units[1 - characterScript.OwnerSide][0].CurrentCoor;
        int nearestDistance = Map.DistanceBetweenCells(unitCoor, currentCoor);
        for (int i = 0; i < GameModel.Units[1 - characterScript.OwnerSide].Count; i++)
        {
            int distance = Map.DistanceBetweenCells(unitCoor, GameModel.Units[1 - characterScript.OwnerSide][i].CurrentCoor);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                currentCoor = GameModel.Units[1 - characterScript.OwnerSide][i].CurrentCoor;
            }
        }
        return currentCoor;
    }

    protected CharacterScript NearestEnemy(Vector3 unitPos)
    {
        // Same search as NearestEnemyCoor but by world distance, and it returns the unit; it also
        // needs at least one enemy.
        CharacterScript nearest = GameModel.Units[1 - characterScript.OwnerSide][0];
        float nearestDistance = Vector3.Distance(unitPos, nearest.characterObject.myTransform.position);
        for (int i = 0; i < GameModel.Units[1 - characterScript.OwnerSide].Count; i++)
        {
            float distance = Vector3.Distance(unitPos, GameModel.Units[1 - characterScript.OwnerSide][i].characterObject.myTransform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = GameModel.Units[1 - characterScript.OwnerSide][i];
            }
        }
        return nearest;
    }

}
