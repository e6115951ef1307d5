/*
 * Holds a seed and storey settings in static fields, shared without an instance.
 */
using UnityEngine;

public class GeneratorValues
{
    public static int seed;
    public static bool multiStorey;
    public static int numberOfStoreys;
}
