/*
 * Searches for a route of Field steps from one field to another for a given creature, expanding
 * field neighbours best-first. FindPath seeds a priority queue with a one-step Path at the start,
 * then repeatedly expands the cheapest queued Path and closes fields it has expanded or ruled out.
 * Each new step builds a new Path on top of the shared earlier steps, so queued candidates reuse
 * their common prefix. The search returns as soon as a neighbour is the destination, or null once
 * the queue runs dry.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class is the implementation of the A* graph search algorithm. This is the backbone of the Humen Resources system. 
/// All CreatureBases have access to the FindPath method.
/// </summary>
public class PathfindingManager : Singleton<PathfindingManager>
{
    /// <summary>
    /// Path returned by FindPath, linked from the last step back to the start.
    /// </summary>
    public class Path : IEnumerable<Field>
    {
        /// <summary>
        /// Head is the newest step; earlier steps hang off Tail, ending in the start Path whose
        /// Tail is null.
        /// </summary>
        public Field Head { get; private set; }
        public Path Tail { get; private set; }
        public float TotalCost { get; private set; }

        private Path(Field lastStep, Path previousSteps, float totalCost)
        {
            Head = lastStep;
            Tail = previousSteps;
            TotalCost = totalCost;
        }

        public Path(Field start) : this(start, null, 0)
        {
        }

        /// <summary>
        /// Returns a new Path and leaves this one unchanged, so several branches can extend the
        /// same prefix. E.g. TotalCost 2.5 plus a step of 1.5 gives 4.
        /// </summary>
        public Path AddStep(Field step, float stepCost)
        {
            return new Path(step, this, TotalCost + stepCost);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields from the last step back to the start, so the route comes out in reverse order.
        /// </summary>
        public IEnumerator<Field> GetEnumerator()
        {
            for (Path p = this; p != null; p = p.Tail)
                yield return p.Head;
        }
    }

    public class PriorityQueue<T, V>
    {
        /// <summary>
        /// Sorted keys put the lowest priority first; values sharing a priority come out in
        /// insertion order.
        /// </summary>
        SortedDictionary<T, Queue<V>> _dict = new SortedDictionary<T, Queue<V>>();

        public void Enqueue(T priority, V value)
        {
            Queue<V> values;
            if (!_dict.TryGetValue(priority, out values))
            {
                values = new Queue<V>();
                _dict.Add(priority, values);
            }
            values.Enqueue(value);
        }

        public V Dequeue()
        {
            // First throws on an empty dictionary, so callers check IsEmpty before dequeuing.
            var pair = _dict.First();
            var v = pair.Value.Dequeue();
            if (pair.Value.Count == 0) // nothing left of the top priority.
                _dict.Remove(pair.Key);
            return v;
        }
        public bool IsEmpty
        {
            get { return !_dict.Any(); }
        }
    }

    public PathfindingManager()
    {
    }

    public Path FindPath(Field start, Field destination, CreatureBase creature)
    {
        Path foundPath = null;

        var closed = new HashSet<Field>();

        var queue = new PriorityQueue<double, Path>();
        queue.Enqueue(0, new Path(start));

        while (!queue.IsEmpty)
        {
            foundPath = queue.Dequeue();

            closed.Add(foundPath.Head);

            foreach (Field field in foundPath.Head.Neighbors)
            {
                if (field.RestrictFor != null)
                {
                    // A restricted neighbour stays usable only if its restricting object sits on
                    // the start or destination field and its actor count is not 1; otherwise it is
                    // closed for the rest of the search.
                    if ((field.RestrictFor.ParentField != start && field.RestrictFor.ParentField != destination)
                        || field.RestrictFor.ObjectLevelObject.Balance.ActorCount == 1)
                    {
                        closed.Add(field);
                        continue;
                    }
                }

                if (closed.Contains(field))
                {
                    continue;
                }

                // Tested before the water and blocking checks, so the destination is reached even
                // if those checks would rule it out.
                if (field == destination)
                {
                    return foundPath.AddStep(field, Vector3.Distance(foundPath.Head.transform.position, field.transform.position));
                }

                if (field.IsWater && creature.CanTravelOnWater == false)
                {
                    closed.Add(field);
                    continue;
                }
                else if (field.isBlocking() || field.isWaterBlocking(foundPath.Head, creature))
                {
                    closed.Add(field);
                    continue;
                }

                var newPath = foundPath.AddStep(field, Vector3.Distance(foundPath.Head.transform.position, field.transform.position));

                // The remaining-distance estimate is measured from the new field.
                double restMov = Vector3.Distance(field.transform.position, destination.transform.position);

                // Travelled cost counts double against the straight-line remaining distance: cost
                // 3 with 4 left gives priority 10.
                queue.Enqueue((newPath.TotalCost * 2 + restMov), newPath);
            }
        }

        // Reached only when every reachable field was closed without touching the destination.
        return null;
    }
}
