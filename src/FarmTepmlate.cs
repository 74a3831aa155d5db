/*
 * Serializable layout data: a list of building types, each with an offset from the previous
 * building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FarmTepmlate
{
    public List<FarmTemplateItem> farmItmes;
}

[System.Serializable]
public class FarmTemplateItem
{
    public FarmItemTypes type;
    public Vector2 relativePosToPrevious;
}
