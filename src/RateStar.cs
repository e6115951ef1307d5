/*
 * One star in a rating row. Clicking reports its value to MainMenuManager, and Selected lights the
 * star when the chosen amount reaches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateStar : MonoBehaviour
{
    public int starAmount;
    public GameObject starNotSelectedGo;
    public GameObject starSelectedGo;

    public MainMenuManager mainMenuManager;

    void Start()
    {
        this.starSelectedGo.SetActive(false);
    }

    public void Clicked()
    {
        this.mainMenuManager.SelectStar(this.starAmount);
    }

    /// <summary>
    /// With amount 3, stars valued 1 to 3 light up and higher ones turn off.
    /// </summary>
    public void Selected(int _amount)
    {
        if (_amount >= this.starAmount)
        {
            this.starSelectedGo.SetActive(true);
        }
        else
        {
            this.starSelectedGo.SetActive(false);
        }
    }
}
