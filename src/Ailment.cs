using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ailment object created depending on ailment number from Skill class or Effect ailment from inherit Skill.
/// Ailment stands between Skill and character like an effect and connect with specified Ailment script
/// </summary>
public class Ailment
{
	public SpecifiedAilment ailmentScript;
	private int numberOfStacks = 1;

	/// <summary>
	/// Parent character
	/// </summary>
	public CharacterScript unit;

	private bool isUnitInvisible;

	public string imagePath;

	public int ailmentNumber;
	private string ailmentName;
	private string description;
	private float effectDuration;

	private int currentStacks;

	private List<float> powerParameters = new List<float>();

	/// <summary>
	/// When spread, add selected character into this list to pass information, this list use only for get, not result)
	/// </summary>
	private List<CharacterScript> unitParameters = new List<CharacterScript>();

	private int contagiousTimes;

	/// <summary>
	/// Is ailment uses for provoke other character?
	/// </summary>
	private bool isProvokeAilment;
	/// <summary>
	/// OnProvoked decrements this and removes the ailment at 0.
	/// </summary>
	private int provokeTimes = 900;

	/// <summary>
	/// Character that applied this ailment
	/// </summary>
	private CharacterScript _attacker;

	private DamageTypeEnum _damageType = DamageTypeEnum.Physical;

	/// <summary>
	/// Is ailment negative type (can be resist or apply punish to ailment)?
	/// </summary>
	private int[] negativeAilments = {1, 2, 3, 9, 10, 17, 18, 19, 22, 23, 30, 31, 104};

	private GameObject _associatedEffectObj;

	public Ailment (int number)
	{
		// Attacker is set before SetAilment so Init can read it.
		Attacker = null;
		ailmentNumber = number;
		SetAilment();
	}

	public Ailment (int number, CharacterScript attacker)
	{
		Attacker = attacker;
		ailmentNumber = number;
		SetAilment();
	}





	public string AilmentName
	{
		get { return ailmentName; }
		set { ailmentName = value; }
	}
	public string Description
	{
		get{ return description; }
		set{ description = value; }
	}

	public float EffectDuration
	{
		get{ return effectDuration; }
		set{ effectDuration = value; }
	}

	/// <summary>
	/// Number of stacks. With stacks, only use NumberOfStacks for add and remove.
	/// </summary>
	/// <value>The number of stacks.</value>
	public int NumberOfStacks
	{
		get{ return numberOfStacks; }
		set{ numberOfStacks = value; }
	}

	public int CurrentOfStacks
	{
		get { return currentStacks; }
		set { currentStacks = value; }
	}

	/// <summary>
	/// List of powerParameters used in ailment
	/// </summary>
	/// <value>The power parameters.</value>
	public List<float> PowerParameters
	{
		get{ return powerParameters; }
		set{ powerParameters = value; }
	}

	/// <summary>
	/// List of UnitParameters of this ailment
	/// </summary>
	/// <value>The unit parameters.</value>
	public List<CharacterScript> UnitParameters
	{
		get{ return unitParameters; }
		set{ unitParameters = value; }
	}

	/// <summary>
	/// Number of spreading times for contagious ailment (left over).
	/// </summary>
	/// <value>The contagious times.</value>
	public int ContagiousTimes
	{
		get{ return contagiousTimes; }
		set{ contagiousTimes = value; }
	}

	/// <summary>
	/// Number of provoking times (left over)
	/// </summary>
	/// <value>The provoke time.</value>
	public int ProvokeTime
	{
		get{ return provokeTimes; }
		set{ provokeTimes = value; }
	}

	/// <summary>
	/// Is provoke ailment
	/// </summary>
	/// <value><c>true</c> if this instance is provoke ailment; otherwise, <c>false</c>.</value>
	public bool IsProvokeAilment
	{
		get{ return isProvokeAilment; }
		set{ isProvokeAilment = value; }
	}

	/// <summary>
	/// Damage type of this ailment
	/// </summary>
	public DamageTypeEnum DamageType
	{
		get { return _damageType; }
		set { _damageType = value; }
	}

	public CharacterScript Attacker
	{
		get { return _attacker; }
		set { _attacker = value; }
	}

	/// <summary>
	/// Determines whether this instance is negative ailment.
	/// </summary>
	/// <returns><c>true</c> if this instance is negative ailment; otherwise, <c>false</c>.</returns>
	public bool IsNegativeAilment()
	{
		// Looks the number up in the fixed negativeAilments list.
		if (System.Array.IndexOf(negativeAilments, ailmentNumber) >= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Associated effect object.
	/// </summary>
	/// <value>The associated effect object.</value>
	public GameObject AssociatedEffectObj
	{
		get{ return _associatedEffectObj; }
		set{ _associatedEffectObj = value; }
	}

	/// <summary>
	/// Set ailment through ailment number
	/// </summary>
	public void SetAilment()
	{
		// Only 1, 17, 111 and 112 get their own behaviour. Other numbers get the no-op base, and 0
		// passes without a log.
		switch (ailmentNumber)
		{
		case 1:
			ailmentScript = new StunAilment(); // Stun
			break;
		case 17:
			ailmentScript = new LeakAilment();
			break;
		case 111:
			ailmentScript = new JammedAilment();
			break;
		case 112:
			ailmentScript = new FlammableOilAilment();
			break;
		default :
			ailmentScript = new SpecifiedAilment();
			if (ailmentNumber != 0)
			{
				Debug.LogError("Set ailment number or this is dummy" + ailmentNumber);
			}
			break;
		}
		// ailmentNumber must be a valid index into Common.ailmentNames.
		ailmentName = Common.ailmentNames[ailmentNumber];
		// parent is set before Init so Init can reach this Ailment.
		ailmentScript.parent = this;
		ailmentScript.Init();

		// Pads to three digits, e.g. 17 becomes "Textures/AilmentImg/017".
		imagePath = "Textures/AilmentImg/" + string.Format ("{0:000}", ailmentNumber);
	}

	/// <summary>
	/// Update each frame
	/// </summary>
	/// <param name="_deltaTime">_delta time.</param>
	public void Update (float _deltaTime)
	{
		// unit must be assigned before the first Update.
		ailmentScript.Update(_deltaTime);

		// Lifts the effect 100 units while a non-player unit is invisible and lowers it on
		// reappearing. isUnitInvisible makes each shift happen once per change.
		if (!isUnitInvisible && unit.isInvisible)
		{
			isUnitInvisible = true;
			if (AssociatedEffectObj != null && unit.OwnerSide != (int)Side.PLAYER)
			{
				AssociatedEffectObj.transform.position += 100 * Vector3.up;
			}
		}
		if (isUnitInvisible && !unit.isInvisible)
		{
			isUnitInvisible = false;
			if (AssociatedEffectObj != null && unit.OwnerSide != (int)Side.PLAYER)
			{
				AssociatedEffectObj.transform.position -= 100 * Vector3.up;
			}
		}
		// At or below zero the unit removes this ailment.
		EffectDuration -= _deltaTime;
		if (EffectDuration <= 0)
		{
			unit.RemoveAilment(this);
		}
	}

	/// <summary>
	/// Aiments when added to character
	/// </summary>
	public void OnAddAilment()
	{
		// A zero duration makes the ailment expire on its first Update.
		if (EffectDuration == 0)
		{
			Debug.LogError("Ailment need an effect duration");
		}
		ailmentScript.OnAddAilment();
	}

	/// <summary>
	/// Ailments when turn starts
	/// </summary>
	public void OnTurnStart ()
	{
		ailmentScript.OnTurnStart();
	}

	/// <summary>
	/// Ailments when removed from character
	/// </summary>
	public void OnRemoveAilment()
	{
		// Hides the shared effect object before the specific cleanup runs.
		EffectManager.HideImmediately(AssociatedEffectObj);
		ailmentScript.OnRemoveAilment();
	}

	/// <summary>
	/// Ailments when character provoked
	/// </summary>
	public void OnProvoked()
	{
		ailmentScript.OnProvoked();
		provokeTimes--;
		if (provokeTimes <= 0)
		{
			unit.RemoveAilment(this);
		}
	}

	/// <summary>
	/// Ailments when cast skill
	/// </summary>
	public void OnCastSkill(Skill castedSkill)
	{
		ailmentScript.OnCastSkill(castedSkill);
	}

	public void OnDying()
	{
		ailmentScript.OnDying();
	}

	public void OnDodge()
	{
		ailmentScript.OnDodge();
	}

	public void OnTakingHit()
	{
		ailmentScript.OnTakingHit();
	}
}
