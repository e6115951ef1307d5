/*
 * Animates a dissolve on this object's material. It starts in Start and stops once _DissolvePower
 * falls below -0.5.
 */
using UnityEngine;

public class DissolveOnSceneLoad : MonoBehaviour
{
    public float dissolveSpeed = 0.1f;

    float sliceAmount;
    bool dissolve = false;
    // Use this for initialization
    void Start()
    {
        dissolve = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (dissolve)
        {
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            // Mathf.Sin(0.9f) is about 0.78, so the power starts at 0.65 and passes -0.5 when
            // sliceAmount reaches about -1.47. At speed 0.1 that takes roughly 14.7 seconds.
            transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0.65f + Mathf.Sin(0.9f) * sliceAmount);

            if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") < -0.5f)
            {
                dissolve = false;
            }
        }
    }
}
