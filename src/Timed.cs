using UnityEngine;
using UnityEngine.UI;

public class Timed : MonoBehaviour
{
    public float m_fDestruktionSpeed = 0.1f;
    public Material m_Mat;
    public float m_fTime = 0;
    // Use this for initialization
    void Start()
    {
        // Replaces any material set in the Inspector with this renderer's own instance.
        m_Mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        m_fTime += Time.deltaTime * m_fDestruktionSpeed;

        // Loops the amount from 0 to 1.5. At the default speed of 0.1, one cycle takes 15 seconds.
        if (m_fTime >= 1.5f)
        {
            m_fTime = 0;
        }
        m_Mat.SetFloat("_Amount", m_fTime);
    }
}
