/*
 * Runs a totem's effect at a fixed interval. The number passed in picks the effect object, and
 * Update fires the effect whenever the accumulated time reaches TickInterval.
 */
using UnityEngine;

public class TotemScript
{
    SpecifiedTotem totemScript;
    public int totemNumber;

    float _tickInterval;

    public float TickInterval
    {
        get
        {
            return _tickInterval;
        }
        set
        { 
            _tickInterval = value;
        }
    }

    float timeSinceLastTick = 0; 

    public TotemScript(int number)
    {
        totemNumber = number;
        SetTotem(); 
    }

    void SetTotem()
    {
        // Only 1 has its own type. Any other number gets the base SpecifiedTotem, whose methods do
        // nothing, and an error is logged.
        switch (totemNumber)
        {
            case 1:
                totemScript = new FirstTotem();
                break;
            default:
                totemScript = new SpecifiedTotem();
                Debug.LogError("Set totem number or this is dummy " + totemScript);
                break;
        }
        totemScript.Init();
    }

    public void Update(float deltaTime)
    {
        timeSinceLastTick += deltaTime;
        // Subtracting keeps the overshoot, and the effect fires at most once per call. With
        // interval 0.5 and frames of 0.3, the second call reaches 0.6, fires and keeps 0.1. With
        // the interval left at 0, the effect fires on every call.
        if (timeSinceLastTick >= TickInterval)
        {
            timeSinceLastTick -= TickInterval;
            ActivateEffect();
        }
    }

    void ActivateEffect() 
    {
        totemScript.ActivateEffect();
    }
}

public class SpecifiedTotem
{
    public virtual void Init() { }
    public virtual void ActivateEffect() { }
}

public class FirstTotem:SpecifiedTotem
{

}
