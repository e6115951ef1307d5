/*
 * A tab button that opens the game map for its level string and can change its own label.
 */
using UnityEngine;

public class MapsTabButtonUi : MonoBehaviour
{

    public string level = "";

    public TMPro.TextMeshProUGUI buttonText;

    public void Click()
    {
        GameManager.instance.ShowGameMap(level);
    }


    public void SetText(string text)
    {
        buttonText.text = text;
    }
}
