/*
 * Data holder grouping a name, an image and a list of stockable items.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubMenu
{
    public string name;
    public List<IStockable> items;
    public Texture image;
}
