/*
 * Drives the fixed ring of scenery props around the main grid plus other season-bound objects.
 * Init builds a coordinate lookup over the outer props and empties them; AddProp and RemoveProp
 * address one prop by tile index and ignore coordinates outside it. SetSeason switches outer props
 * with a staggered delay, switches seasonal objects without delay and turns snow on only in winter
 * seasons.
 */
using System.Collections.Generic;
using Melsatra.ISOMap;
using static RED.Models.Season;
using UnityEngine;

public class SceneryManager : DisposableMono
{
    public REDISOPropMapObject[] OuterGridPropArray;
    public SeasonalObject[] SeasonalObjects;
    public SnowEffect SnowEffect;
    
    private REDISOPropMapObject[,] _outerGridPropGrid;
    private Dictionary<string, Sprite> _spriteDictionary;
    
    public void Init(Dictionary<string, Sprite> spriteDictionary)
    {
        _spriteDictionary = spriteDictionary;
        
        var maxX = 0;
        var maxY = 0;
        foreach (var pmo in OuterGridPropArray)
        {
            if (pmo.TileIndexX > maxX)
            {
                maxX = pmo.TileIndexX;
            }

            if (pmo.TileIndexY > maxY)
            {
                maxY = pmo.TileIndexY;
            }
        }

        // Sized by the largest indices found: props up to index 6 on both axes give a 7 by 7 grid,
        // and cells with no prop stay null.
        _outerGridPropGrid = new REDISOPropMapObject[maxX + 1,maxY + 1];
        
        foreach (var pmo in OuterGridPropArray)
        {
            _outerGridPropGrid[pmo.TileIndexX, pmo.TileIndexY] = pmo;
        }
        
        ClearMap();
    }

    public void AddProp(int x, int y, string spriteName, SeasonEnum season, bool isAnimate = true)
    {
        // Out-of-range or empty cells are ignored, so callers may pass any coordinate.
        if (x < 0 
            || y < 0
            || x >= _outerGridPropGrid.GetLength(0)
            || y >= _outerGridPropGrid.GetLength(1)
            || _outerGridPropGrid[x, y] == null)
        {
            return;
        }

        _outerGridPropGrid[x, y].AssignSeasonalSprites(_spriteDictionary, spriteName);
        _outerGridPropGrid[x, y].SetSeason(season, 0f, isAnimate);
    }
    
    public void RemoveProp(int x, int y)
    {
        if (x < 0 
            || y < 0
            || x >= _outerGridPropGrid.GetLength(0)
            || y >= _outerGridPropGrid.GetLength(1)
            || _outerGridPropGrid[x, y] == null)
        {
            return;
        }
        
        _outerGridPropGrid[x, y].RemoveProp();
    }

    public void ClearMap()
    {
        foreach (var pmo in OuterGridPropArray)
        {
            pmo.RemoveProp();
        }
    }

    /// <summary>
    /// Each outer prop starts 0.02 seconds after the one before, from the caller's delay: at 0.1
    /// the third prop starts at 0.14.
    /// </summary>
    public void SetSeason(SeasonEnum season, float delay, bool isAnimate = true)
    {
        foreach (var pmo in OuterGridPropArray)
        {
            pmo.SetSeason(season, delay, isAnimate);

            delay += 0.02f;
        }

        foreach (var so in SeasonalObjects)
        {
            so.SetSeason(season, 0f, isAnimate);
        }
        
        if (SnowEffect != null)
        {
            SnowEffect.SetEmit(season == SeasonEnum.Winter || season == SeasonEnum.WinterCarbon);
        }
    }

}
