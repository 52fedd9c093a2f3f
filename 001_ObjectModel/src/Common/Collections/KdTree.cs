/*
 * Stores the tree as two parallel arrays with no node objects. The constructor sorts an index
 * permutation into k-d order and then copies points and values in that order. FindNearest walks
 * the same ranges that Build split and keeps a sorted list of the best matches so far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrireTix.Common.Collections
{
    // A balanced 3D k-d tree over points, each carrying an int value; answers k-nearest queries within a distance.
    // The tree is implicit: a range's middle element splits it on the axis of its depth (x, y, z in turn).
    public class KdTree
    {
        private readonly Vector3[] mPoints;
        private readonly int[] mValues;

        public KdTree(IList<Vector3> points, IList<int> values)
        {
            // The permutation starts as identity; Build reorders it in place, and the input lists
            // are never changed.
            int count = points.Count;
            int[] order = new int[count];
            for (int i = 0; i < count; ++i)
            {
                order[i] = i;
            }

            Build(order, points, 0, count, 0);

            // Point and value at slot i come from the same input index, so each pair stays
            // matched; values needs at least as many entries as points.
            mPoints = new Vector3[count];
            mValues = new int[count];
            for (int i = 0; i < count; ++i)
            {
                mPoints[i] = points[order[i]];
                mValues[i] = values[order[i]];
            }
        }

        // Values of the nearest points (nearest first), at most maxCount, none farther than maxDistance.
        public int[] FindNearest(Vector3 point, int maxCount, float maxDistance)
        {
            // A count of zero or less returns an empty result without searching.
            if (maxCount <= 0)
            {
                return new int[0];
            }

            int[] nodes = new int[maxCount];
            float[] distances = new float[maxCount];
            int found = 0;
            // Distances are compared squared, to avoid square roots: a maxDistance of 2 becomes a
            // limit of 4.
            Search(point, 0, mPoints.Length, 0, maxCount, maxDistance * maxDistance, nodes, distances, ref found);

            int[] result = new int[found];
            for (int i = 0; i < found; ++i)
            {
                result[i] = mValues[nodes[i]];
            }
            return result;
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
        }

        private static void Build(int[] order, IList<Vector3> points, int lo, int hi, int depth)
        {
            // A range of zero or one element needs no split.
            if (hi - lo < 2)
            {
                return;
            }

            int axis = depth % 3;
            // Sorting the whole range on this axis puts its median at mid: x values 5, 1, 3 sort
            // to 1, 3, 5, and 3 becomes the split.
            Array.Sort(order, lo, hi - lo, Comparer<int>.Create((a, b) => Axis(points[a], axis).CompareTo(Axis(points[b], axis))));

            // With lo 0 and hi 4, mid is 2; the element at mid is the node and is left out of both
            // halves.
            int mid = (lo + hi) / 2;
            Build(order, points, lo, mid, depth + 1);
            Build(order, points, mid + 1, hi, depth + 1);
        }

        private void Search(Vector3 point, int lo, int hi, int depth, int maxCount, float maxSqr, int[] nodes, float[] distances, ref int found)
        {
            if (lo >= hi)
            {
                return;
            }

            int mid = (lo + hi) / 2;
            int axis = depth % 3;
            Vector3 p = mPoints[mid];
            float dx = p.x - point.x, dy = p.y - point.y, dz = p.z - point.z;
            float d = dx * dx + dy * dy + dz * dz;

            // A point is taken if it lies within range and either there is room or it is nearer
            // than the current farthest kept point.
            if (d <= maxSqr && (found < maxCount || d < distances[found - 1]))
            {
                // Insert in distance order, dropping the farthest when full.
                int i = found < maxCount ? found++ : found - 1;
                while (i > 0 && distances[i - 1] > d)
                {
                    distances[i] = distances[i - 1];
                    nodes[i] = nodes[i - 1];
                    --i;
                }
                distances[i] = d;
                nodes[i] = mid;
            }

            // The side that holds the query is searched first, so close matches fill the list
            // early and tighten the limit.
            float diff = Axis(point, axis) - Axis(p, axis);
            bool left = diff < 0;
            Search(point, left ? lo : mid + 1, left ? mid : hi, depth + 1, maxCount, maxSqr, nodes, distances, ref found);

            // The other side can hold nearer points only if the squared distance to the split
            // plane is within the limit: a diff of 1.5 gives 2.25, which is searched against a
            // limit of 4. Equal coordinates give 0, so both sides are searched.
            float limit = found < maxCount ? maxSqr : Math.Min(maxSqr, distances[found - 1]);
            if (diff * diff <= limit)
            {
                Search(point, left ? mid + 1 : lo, left ? hi : mid, depth + 1, maxCount, maxSqr, nodes, distances, ref found);
            }
        }
    }
}
