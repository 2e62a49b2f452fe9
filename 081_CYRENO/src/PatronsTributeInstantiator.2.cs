/*
 * Builds a vertical column of doors, one per patron name, and keeps door objects only near the
 * player. Awake builds the ordered door list, places the top area and paints the three tilemaps
 * row by row. Start forces a first refresh, and Update refreshes again whenever the player's y
 * changes the visible index range. Each refresh returns doors that left the range to a standard or
 * special stack, then fills newly visible slots from those stacks. It instantiates a prefab only
 * when the matching stack is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RPG2D;
using TextTools;
using Tools;
using UnityEngine;
using UnityEngine.Tilemaps;

public sealed class PatronsTributeInstantiator : MonoBehaviour
{
    /// <summary>
    /// Each string is one tile row, ten columns wide, and character x sets the tile for column x.
    /// The same three rows are painted at every y.
    /// </summary>
    private const string GroundRow  = "BBB....BBB";
    private const string ObjectRow  = "A........A";
    private const string PathRow    = "...CDDE...";

    [SerializeField] float _yDistanceBetweenTwoDoors = 2f;
    [SerializeField] float _doorsVisibleDistance = 18f;

    [SerializeField] private StringArrayDataHolder _patronList;
    [SerializeField] private StringArrayDataHolder _specialPatronList;
    [SerializeField] private GameObject _player;

    [Header("Doors")]
    [SerializeField] private GameObject _prefab;
    [SerializeField] private GameObject _specialPrefab;
    [SerializeField] private GameObject _doorsContainer;

    [Header("Top Area")]
    [SerializeField] GameObject _topAreaContainer;

    [Header("Path generation")]
    [SerializeField] Tilemap _groundTilemap;
    [SerializeField] Tilemap _objectTilemap;
    [SerializeField] Tilemap _pathTilemap;
    
    [SerializeField] TileBase _constructionPlot;
    [SerializeField] TileBase _grass;
    [SerializeField] TileBase _pathExteriorLeft;
    [SerializeField] TileBase _pathExteriorRight;
    [SerializeField] TileBase _pathInterior;

    private readonly List<DoorData> _doorData = new();
    private readonly Stack<DoorInstance> _standardDoorPool = new();
    private readonly Stack<DoorInstance> _specialDoorPool = new();
    /// <summary>
    /// This array runs parallel to _doorData, and a null slot means that door has no instance right
    /// now.
    /// </summary>
    private DoorInstance[] _activeDoorInstances = Array.Empty<DoorInstance>();
    private Transform _playerTransform;

    /// <summary>
    /// Both start as an inverted range, so the first release pass frees nothing.
    /// </summary>
    private int _lastVisibleMinIndex = int.MaxValue;
    private int _lastVisibleMaxIndex = int.MinValue;

    private void Awake()
    {
        int nDoors = Init();
        SetShrineAtGoodPosition(nDoors);
        GeneratePathTiles(nDoors);
    }

    private void Start()
    {
        RefreshVisibleDoors(forceRefresh: true);
    }

    private void Update()
    {
        RefreshVisibleDoors();
    }

    private int Init()
    {
        _doorsContainer.DestroyAllChildren();
        _doorData.Clear();
        _standardDoorPool.Clear();
        _specialDoorPool.Clear();

        var specialPatrons = _specialPatronList.Value
            .Select(p => p.WithStyle(TextStyle.SpecialPatrons))
            .OrderBy(p => p)
            .ToArray();
        var specialPatronCount = specialPatrons.Length;

        var patrons = _patronList.Value
            .OrderBy(p => p)
            .ToArray();
        var normalPatronCount = patrons.Length;

        var nDoors = normalPatronCount + specialPatronCount;

        for (int i = 0; i < specialPatronCount; i++)
        {
            var patron = specialPatrons[i];
            _doorData.Add(new DoorData(patron, i, isSpecial: true));
        }

        for (int i = 0; i < normalPatronCount; i++)
        {
            var patron = patrons[i];
            // Normal doors follow the special ones. With 2 special and 3 normal names, the normal
            // doors get indices 2, 3 and 4.
            _doorData.Add(new DoorData(patron, i + specialPatronCount, isSpecial: false));
        }

        _activeDoorInstances = new DoorInstance[nDoors];

        return nDoors;
    }

    private void RefreshVisibleDoors(bool forceRefresh = false)
    {
        var playerTransform = GetPlayerTransform();

        // With no doors, GetVisibleRange would clamp to -1, so the method returns before calling
        // it.
        if (playerTransform == null || _doorData.Count == 0)
        {
            return;
        }

        GetVisibleRange(playerTransform.position.y, out var minIndex, out var maxIndex);

        if (!forceRefresh &&
            minIndex == _lastVisibleMinIndex &&
            maxIndex == _lastVisibleMaxIndex)
        {
            return;
        }

        // Releasing first puts doors back in the pools, so the show step can reuse them in the
        // same refresh.
        ReleaseDoorsOutsideRange(minIndex, maxIndex);
        ShowDoorsInRange(minIndex, maxIndex);

        _lastVisibleMinIndex = minIndex;
        _lastVisibleMaxIndex = maxIndex;
    }

    private void ReleaseDoorsOutsideRange(int minIndex, int maxIndex)
    {
        // An inverted previous range, either the initial values or the 1..0 empty marker, means no
        // door is active.
        if (_lastVisibleMaxIndex < _lastVisibleMinIndex)
        {
            return;
        }

        for (int i = _lastVisibleMinIndex; i <= _lastVisibleMaxIndex; i++)
        {
            if (i < minIndex || i > maxIndex)
            {
                ReleaseDoor(i);
            }
        }
    }

    private void ShowDoorsInRange(int minIndex, int maxIndex)
    {
        for (int i = minIndex; i <= maxIndex; i++)
        {
            if (_activeDoorInstances[i] == null)
            {
                ActivateDoor(i);
            }
        }
    }

    private void ActivateDoor(int index)
    {
        var doorData = _doorData[index];
        var doorInstance = GetDoorInstance(doorData.IsSpecial);

        InitializeDoor(doorInstance, doorData);

        _activeDoorInstances[index] = doorInstance;
    }

    private void InitializeDoor(DoorInstance doorInstance, DoorData doorData)
    {
        doorInstance.GameObject.SetActive(true);

        // A door's local y is spacing × index, so index 3 with spacing 2 sits at y 6.
        doorInstance.GameObject.transform.localPosition = new Vector3(
            0f,
            _yDistanceBetweenTwoDoors * doorData.Index,
            0f);

        SetPatronMessage(doorInstance.Interactable, doorData.Patron);

        UpdateSpriteSortOrder(
            doorInstance.SpriteRenderers,
            doorData.Index,
            _doorData.Count);
    }

    private void ReleaseDoor(int index)
    {
        var doorInstance = _activeDoorInstances[index];

        if (doorInstance == null)
        {
            return;
        }

        doorInstance.GameObject.SetActive(false);
        // The instance's own flag picks the pool, so special and standard instances never mix.
        GetDoorPool(doorInstance.IsSpecial).Push(doorInstance);

        _activeDoorInstances[index] = null;
    }

    private DoorInstance GetDoorInstance(bool isSpecial)
    {
        var pool = GetDoorPool(isSpecial);
        if (pool.Count > 0)
        {
            return pool.Pop();
        }

        return CreateDoor(isSpecial);
    }

    private Stack<DoorInstance> GetDoorPool(bool isSpecial)
    {
        return isSpecial
            ? _specialDoorPool
            : _standardDoorPool;
    }

    private DoorInstance CreateDoor(bool isSpecial)
    {
        var prefab = isSpecial
            ? _specialPrefab
            : _prefab;

        var doorGameObject = Instantiate(prefab, _doorsContainer.transform);
        // The door is created inactive, and InitializeDoor activates it. Components are searched
        // with includeInactive true because the object is inactive at this point.
        doorGameObject.SetActive(false);

        return new DoorInstance
        {
            GameObject = doorGameObject,
            Interactable = doorGameObject.GetComponentInChildren<ObjectInteractable>(true),
            SpriteRenderers = doorGameObject.GetComponentsInChildren<SpriteRenderer>(true),
            IsSpecial = isSpecial,
        };
    }

    private void SetPatronMessage(ObjectInteractable interactable, string patron)
    {
        interactable.OverrideMessages(new[] { new GameText(patron) });
    }

    private void UpdateSpriteSortOrder(SpriteRenderer[] renderers, int index, int n)
    {
        // Lower doors draw in front: with 5 doors, index 0 gets order 5 and index 4 gets order 1.
        renderers.ForEach(r => r.sortingOrder = n - index);
    }

    private Transform GetPlayerTransform()
    {
        return _player.transform;
    }

    private void GetVisibleRange(float playerY, out int minIndex, out int maxIndex)
    {
        // Door positions are local to the container, so the container's world y is subtracted.
        var containerY = _doorsContainer.transform.position.y;

        var minY = playerY - _doorsVisibleDistance - containerY;
        var maxY = playerY + _doorsVisibleDistance - containerY;

        // Ceil and floor keep only door positions inside the band. Example: spacing 2, distance
        // 18, container y 0 and player y 5 give minY -13 and maxY 23. That is indices -6..11,
        // clamped to 0..11 when there are at least 12 doors.
        minIndex = Mathf.CeilToInt(minY / _yDistanceBetweenTwoDoors);
        maxIndex = Mathf.FloorToInt(maxY / _yDistanceBetweenTwoDoors);

        minIndex = Mathf.Clamp(minIndex, 0, _doorData.Count - 1);
        maxIndex = Mathf.Clamp(maxIndex, 0, _doorData.Count - 1);

        // The pair 1..0 is an empty range, so the loops that use it run zero times.
        if (maxIndex < minIndex)
        {
            minIndex = 1;
            maxIndex = 0;
        }
    }

    void GeneratePathTiles(int nDoors)
    {
        var shift = 7;
        // With 20 doors and spacing 2, this gives 26 rows (y 0..25). Seven or fewer doors paint
        // nothing. Because nTiles is a float, 7.5 paints 8 rows.
        var nTiles = (nDoors - shift) * _yDistanceBetweenTwoDoors;
        for(int y = 0; y < nTiles; y++)
        {
            GenerateTileRow(y);
        }
    }

    private void SetShrineAtGoodPosition(int nDoors)
    {
        var yDist = 10;
        // With 20 doors and spacing 2, the top area goes to local y 30, while the last door sits
        // at 38.
        var shrineHeight = nDoors * _yDistanceBetweenTwoDoors - yDist;
        _topAreaContainer.transform.localPosition = new(0,shrineHeight,0);
    }

    void GenerateTileRow(int yOffset)
    {
        for (int x = GroundRow.Length - 1; x >= 0; x--)
        {
            var pos = new Vector3Int(x, yOffset, 0);

            SetTileFromChar(_groundTilemap, GroundRow[x], pos);
            SetTileFromChar(_objectTilemap, ObjectRow[x], pos);
            SetTileFromChar(_pathTilemap, PathRow[x], pos);
        }
    }

    void SetTileFromChar(Tilemap tilemap, char c, Vector3Int pos)
    {
        switch (c)
        {
            case 'A': tilemap.SetTile(pos, _constructionPlot); break;
            case 'B': tilemap.SetTile(pos, _grass); break;
            case 'C': tilemap.SetTile(pos, _pathExteriorLeft); break;
            case 'D': tilemap.SetTile(pos, _pathInterior); break;
            case 'E': tilemap.SetTile(pos, _pathExteriorRight); break;
            // '.' clears the cell, and any other character not listed leaves the existing tile
            // unchanged.
            case '.': tilemap.SetTile(pos, null); break;
        }
    }

    private class DoorData
    {
        public DoorData(string patron, int index, bool isSpecial)
        {
            Patron = patron;
            Index = index;
            IsSpecial = isSpecial;
        }

        public string Patron { get; }
        public int Index { get; }
        public bool IsSpecial { get; }
    }

    /// <summary>
    /// Components are cached at creation, so reuse from a pool needs no new lookups.
    /// </summary>
    private class DoorInstance
    {
        public GameObject GameObject;
        public ObjectInteractable Interactable;
        public SpriteRenderer[] SpriteRenderers;
        public bool IsSpecial;
    }
}
