/*
 * Component whose Start is empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RotateTrap : MonoBehaviour
{
    void Start()
    {

    }



}
