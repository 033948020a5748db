/*
 * Serializable pairing of a stock category with its display texture.
 */
using System;
using UnityEngine;

[Serializable]
public class CategoryInfo
{
    public StockCategory category;
    public Texture image;
}
