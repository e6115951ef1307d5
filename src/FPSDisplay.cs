/*
 * Smooths frame time with an exponential average that moves 10% toward each new frame's time, then
 * draws it top-left as milliseconds and frames per second.
 */
using UnityEngine;
 
public class FPSDisplay : MonoBehaviour
{
    private float deltaTime = 0.0f;
 
    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
 
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
 
        GUIStyle style = new GUIStyle();
 
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Integer division scales with screen height: at 1080 the rect is 21 pixels tall and the
        // font 54.
        style.fontSize = h * 2 / 40;
        style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
