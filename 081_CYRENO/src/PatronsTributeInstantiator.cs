/*
 * Builds a vertical column of patron doors. Awake orders special and normal patron names into door
 * slots, places the top area near the last door and paints the path tilemap rows. Each frame, only
 * the doors within a set vertical distance of the player are kept as GameObjects. Door objects are
 * pooled per kind in two stacks: doors that leave the range are deactivated and pushed, and doors
 * that enter it pop or instantiate one before their position, message and sort order are set. The
 * slot array and the last visible range are the state that carries over between refreshes.
 */
using Japanese;
using RPG2D;
using System;
using System.Collections.Generic;
using System.Linq;
using TextTools;
using Tools;
using UnityEngine;
using UnityEngine.Tilemaps;

public sealed class PatronsTributeInstantiator : MonoBehaviour
{
    /// <summary>
    /// Vertical spacing of slots. It sets door positions, the visible index range, the path length
    /// and the top area height.
    /// </summary>
    [SerializeField] private float _yDistanceBetweenTwoDoors = 2f;
    /// <summary>
    /// Half-height of the window around the player's y in which doors exist.
    /// </summary>
    [SerializeField] private float _doorsVisibleDistance = 18f;

    [SerializeField] StringArrayDataHolder _patronList;
    [SerializeField] StringArrayDataHolder _specialPatronList;
    [SerializeField] GameObject _player;

    [Header("Doors")]
    [SerializeField] private GameObject _prefab;
    [SerializeField] private GameObject _specialPrefab;
    [SerializeField] private GameObject _doorsContainer;

    [Header("Top Area")]
    [SerializeField] private GameObject _topAreaContainer;

    [Header("Path generation")]
    [SerializeField] Tilemap _groundTilemap;
    [SerializeField] Tilemap _objectTilemap;
    [SerializeField] Tilemap _pathTilemap;
    [SerializeField] TileBase _constructionPlot;
    [SerializeField] TileBase _grass;
    [SerializeField] TileBase _pathExteriorLeft;
    [SerializeField] TileBase _pathExteriorRight;
    [SerializeField] TileBase _pathInterior;

    /// <summary>
    /// Each character is one tile column and is mapped in SetTileFromChar. GenerateTileRow iterates
    /// GroundRow's length, so all three strings must be at least that long.
    /// </summary>
    private const string GroundRow = "BBB....BBB";
    private const string ObjectRow = "A........A";
    private const string PathRow = "...CDDE...";

    /// <summary>
    /// Position in this list equals DoorData.Index and the slot in _activeDoorInstances.
    /// </summary>
    private readonly List<DoorData> _doorData = new();

    /// <summary>
    /// Inactive door objects kept for reuse, one stack per prefab kind so a special door never
    /// shows a normal patron.
    /// </summary>
    private readonly Stack<DoorInstance> _standardDoorPool = new();
    private readonly Stack<DoorInstance> _specialDoorPool = new();

    /// <summary>
    /// A null slot means that door is not currently shown.
    /// </summary>
    private DoorInstance[] _activeDoorInstances = Array.Empty<DoorInstance>();
    /// <summary>
    /// Min above max marks an empty range, so the first release pass has nothing to release.
    /// </summary>
    private int _lastVisibleMinIndex = int.MaxValue;
    private int _lastVisibleMaxIndex = int.MinValue;

    private Transform _playerTransform;

    /// <summary>
    /// Init must run first, since the shrine position and path length both depend on the door
    /// count.
    /// </summary>
    private void Awake()
    {
        int doorCount = Init();
        SetShrineAtGoodPosition(doorCount);
        GeneratePathTiles(doorCount);
    }

    /// <summary>
    /// Forced because the range may equal the stored one and no doors have been shown yet.
    /// </summary>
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
        // Clears earlier children and pools so repeated Init calls do not leave stale doors.
        _doorsContainer.DestroyAllChildren();
        _doorData.Clear();
        _standardDoorPool.Clear();
        _specialDoorPool.Clear();

        // --- Special patrons ---
        string[] specialPatronsSorted = _specialPatronList
            .Value
            .Select(p => p.WithStyle(TextStyle.SpecialPatrons))
            .OrderBy(p => p)
            .ToArray();
        int specialPatronsCount = specialPatronsSorted.Length;

        // --- Normal patrons ---
        string[] patronsSorted = _patronList
            .Value
            .OrderBy(p => p)
            .ToArray();
        int patronsCount = patronsSorted.Length;

        int nDoors = patronsCount + specialPatronsCount;

        // Special patrons take slots 0..s-1 at the bottom, and normal patrons follow from slot s.
        for (int i = 0; i < specialPatronsCount; i++)
        {
            string patron = specialPatronsSorted[i];
            _doorData.Add(new DoorData(patron, i, isSpecial: true));
        }

        for (int i = 0; i < patronsCount; i++)
        {
            string patron = patronsSorted[i];
            _doorData.Add(new DoorData(patron, i + specialPatronsCount, isSpecial: false));
        }

        _activeDoorInstances = new DoorInstance[nDoors];
        return nDoors;
    }

    private void RefreshVisibleDoors(bool forceRefresh = false)
    {
        Transform playerTransform = GetPlayerTransform();
        // With no doors, GetVisibleRange would clamp to -1, so the refresh stops here.
        if (playerTransform == null || _doorData.Count == 0)
        {
            return;
        }

        GetVisibleRange(
            playerY: playerTransform.position.y,
            out int desiredMinIndex,
            out int desiredMaxIndex
        );

        // The work only runs when the index range changes or a refresh is forced.
        if (!forceRefresh
            && desiredMinIndex == _lastVisibleMinIndex
            && desiredMaxIndex == _lastVisibleMaxIndex)
        {
            return;
        }

        // Releasing before showing fills the pools first, so doors entering the range reuse the
        // objects that just left.
        ReleaseDoorsOutsideRange(desiredMinIndex, desiredMaxIndex);
        ShowDoorsInRange(desiredMinIndex, desiredMaxIndex);

        _lastVisibleMinIndex = desiredMinIndex;
        _lastVisibleMaxIndex = desiredMaxIndex;
    }

    private void ReleaseDoorsOutsideRange(int minIndex, int maxIndex)
    {
        // An empty previous range means no slots are to be released.
        if (_lastVisibleMaxIndex < _lastVisibleMinIndex)
        {
            return;
        }

        for (int i = _lastVisibleMinIndex; i <= _lastVisibleMaxIndex; i++)
        {
            bool isNoLongerVisible = i < minIndex || i > maxIndex;
            if (isNoLongerVisible)
            {
                ReleaseDoor(i);
            }
        }
    }

    private void ShowDoorsInRange(int minIndex, int maxIndex)
    {
        for (int i = minIndex; i <= maxIndex; i++)
        {
            // Slots that were already shown keep their instance untouched.
            if (_activeDoorInstances[i] == null)
            {
                ActivateDoor(i);
            }
        }
    }

    private void ActivateDoor(int index)
    {
        DoorData doorData = _doorData[index];
        // Pops a pooled object of the matching kind, or instantiates one if the pool is empty.
        DoorInstance doorInstance = GetDoorInstance(doorData.IsSpecial);

        InitializeDoor(doorInstance, doorData);
        _activeDoorInstances[index] = doorInstance;
    }

    private void InitializeDoor(DoorInstance doorInstance, DoorData doorData)
    {
        doorInstance.GameObject.SetActive(true);
        // Local to the doors container: slot 3 with spacing 2 sits at y 6, with x and z at 0.
        doorInstance.GameObject.transform.localPosition = new Vector3
        {
            y = _yDistanceBetweenTwoDoors * doorData.Index
        };

        SetPatronMessage(doorInstance.Interactable, doorData.Patron);
        // A pooled object may have served another slot, so message and sort order are set again
        // every time.
        UpdateSpriteSortOrder(doorInstance.SpriteRenderers, doorData.Index, _doorData.Count);
    }

    private void ReleaseDoor(int index)
    {
        DoorInstance doorInstance = _activeDoorInstances[index];
        if (doorInstance == null)
        {
            return;
        }

        // The instance is deactivated, then pushed to the pool of its own kind and removed from
        // its slot.
        doorInstance.GameObject.SetActive(false);

        Stack<DoorInstance> pool = GetDoorPool(doorInstance.IsSpecial);
        pool.Push(doorInstance);
        _activeDoorInstances[index] = null;
    }

    private DoorInstance GetDoorInstance(bool isSpecial)
    {
        Stack<DoorInstance> pool = GetDoorPool(isSpecial);

        if (pool.Count > 0)
        {
            return pool.Pop();
        }

        return CreateDoor(isSpecial);
    }

    private Stack<DoorInstance> GetDoorPool(bool isSpecial)
    {
        return isSpecial ? _specialDoorPool : _standardDoorPool;
    }

    private DoorInstance CreateDoor(bool isSpecial)
    {
        GameObject prefab = isSpecial ? _specialPrefab : _prefab;

        GameObject go = Instantiate(prefab, _doorsContainer.transform);
        // New objects start inactive. InitializeDoor activates them only after they are taken into
        // use.
        go.SetActive(false);

        // Components are cached once per instance, so reuse needs no further lookups.
        return new DoorInstance
        {
            GameObject = go,
            Interactable = go.GetComponentInChildren<ObjectInteractable>(includeInactive: true),
            SpriteRenderers = go.GetComponentsInChildren<SpriteRenderer>(includeInactive: true),
            IsSpecial = isSpecial
        };
    }

    private void SetPatronMessage(ObjectInteractable interactable, string patron)
    {
        interactable.OverrideMessages(new[]
        {
            new GameText(patron)
        });
    }

    private void UpdateSpriteSortOrder(SpriteRenderer[] renderers, int index, int n)
    {
        // Lower slots get higher order: with 10 doors, slot 0 gets 10 and slot 9 gets 1, so nearer
        // doors draw over those above them.
        renderers.ForEach(r => r.sortingOrder = n - index);
    }

    private Transform GetPlayerTransform()
    {
        return _player.transform;
    }

    /// <summary>
    /// Example: player y 30, container y 0, distance 18, spacing 2 gives y from 12 to 48, so
    /// indices 6 to 24. Ceil and floor keep only slots fully inside the window. With 10 doors, the
    /// max clamps to 9.
    /// </summary>
    private void GetVisibleRange(float playerY, out int minIndex, out int maxIndex)
    {
        float containerY = _doorsContainer.transform.position.y;

        float minVisibleY = playerY - _doorsVisibleDistance - containerY;
        float maxVisibleY = playerY + _doorsVisibleDistance - containerY;

        minIndex = Mathf.CeilToInt(minVisibleY / _yDistanceBetweenTwoDoors);
        maxIndex = Mathf.FloorToInt(maxVisibleY / _yDistanceBetweenTwoDoors);

        minIndex = Mathf.Clamp(minIndex, 0, _doorData.Count - 1);
        maxIndex = Mathf.Clamp(maxIndex, 0, _doorData.Count - 1);

        // When the window lies wholly outside the doors, clamping can cross the bounds. The range
        // then becomes 1..0, which is empty, so no slot is shown and the next release pass is
        // skipped.
        if (maxIndex < minIndex)
        {
            minIndex = 1;
            maxIndex = 0;
        }
    }

    private void GeneratePathTiles(int nDoors)
    {
        int doorNotCounted = 3 + 4;

        // Example: 20 doors with spacing 2 give (20 - 7) * 2 = 26 tile rows. With 7 doors or fewer
        // the length is not positive and no rows are painted.
        float length = (nDoors - doorNotCounted) * _yDistanceBetweenTwoDoors;

        // Rows start at tile y 0 and go up while y stays below the float length, so a fractional
        // length rounds up.
        for (int y = 0; y < length; y++)
        {
            GenerateTileRow(y);
        }
    }

    private void SetShrineAtGoodPosition(int nDoors)
    {
        // Example: 20 doors with spacing 2 put the top area at local y 30.
        float yShrine = (nDoors * _yDistanceBetweenTwoDoors) - 10;

        _topAreaContainer.transform.localPosition = new Vector3
        {
            y = yShrine
        };
    }

    private void GenerateTileRow(int yOffset)
    {
        // Rows are painted at x 0..9 on all three tilemaps for the same cell.
        int length = GroundRow.Length;

        for (int x = 0; x < length; x++)
        {
            var pos = new Vector3Int(x, yOffset, 0);

            SetTileFromChar(_groundTilemap, GroundRow[x], pos);
            SetTileFromChar(_objectTilemap, ObjectRow[x], pos);
            SetTileFromChar(_pathTilemap, PathRow[x], pos);
        }
    }
    /// <summary>
    /// A '.' clears the cell, and any other unlisted character leaves the existing tile unchanged.
    /// </summary>
    private void SetTileFromChar(Tilemap tilemap, char c, Vector3Int pos)
    {
        switch (c)
        {
            case 'A':
                tilemap.SetTile(pos, _constructionPlot);
                break;
            case 'B':
                tilemap.SetTile(pos, _grass);
                break;
            case 'C':
                tilemap.SetTile(pos, _pathExteriorLeft);
                break;
            case 'D':
                tilemap.SetTile(pos, _pathInterior);
                break;
            case 'E':
                tilemap.SetTile(pos, _pathExteriorRight);
                break;
            case '.':
                tilemap.SetTile(pos, null);
                break;
        }
    }

    /// <summary>
    /// Immutable description of one slot: the patron text, its slot index and which prefab kind it
    /// needs.
    /// </summary>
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
    /// A pooled door object with its cached interactable and renderers. IsSpecial decides which
    /// pool it returns to.
    /// </summary>
    private class DoorInstance
    {
        public GameObject GameObject;
        public ObjectInteractable Interactable;
        public SpriteRenderer[] SpriteRenderers;
        public bool IsSpecial;
    }
}
