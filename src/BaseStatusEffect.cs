/*
 * Base for timed buffs and debuffs that attach to either a player or an enemy. A caller creates a
 * subclass and then calls SetToPlayer or SetToEnemy. That call stores the target and runs Begin,
 * which clears the ended flag and puts the icon in the matching GUI panel. Tick is then called
 * each frame to count down remainingTime. It only raises isEnded, so taking the effect off is left
 * to whoever calls Tick.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BaseStatusEffect {
    /// <summary>
    /// Only the fields without NonSerialized are saved; name, icon and type come from subclass
    /// constructors, and the target is set on attach.
    /// </summary>
    public string className;
    [NonSerialized] public string name;
    [NonSerialized] public string icon;
    public float remainingTime;
    [NonSerialized] public BasePlayerManager basePlayerManager;
    [NonSerialized] public BaseEnemy baseEnemy;
    [NonSerialized] public bool isEnded;
    public float damageAmount;
    public float damageAmountPercentage;
    [NonSerialized] public Type type = Type.NEGATIVE;
    public enum Type {
        POSITIVE,
        NEGATIVE
    }

    [NonSerialized] public GameObject iconGo;

    public BaseStatusEffect() {

    }

    public void SetToPlayer(BasePlayerManager _basePlayerManager) {
        basePlayerManager = _basePlayerManager;
        Begin();
    }

    public void SetToEnemy(BaseEnemy _baseEnemy) {
        baseEnemy = _baseEnemy;
        Begin();
    }

    public virtual void Begin() {
        isEnded = false;
        AddStatusIcon();
    }

    public virtual void End() {
    }

    public virtual void Dispel() {
        if (basePlayerManager != null) {
            if (basePlayerManager.playerPosition == "left") {
                GuiManager.instance.RemoveLeftPlayerStatusEffect(this);
            } else {
                GuiManager.instance.RemoveRightPlayerStatusEffect(this);
            }
        }
    }

    public virtual void Tick() {
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0) {
            isEnded = true;
        }
    }

    protected void AddStatusIcon() {
        if (basePlayerManager != null) {
            if (basePlayerManager.playerPosition == "left") {
                GuiManager.instance.AddLeftPlayerStatusEffect(this);
            } else {
                GuiManager.instance.AddRightPlayerStatusEffect(this);
            }
        }

        if (baseEnemy != null) {
            GuiManager.instance.AddEnemyStatusEffect(this);
        }
    }
}
