/*
 * Makes links in the attached TextMeshPro text clickable: on a click it finds the link under the
 * mouse and opens that link's ID as a URL.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class OpenHyperlinks : MonoBehaviour, IPointerClickHandler
{
    private TextMeshProUGUI pTextMeshPro;
    private Canvas canvas;
    private Camera pCamera;

    void Awake()
    {
        pTextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
        canvas = gameObject.GetComponentInParent<Canvas>();
        // A Screen Space Overlay canvas has no camera, so null is passed to the hit test; other
        // render modes use the canvas's world camera.
        if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            pCamera = null;
        else
            pCamera = canvas.worldCamera;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, pCamera);

        // FindIntersectingLink returns -1 when no link is under the pointer, so clicks on plain
        // text do nothing.
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = pTextMeshPro.textInfo.linkInfo[linkIndex];

            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
