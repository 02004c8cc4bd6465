using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ClauseKind = Handling.ClauseKind;
using ExceptionRegion = ExceptionHandling.ExceptionRegion;

namespace RunTables;

/// <summary>
/// Maps positions 0..size-1 to region lists, stored as sorted non-overlapping runs that each index
/// one distinct row; positions outside every run map to an empty row.
/// </summary>
[Description("~A17C0D2E/E7972E1A7C0930FE")]
internal sealed class RunTable : IEnumerable<IReadOnlyList<ExceptionRegion>>
{
    private static readonly ExceptionRegion[] EmptyRow = [];

    private readonly int size;

    private readonly ExceptionRegion[][] rows;

    private readonly Geometry.Coordinate[] segments;

    private readonly bool containsSpecial;

    /// <summary>
    /// Scans once so ContainsSpecial is a field read; the scan stops at the first LongPrefix or
    /// LongSuffix region found.
    /// </summary>
    private RunTable(
        int count,
        ExceptionRegion[][] rowData,
        Geometry.Coordinate[] segmentData
    )
    {
        size = count;
        rows = rowData;
        segments = segmentData;
        bool found = false;
        for (int i = 0; i < rowData.Length && !found; i++)
        {
            ExceptionRegion[] row = rowData[i];
            foreach (ExceptionRegion region in row)
            {
                ClauseKind kind = region.GetKind();
                if (kind == ClauseKind.LongPrefix || kind == ClauseKind.LongSuffix)
                {
                    found = true;
                    break;
                }
            }
        }
        containsSpecial = found;
    }

    internal ExceptionRegion[][] GetSymbolRows()
    {
        return rows;
    }

    internal Geometry.Coordinate[] GetSegments()
    {
        return segments;
    }

    internal bool HasSegments()
    {
        return GetSegments().Length != 0;
    }

    internal bool ContainsSpecial()
    {
        return containsSpecial;
    }

    /// <summary>
    /// A RunTable argument is returned as is, provided its size matches count.
    /// </summary>
    internal static RunTable FromEnumerable(int count, IEnumerable<IReadOnlyList<ExceptionRegion>?>? maps)
    {
        if (maps is RunTable table)
        {
            if (table.size != count)
            {
                throw new ArgumentException("CLI6039", "maps");
            }
            return table;
        }
        if (maps == null)
        {
            // A null source gives a table of count positions that all map to the empty row.
            return new RunTable(count, System.Array.Empty<ExceptionRegion[]>(), System.Array.Empty<Geometry.Coordinate>());
        }
        List<ExceptionRegion[]> distinctRows = new List<ExceptionRegion[]>();
        List<Geometry.Coordinate> segmentList = new List<Geometry.Coordinate>();
        int position = 0;
        using (IEnumerator<IReadOnlyList<ExceptionRegion>?> enumerator = maps.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                IReadOnlyList<ExceptionRegion>? current = enumerator.Current;
                // More items than count is rejected before the item is copied.
                if (position >= count)
                {
                    throw new ArgumentException("CLI6040", "maps");
                }
                // Each row is copied, so later changes to the caller's list do not reach the
                // table.
                ExceptionRegion[] row = current?.ToArray() ?? throw new ArgumentException("CLI6035", "maps");
                // Empty rows get no run; GetRowAt returns EmptyRow for these gaps.
                if (row.Length == 0)
                {
                    position++;
                    continue;
                }
                int rowIndex;
                Geometry.Coordinate updated;
                if (segmentList.Count != 0)
                {
                    Geometry.Coordinate last = segmentList[segmentList.Count - 1];
                    // Extends the last run only when it ends right here and holds an equal row,
                    // e.g. run (3,2) covering 3..4 becomes (3,3) when position 5 repeats it.
                    if (last.ComputeEnd() == position && SequenceEquals(distinctRows[last.GetTag()], row))
                    {
                        updated = last;
                        // checked throws on overflow instead of wrapping the length negative.
                        updated.SetLength(checked(last.GetLength() + 1));
                        segmentList[segmentList.Count - 1] = updated;
                        position++;
                        continue;
                    }
                }
                // Linear search reuses an equal earlier row, so non-adjacent repeats share one row
                // index.
                rowIndex = -1;
                for (int i = 0; i < distinctRows.Count; i++)
                {
                    if (SequenceEquals(distinctRows[i], row))
                    {
                        rowIndex = i;
                        break;
                    }
                }
                if (rowIndex < 0)
                {
                    rowIndex = distinctRows.Count;
                    distinctRows.Add(row);
                }
                segmentList.Add(new Geometry.Coordinate(position, 1, rowIndex));
                position++;
            }
        }
        // An empty source is accepted for any count; otherwise exactly count items are required.
        if (position != 0 && position != count)
        {
            throw new ArgumentException("CLI6036", "maps");
        }
        return new RunTable(count, distinctRows.ToArray(), segmentList.ToArray());
    }

    /// <summary>
    /// Validates serialized data: rows must be non-empty, runs sorted, non-overlapping and within
    /// count, and every row referenced by some run.
    /// </summary>
    internal static RunTable FromArrays(int count, ExceptionRegion[][] rowData, Geometry.Coordinate[] segmentData)
    {
        Core.Buffers.BufferHelpers.ThrowIfNull(rowData, "src");
        Core.Buffers.BufferHelpers.ThrowIfNull(segmentData, "fragments");
        ExceptionRegion[][] copiedRows = new ExceptionRegion[rowData.Length][];
        for (int i = 0; i < rowData.Length; i++)
        {
            copiedRows[i] = rowData[i]?.ToArray<ExceptionRegion>() ?? throw new InvalidDataException("DevWEBotCommand60");
            if (copiedRows[i].Length == 0)
            {
                throw new InvalidDataException("DevWEBotCommand114");
            }
        }
        int previousEnd = 0;
        bool[] used = new bool[copiedRows.Length];
        for (int i = 0; i < segmentData.Length; i++)
        {
            Geometry.Coordinate segment = segmentData[i];
            // The uint casts reject negative tags in the same comparison as too-large ones.
            if (segment.GetLength() <= 0 || segment.GetOffset() < previousEnd || segment.ComputeEnd() > count || (uint)segment.GetTag() >= (uint)copiedRows.Length)
            {
                throw new InvalidDataException("DevWEBotCommand80");
            }
            used[segment.GetTag()] = true;
            previousEnd = segment.ComputeEnd();
        }
        // An unreferenced row would be stored but never reachable, so it is refused.
        for (int i = 0; i < used.Length; i++)
        {
            if (!used[i])
            {
                throw new InvalidDataException("DevWEBotCommand181");
            }
        }
        // Both arrays are copied, so the caller's arrays can change without affecting the table.
        return new RunTable(count, copiedRows, segmentData.ToArray<Geometry.Coordinate>());
    }

    /// <summary>
    /// Binary search over runs sorted by offset; every index within size but outside all runs
    /// yields the shared empty row.
    /// </summary>
    internal ExceptionRegion[] GetRowAt(int index)
    {
        if ((uint)index >= (uint)size)
        {
            throw new ArgumentOutOfRangeException("key");
        }
        int low = 0;
        int high = GetSegments().Length - 1;
        while (low <= high)
        {
            // The shift keeps the midpoint from overflowing when low + high would exceed
            // int.MaxValue.
            int middle = low + (high - low >> 1);
            Geometry.Coordinate segment = GetSegments()[middle];
            if (index < segment.GetOffset())
            {
                high = middle - 1;
            }
            else
            {
                if (index < segment.ComputeEnd())
                {
                    return GetSymbolRows()[segment.GetTag()];
                }
                low = middle + 1;
            }
        }
        return EmptyRow;
    }

    /// <inheritdoc />
    public IEnumerator<IReadOnlyList<ExceptionRegion>> GetEnumerator()
    {
        return new RunEnumerator(this);
    }

    /// <inheritdoc />
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private static bool SequenceEquals(IReadOnlyList<ExceptionRegion> left, IReadOnlyList<ExceptionRegion> right)
    {
        if (left.Count != right.Count)
        {
            return false;
        }
        for (int i = 0; i < left.Count; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Yields one row per position, size rows in all, including empty rows for gaps.
    /// </summary>
    [Description("~A17C0D2E/A86D13F04C9725BE")]
    private sealed class RunEnumerator : IEnumerator<IReadOnlyList<ExceptionRegion>>, IEnumerator, IDisposable
    {
        private readonly RunTable table;

        private int position;

        /// <inheritdoc />
        public IReadOnlyList<ExceptionRegion> Current
        {
            get
            {
                // Reading Current before the first MoveNext or after the end throws.
                if (position < 0 || position >= table.size)
                {
                    throw new System.InvalidOperationException();
                }
                return table.GetRowAt(position);
            }
        }

        /// <inheritdoc />
        object? IEnumerator.Current => Current;

        internal RunEnumerator(RunTable owner)
        {
            position = -1;
            table = owner;
        }

        /// <inheritdoc />
        public bool MoveNext()
        {
            int next = position + 1;
            if (next >= table.size)
            {
                // Pins the position at size so repeated MoveNext calls keep returning false.
                position = table.size;
                return false;
            }
            position = next;
            return true;
        }

        /// <inheritdoc />
        public void Reset()
        {
            position = -1;
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
