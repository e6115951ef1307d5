/*
 * Tracks purchased timed buffs: UseDoubleXP checks the gem balance, AddBuff charges gems and
 * records the buff, and a coroutine started in the constructor counts every active buff down each
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAPBuffManager
{
    private GameManager gameManager;

    public List<BaseIAPBuff> activeBuffs = new List<BaseIAPBuff>();
    public Dictionary<int, BaseIAPBuff> buffs = new Dictionary<int, BaseIAPBuff>();

    public IAPBuffManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
        // Runs on the GameManager, because this plain class cannot host a coroutine.
        gameManager.StartCoroutine(UpdateRemainingSeconds());
    }

    public void AddBuff(BaseIAPBuff buff)
    {
        if (!activeBuffs.Contains(buff))
        {
            // AddBuff does not check the balance itself; UseDoubleXP checks it first.
            gameManager.RemoveGems(buff.cost);
            activeBuffs.Add(buff);
        }
        else
        {
            gameManager.ShowOverlayInfoWithBg("You already activated the same scroll.");
        }
    }

    public void UseDoubleXP()
    {
        BaseIAPBuff buff = new DoubleXP();
        if (gameManager.GetCurrentGemAmount() >= buff.cost)
        {
            AddBuff(buff);
        }
        else
        {
            gameManager.ShowOverlayInfoWithBg("You don't have enough gem to use this scroll.");
        }
    }

    public IEnumerator UpdateRemainingSeconds()
    {
        while (true)
        {
            foreach (BaseIAPBuff buff in activeBuffs)
            {
                buff.DecreaseRemainingSeconds();
            }
            yield return new WaitForSeconds(1);
        }
    }

}
