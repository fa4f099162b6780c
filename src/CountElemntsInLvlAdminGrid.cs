/*
 * Admin tool that fills a grid with one row per element sprite and runs in the editor as well as
 * in play. Ticking SpawnNow makes the next Update run Spawn once. Spawn clears the grid and asks
 * CreatebyColor for each gem colour, plus RandomColor. For each coloured gem type, CreatebyColor
 * builds a row and drops it if the name has no sprite in the atlas. Spawn2 counts the view names
 * used by board gems and by both tile layers, then adds one row per name with its count.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class CountElemntsInLvlAdminGrid : MonoBehaviour
{
    public GameObject PrefabOfElement;
    public bool SpawnNow;
    public UIGrid Grid;

    /// <summary>
    /// Maps each view name to the number of board gems, tiles and second-layer tiles that use it;
    /// Spawn2 fills it.
    /// </summary>
    private Dictionary<string, int> _nameElements = new Dictionary<string, int>();
    private bool _atlasNamesIsLoaded;
    private List<UISpriteData> _sprites;


    void Update()
    {
        // The inspector checkbox acts as a one-shot button: it is cleared before Spawn, so one
        // tick spawns once.
        if (SpawnNow)
        {
            SpawnNow = false;
            Spawn();
        }
    }

    public void Spawn2()
    {

        TormenexStatic.DestroyChildrens(Grid.transform);
       

        Gem g;
        // The board is indexed [row, column], so GetLength(0) gives rows and GetLength(1) gives
        // columns.
        Gem[,] bds = GameLoader.Instance.CurGC.CurrentBoard;
        var rows = bds.GetLength(0);
        var columns = bds.GetLength(1);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                g = bds[row, column];
                var name = g.GetViewName(false);
                // A name's first sighting starts at 1 and later ones add 1, so three gems with the
                // same view name end at 3.
                if (_nameElements.ContainsKey(name))
                {
                    _nameElements[name] ++;
                }
                else
                {
                    _nameElements[name] = 1;
                }
            }
        }

        Tile t;
        Tile[,] tiles = GameLoader.Instance.CurGC.CurTiles;
        var rt = tiles.GetLength(0);
        var ct = tiles.GetLength(1);
        for (int row = 0; row < rt; row++)
        {
            for (int column = 0; column < ct; column++)
            {
                t = tiles[row, column];
                var name = t.GetViewName();
                if (_nameElements.ContainsKey(name))
                {
                    _nameElements[name]++;
                }
                else
                {
                    _nameElements[name] = 1;
                }
            }
        }
        Tile t2;
        // Same tile array as above, walked again for second-layer view names, so each tile adds up
        // to two entries.
        Tile[,] tiles2 = GameLoader.Instance.CurGC.CurTiles;
        var rt2 = tiles2.GetLength(0);
        var ct2 = tiles2.GetLength(1);
        for (int row = 0; row < rt2; row++)
        {
            for (int column = 0; column < ct2; column++)
            {
                t2 = tiles2[row, column];
                var name = t2.GetViewNameLayer2();
                if (_nameElements.ContainsKey(name))
                {
                    _nameElements[name]++;
                }
                else
                {
                    _nameElements[name] = 1;
                }
            }
        }

        // One row per distinct name; the key serves as both the sprite name and the label.
        foreach (var keyValuePair in _nameElements)
        {
            var ob = TormenexStatic.InstantiateInParent(PrefabOfElement, this.transform);

            var ce = ob.GetComponent<CountElement>();
            ce.SpriteView.spriteName = keyValuePair.Key;
            ce.NameLabel.text = keyValuePair.Key;
            ce.CountLabel.text = keyValuePair.Value.ToString();

        }

      

    }

   

    private void Spawn()
    {
        // Cleared so that the first row CreatebyColor builds loads the atlas sprite list before
        // any lookup.
        _atlasNamesIsLoaded = false;
        TormenexStatic.DestroyChildrens(Grid.transform);
        foreach (var color in Gem.Colors)
        {
            CreatebyColor(color);
        }
        // RandomColor is not part of the palette loop, so it is added here as one more set of
        // rows.
        CreatebyColor(GemColor.RandomColor);

        // Asks the grid to lay out its children again after rows were added or removed.
        Grid.repositionNow = true;
        Grid.Reposition();
    }


    private void CreatebyColor(GemColor c)
    {
        // A temporary Gem is made only to get the view name for this type and colour pair.
        foreach (var type in Gem.GemTypesWithColor)
        {
            var ob = TormenexStatic.InstantiateInParent(PrefabOfElement,this.transform);

            var ce = ob.GetComponent<CountElement>();
            var tempG = new Gem();
            tempG.GType = type;
            tempG.GColor = c;
            var sprName = tempG.GetViewName(false); 

            // The sprite list comes from the atlas on the row's sprite widget, and
            // CheckSpriteInAtlas needs it before the lookup below.
            if (!_atlasNamesIsLoaded)
            {
                _sprites = ce.SpriteView.atlas.spriteList;
            }
            // A pair with no matching atlas sprite has its row destroyed instead of showing a
            // blank entry.
            if (!CheckSpriteInAtlas(sprName))
            {
                TormenexStatic.Destroy(ob);
                continue;
            }

            ce.SpriteView.spriteName = sprName;
            ce.NameLabel.text = sprName;
        }
    }

    /// <summary>
    /// Linear scan for an exact, case-sensitive name match; an empty sprite list returns false.
    /// </summary>
    private bool CheckSpriteInAtlas(string spn)
    {
        var dataCount = _sprites.Count;

        for (int k = 0; k < dataCount; k++)
        {
            var data = _sprites[k];
            if (data.name == spn)
                return true;
        }

        return false;
    }


}
