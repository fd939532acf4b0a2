/*
 * Base asset for states that act on a Character through Run and FixedRun.
 */
using UnityEngine;

public abstract class State : ScriptableObject
{
    [HideInInspector]
    public Character Character;
    public virtual void Init() { }
    public abstract void Run();
    public abstract void FixedRun();
}
