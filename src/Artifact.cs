/*
 * Plain data record for one artifact: id, name and description.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;


public class Artifact
{
    public int id;
    public string name;
    public string description;
}
