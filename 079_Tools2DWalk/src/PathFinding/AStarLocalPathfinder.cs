/*
 * Finds a four-way grid path for a 2D agent from origin to destination and returns it as world
 * waypoints, or null. GetPath bounds a rectangle of cells around both points, refuses it above
 * MaxCells, then runs A* with unit steps and a Manhattan estimate. Cells are tested lazily through
 * IsFree, a box overlap query, and each result is cached for that call only. ToWaypoints walks the
 * parent links back from the goal, keeps only the cells where the path turns and ends on the exact
 * destination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathFinding
{
    /// <summary>
    /// A* over a grid laid on the area between origin and destination (widened by the minimum area
    /// size on each side); a cell is free when the agent's collider box placed there overlaps no
    /// solid collider of the obstacle layers but the agent's own.
    /// </summary>
    public class AStarLocalPathfinder
    {
        /// <summary>
        /// Cap on the number of cells in the search rectangle; a larger area returns null without
        /// searching.
        /// </summary>
        private const int MaxCells = 40000;

        private readonly float _cellSize;
        /// <summary>
        /// World-unit margin added beyond the origin and the destination on every side of the
        /// rectangle.
        /// </summary>
        private readonly float _areaMinSize;
        private readonly LayerMask _obstacleLayers;
        /// <summary>
        /// When null, IsFree tests a square of one cell with no offset; otherwise it uses this
        /// collider's bounds size and offset and ignores hits on it.
        /// </summary>
        private readonly Collider2D _agentCollider;

        public AStarLocalPathfinder(float cellSize, float areaMinSize, LayerMask obstacleLayers, Collider2D agentCollider)
        {
            _cellSize = cellSize;
            _areaMinSize = areaMinSize;
            _obstacleLayers = obstacleLayers;
            _agentCollider = agentCollider;
        }

        /// <summary>
        /// World-space waypoints (the corners of the path) ending at the destination; null when no
        /// path is found.
        /// </summary>
        public Queue<Vector2> GetPath(Vector2 origin, Vector2 destination)
        {
            // The grid is aligned on the origin: cell (0, 0) is centred on it.
            int minX = Mathf.FloorToInt((Mathf.Min(0f, destination.x - origin.x) - _areaMinSize) / _cellSize);
            // Example with cell size 1, margin 2 and destination offset (5, -3): minX = floor(-2)
            // = -2, maxX = ceil(7) = 7, minY = floor(-5) = -5, maxY = ceil(2) = 2.
            int maxX = Mathf.CeilToInt((Mathf.Max(0f, destination.x - origin.x) + _areaMinSize) / _cellSize);
            int minY = Mathf.FloorToInt((Mathf.Min(0f, destination.y - origin.y) - _areaMinSize) / _cellSize);
            int maxY = Mathf.CeilToInt((Mathf.Max(0f, destination.y - origin.y) + _areaMinSize) / _cellSize);
            // The product is taken as long so it cannot overflow int; the example above gives 10
            // by 8, 80 cells.
            if ((long)(maxX - minX + 1) * (maxY - minY + 1) > MaxCells)
            {
                return null;
            }

            var start = (x: 0, y: 0);
            // The goal is the nearest cell to the destination, so it may be up to half a cell off;
            // the last waypoint is still the exact destination.
            var goal = (x: Mathf.RoundToInt((destination.x - origin.x) / _cellSize),
                y: Mathf.RoundToInt((destination.y - origin.y) / _cellSize));
            Func<(int x, int y), Vector2> toWorld = cell => origin + new Vector2(cell.x, cell.y) * _cellSize;
            // Per-call cache, so each cell costs at most one physics query however often it is
            // reached.
            var free = new Dictionary<(int x, int y), bool>();
            Func<(int x, int y), bool> isFree = cell =>
            {
                if (!free.TryGetValue(cell, out bool value))
                {
                    value = IsFree(toWorld(cell));
                    free[cell] = value;
                }
                return value;
            };
            // A blocked goal cell ends the search at once; the start cell itself is never tested.
            if (!isFree(goal))
            {
                return null;
            }

            var cameFrom = new Dictionary<(int x, int y), (int x, int y)>();
            var cost = new Dictionary<(int x, int y), int> { [start] = 0 };
            // Sorted by f, then by insertion order, which breaks ties first-in and keeps entries
            // distinct, so one cell can sit here several times with different f.
            var open = new SortedSet<(int f, int order, (int x, int y) cell)>();
            int order = 0;
            open.Add((Distance(start, goal), order++, start));
            var steps = new[] { (x: 1, y: 0), (x: -1, y: 0), (x: 0, y: 1), (x: 0, y: -1) };
            while (open.Count > 0)
            {
                var current = open.Min;
                open.Remove(current);
                // The goal is checked when taken out, not when added, so the path returned has the
                // fewest steps the estimate allows.
                if (current.cell == goal)
                {
                    return ToWaypoints(cameFrom, goal, toWorld, destination);
                }
                foreach (var step in steps)
                {
                    var next = (x: current.cell.x + step.x, y: current.cell.y + step.y);
                    // The bounds check comes first so no physics query runs outside the rectangle.
                    if (next.x < minX || next.x > maxX || next.y < minY || next.y > maxY || !isFree(next))
                    {
                        continue;
                    }
                    int nextCost = cost[current.cell] + 1;
                    // A cell is only requeued when this route reaches it in fewer steps.
                    if (cost.TryGetValue(next, out int known) && known <= nextCost)
                    {
                        continue;
                    }
                    cost[next] = nextCost;
                    cameFrom[next] = current.cell;
                    open.Add((nextCost + Distance(next, goal), order++, next));
                }
            }
            // Every reachable cell inside the rectangle was tried without meeting the goal.
            return null;
        }

        /// <summary>
        /// With unit four-way steps this never overestimates the remaining steps.
        /// </summary>
        private static int Distance((int x, int y) a, (int x, int y) b) => Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);

        /// <summary>Keeps only the cells where the path turns, then the destination itself.</summary>
        private static Queue<Vector2> ToWaypoints(Dictionary<(int x, int y), (int x, int y)> cameFrom, (int x, int y) goal,
            Func<(int x, int y), Vector2> toWorld, Vector2 destination)
        {
            var cells = new List<(int x, int y)> { goal };
            // The start cell has no parent, which stops the walk.
            while (cameFrom.TryGetValue(cells[cells.Count - 1], out var previous))
            {
                cells.Add(previous);
            }
            cells.Reverse();

            var path = new Queue<Vector2>();
            // Example: cells (0,0), (1,0), (2,0), (2,1); at (1,0) the direction stays (1,0) and it
            // is skipped, at (2,0) it turns to (0,1) and is kept. The start is never enqueued.
            for (int i = 1; i < cells.Count - 1; i++)
            {
                if ((cells[i].x - cells[i - 1].x, cells[i].y - cells[i - 1].y) != (cells[i + 1].x - cells[i].x, cells[i + 1].y - cells[i].y))
                {
                    path.Enqueue(toWorld(cells[i]));
                }
            }
            // When the goal is the start cell, the path holds only the destination.
            path.Enqueue(destination);
            return path;
        }

        private bool IsFree(Vector2 position)
        {
            Vector2 size = _agentCollider != null ? (Vector2)_agentCollider.bounds.size : Vector2.one * _cellSize;
            Vector2 offset = _agentCollider != null ? _agentCollider.offset : Vector2.zero;
            // The box is unrotated and only colliders of the obstacle layers are returned.
            foreach (Collider2D collider in Physics2D.OverlapBoxAll(position + offset, size, 0f, _obstacleLayers))
            {
                // Triggers and the agent's own collider never block a cell.
                if (!collider.isTrigger && collider != _agentCollider)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
