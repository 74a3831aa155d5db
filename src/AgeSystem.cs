/*
 * Converts a running item count into an age level and a progress fraction. It uses per-age amounts
 * loaded from the "AgeLimits" text resource, which holds one integer per line.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgeSystem : MonoBehaviour
{
    /// <summary>
    /// Each entry is the amount needed within that age, not a running total.
    /// </summary>
    public List<int> ageLimits;
    TextAsset xpLimitsAsset;
    string[] xpLimitsArray;

    public static AgeSystem instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        xpLimitsAsset = Resources.Load("AgeLimits") as TextAsset;
        xpLimitsArray = xpLimitsAsset.text.Split('\n');
        for (int i = 0; i < xpLimitsArray.Length; i++)
        {
            // int.Parse throws on any line that is not an integer.
            ageLimits.Add(int.Parse(xpLimitsArray[i]));
        }
    }

    /// <summary>
    /// With limits [10, 20, 30], a count of 25 passes 10, then stops at 30, giving age 1. A count
    /// exactly at a threshold stays in the lower age.
    /// </summary>
    public int GetAge(float totalItemCount)
    {
        int age = 0;
        int neededPoint = ageLimits[age];
        while (totalItemCount > neededPoint)
        {
            age += 1;
            neededPoint += ageLimits[age];
        }
        return age;
    }

    public float GetAgeProgres(float totalItemCount)
    {
        int age = GetAge(totalItemCount);
        // Continuing that example: (25 - 10) / 20 gives 0.75 progress through age 1.
        return ((totalItemCount - GetNeededPoint(age)) / ageLimits[age]);
    }

    public int GetNeededPoint(int age)
    {
        int needtPoint = 0;
        for (int i = 0; i < age; i++)
        {
            needtPoint += ageLimits[i];
        }
        return needtPoint;
    }
}
