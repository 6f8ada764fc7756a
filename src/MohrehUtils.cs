/*
 * Precomputes, once at Start, a table of 2D positions for Mohreh slots along 24 board segment
 * lines and two vertical bar lines, and serves them by string key through GetMohreh. Start runs
 * three steps in a fixed order: it fetches the BoardSegments component, fills segmentLines with 26
 * hard-coded endpoint pairs, and then builds the dictionary, which reads both. Each slot count N
 * from 5 to 15 gets its own evenly spaced set of slots on every line. The x of each slot is
 * interpolated on its line at the slot's y by getMohrehHorizontalPositionOnLine. Only
 * InitMohrehDictionary writes the table, so after Start callers only read it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that must sit on the same GameObject as a BoardSegments component, because Start
/// fetches it with GetComponent. All state is private and is filled in Start. The only public entry
/// point is GetMohreh, which reads the finished table. Positions are in the coordinate space of the
/// Vector2 endpoints in InitSegmentLines, so changing the board's geometry means editing those
/// endpoints and the spacing fields together.
/// </summary>
public class MohrehUtils : MonoBehaviour
{
    /// <summary>
    /// Maps a position key to a ready-built Mohreh. Keys take three shapes: "{segment}_{slot}" for
    /// the five-slot layout, "{segment}_{slot}_{N}" for N from 6 to 15, and "bar_client_{slot}" or
    /// "bar_opponent_{slot}", with the same optional "_{N}" suffix. Segment runs 0 to 23 and slot
    /// runs 0 to N−1, so the full table holds 26 × (5+6+…+15) = 26 × 110 = 2860 entries. Keys are
    /// compared as exact strings, so "3_0_5" does not exist: the five-slot layout has no suffix.
    /// </summary>
    private readonly Dictionary<string, Mohreh> _mohrehDictionary = new Dictionary<string, Mohreh>();
    /// <summary>
    /// Cached in Start before the dictionary is built. InitMohrehDictionary calls
    /// GetBoardSegment(i) on it for every segment entry, so it must be set by then. Bar entries do
    /// not use it.
    /// </summary>
    private BoardSegments boardSegments;

    /// <summary>
    /// Holds 26 lines in a fixed order. Indices 0 to 11 are the upper row (positive y), 12 to 23
    /// the lower row (negative y), 24 the line used for client bar keys and 25 the line used for
    /// opponent bar keys. InitMohrehDictionary reads these by literal index, so reordering the list
    /// changes which key gets which position. With fewer than 26 entries the build throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private readonly List<SegmentLine> segmentLines = new List<SegmentLine>();
    /// <summary>
    /// Slot spacing for the default five-slot layout. Segment lines are about 130 units tall (upper
    /// row 59.32 to 189.6, bar 28 to 158), and 130 / 4 = 32.5, so four gaps of this size carry slot
    /// 0 at one end of a line to slot 4 at the other. On segment 0 the slots fall at y 189.6,
    /// 157.1, 124.6 and 92.1, then at the StartPoint, 59.32.
    /// </summary>
    private readonly float MohrehHeight = 32.5f;
    /// <summary>
    /// Each MohrehHeight_N is roughly 130 / (N − 1), the gap that spreads N slots across one
    /// segment line; here 130 / 5 = 26. Some values are rounded, such as 21.6 for 130 / 6 ≈ 21.67
    /// and 18.6 for 130 / 7 ≈ 18.57. The build places each end slot on the line's endpoint instead
    /// of multiplying the gap, so the end slot stays on the line end whatever the rounding.
    /// </summary>
    private readonly float MohrehHeight_6 = 26f;
    /// <summary>
    /// Seven slots. On the client bar the last multiplied slot is 28 + 5 × 21.6 = 136, and slot 6
    /// then takes EndPoint 158, so that final gap is 22 rather than 21.6.
    /// </summary>
    private readonly float MohrehHeight_7 = 21.6f;
    /// <summary>
    /// Eight slots, 130 / 7 ≈ 18.57. On segment 0 the sixth gap ends at 189.6 − 6 × 18.6 = 78,
    /// which leaves 78 − 59.32 = 18.68 to the StartPoint slot.
    /// </summary>
    private readonly float MohrehHeight_8 = 18.6f;
    /// <summary>
    /// Nine slots. 16.25 is exactly 130 / 8, so on the bar lines slot 7 sits at 28 + 7 × 16.25 =
    /// 141.75 and slot 8 at EndPoint 158, another exact 16.25.
    /// </summary>
    private readonly float MohrehHeight_9 = 16.25f;
    /// <summary>
    /// Ten slots, 130 / 9 ≈ 14.444. Slot 8 on the client bar sits at 28 + 8 × 14.44 = 143.52 and
    /// slot 9 at EndPoint 158, a final gap of 14.48.
    /// </summary>
    private readonly float MohrehHeight_10 = 14.44f;
    /// <summary>
    /// Eleven slots, exactly 130 / 10. Slot 9 on the client bar is 28 + 9 × 13 = 145 and slot 10 is
    /// 158.
    /// </summary>
    private readonly float MohrehHeight_11 = 13f;
    /// <summary>
    /// Twelve slots, 130 / 11 ≈ 11.818. Slot 10 on segment 0 is 189.6 − 118.1 = 71.5, and slot 11
    /// is StartPoint 59.32, a gap of 12.18.
    /// </summary>
    private readonly float MohrehHeight_12 = 11.81f;
    /// <summary>
    /// Thirteen slots, 130 / 12 ≈ 10.833. Client bar slot 11 is 28 + 119.13 = 147.13 and slot 12 is
    /// 158.
    /// </summary>
    private readonly float MohrehHeight_13 = 10.83f;
    /// <summary>
    /// Fourteen slots, exactly 130 / 13. Client bar slot 12 is 28 + 120 = 148 and slot 13 is 158.
    /// </summary>
    private readonly float MohrehHeight_14 = 10f;
    /// <summary>
    /// Fifteen slots, 130 / 14 ≈ 9.286. Segment 0 slot 13 is 189.6 − 120.64 = 68.96, and slot 14 is
    /// 59.32, a gap of 9.64.
    /// </summary>
    private readonly float MohrehHeight_15 = 9.28f;

    /// <summary>
    /// Returns the precomputed Mohreh for a key built in InitMohrehDictionary. The caller picks the
    /// layout by the suffix: none for five slots, "_N" for N slots. For example, "7_2" is segment
    /// 7, slot 2 of the five-slot layout, and "bar_opponent_3_9" is opponent bar slot 3 of the
    /// nine-slot layout.
    /// </summary>
    public Mohreh GetMohreh(string key)
    {
        // Uses the indexer rather than TryGetValue. An unknown key throws KeyNotFoundException,
        // and so does a slot index at or past N, a suffix outside 6 to 15, or any call made before
        // Start has filled the table. A null key throws ArgumentNullException.
        return _mohrehDictionary[key];
    }

    /// <summary>
    /// Builds every position in eleven passes, one per slot count: first the five-slot layout, then
    /// N = 6 through 15. Each pass loops over the 24 board segment lines, then adds the client bar
    /// slots on index 24 and the opponent bar slots on index 25. For each slot it picks a y, asks
    /// getMohrehHorizontalPositionOnLine for the x at that y, and stores a new Mohreh. It relies on
    /// Start having set boardSegments and run InitSegmentLines first. It can run only once, because
    /// Dictionary.Add throws ArgumentException on the first repeated key.
    /// </summary>
    private void InitMohrehDictionary()
    {
        // In segments 0 to 11, the upper row, StartPoint is the inner end (y ≈ 59) and EndPoint
        // the outer end (y ≈ 189.6). In segments 12 to 23, the lower row, StartPoint is the outer
        // end (y ≈ −188.6) and EndPoint the inner end (y ≈ −58). The two branches swap endpoints
        // so that in both rows slot 0 sits at the outer edge and higher slots step toward y = 0.
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Upper row, slot 0, is the outer EndPoint itself. Passing EndPoint.y to the
                // interpolation gives EndPoint.x: for segment 0, 201.3 + 130.28 / −24.126 = 201.3
                // − 5.4 = 195.9.
                _mohrehDictionary.Add(i + "_0", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Slot 1 lies one gap inward from the outer end. On segment 0, y = 189.6 − 32.5 =
                // 157.1 and x = 201.3 + (157.1 − 59.32) / −24.126 ≈ 197.25. The slot therefore
                // follows the line's lean rather than taking the x of either endpoint.
                _mohrehDictionary.Add(i + "_1", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y - MohrehHeight),
                    segmentLines[i].EndPoint.y - MohrehHeight, boardSegments.GetBoardSegment(i)));
                // Slot 2 lies two gaps in. Segment 0 gives y = 124.6 and x ≈ 201.3 − 65.28 /
                // 24.126 ≈ 198.59.
                _mohrehDictionary.Add(i + "_2", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y - MohrehHeight * 2),
                    segmentLines[i].EndPoint.y - MohrehHeight * 2, boardSegments.GetBoardSegment(i)));
                // Slot 3 lies three gaps in, at y = 92.1 and x ≈ 199.94 on segment 0. The distance
                // left to the StartPoint is 92.1 − 59.32 = 32.78, close to one more gap.
                _mohrehDictionary.Add(i + "_3", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y - MohrehHeight * 3),
                    segmentLines[i].EndPoint.y - MohrehHeight * 3, boardSegments.GetBoardSegment(i)));
                // Slot 4 snaps to the inner StartPoint rather than EndPoint.y − 4 × 32.5. It
                // therefore lands on the line's end, even though line heights range from about
                // 129.6 to 130.7 and are not exactly 130.
                _mohrehDictionary.Add(i + "_4", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, slot 0, is the outer StartPoint at y ≈ −188.6. Passing StartPoint.y
                // makes the interpolation return StartPoint.x, so on segment 12 this slot is
                // (−220.3, −188.65).
                _mohrehDictionary.Add(i + "_0", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                // Lower-row slots 1 to 3 are measured back from the inner EndPoint, not forward
                // from StartPoint, so slot 1 = EndPoint.y − 3 × 32.5. On segment 12 that is −58 −
                // 97.5 = −155.5, with x ≈ −220.3 + 33.15 / 21.775 ≈ −218.78. The gap down to slot
                // 0 is 33.15 rather than 32.5 because this line is 130.65 tall.
                _mohrehDictionary.Add(i + "_1", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y - MohrehHeight * 3),
                    segmentLines[i].EndPoint.y - MohrehHeight * 3, boardSegments.GetBoardSegment(i)));
                // Slot 2 is EndPoint.y − 65. Segment 12 gives y = −123 and x ≈ −217.29.
                _mohrehDictionary.Add(i + "_2", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y - MohrehHeight * 2),
                    segmentLines[i].EndPoint.y - MohrehHeight * 2, boardSegments.GetBoardSegment(i)));
                // Slot 3 lies one gap short of the inner end. Segment 12 gives y = −90.5 and x ≈
                // −215.79.
                _mohrehDictionary.Add(i + "_3", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y - MohrehHeight),
                    segmentLines[i].EndPoint.y - MohrehHeight, boardSegments.GetBoardSegment(i)));
                // Slot 4 is the inner EndPoint, (−214.3, −58) on segment 12. This mirrors the
                // upper row, where the inner slot is the StartPoint.
                _mohrehDictionary.Add(i + "_4", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Bar entries use the two-argument Mohreh constructor, with no board segment. Index 24 is
        // vertical at x = −3.8 from y 28 to 158, so the interpolation takes its infinite-slope
        // path and every client slot gets x = −3.8. Client slots start at the StartPoint, y = 28,
        // and climb away from the center.
        _mohrehDictionary.Add("bar_client_0", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        // Client bar slots add the gap to StartPoint.y because index 24 runs upward, giving 28 +
        // 32.5 = 60.5.
        _mohrehDictionary.Add("bar_client_1", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight),
            segmentLines[24].StartPoint.y + MohrehHeight));
        // Slot 2 of the client bar lands at 28 + 65 = 93, the midpoint of the 28-to-158 line.
        _mohrehDictionary.Add("bar_client_2", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight * 2),
            segmentLines[24].StartPoint.y + MohrehHeight * 2));
        // Slot 3 lands at 28 + 97.5 = 125.5. Slot 4 then takes EndPoint 158, exactly one more 32.5
        // gap, because this line is exactly 130 tall.
        _mohrehDictionary.Add("bar_client_3", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight * 3),
            segmentLines[24].StartPoint.y + MohrehHeight * 3));
        _mohrehDictionary.Add("bar_client_4", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Opponent bar slots mirror the client ones on index 25, which runs downward from (−3.8,
        // −28) to (−3.8, −158). They subtract the gap, giving −28, −60.5, −93, −125.5 and then
        // EndPoint −158. The slope of index 25 is negative infinity, which float.IsInfinity also
        // catches, so x stays −3.8.
        _mohrehDictionary.Add("bar_opponent_0", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight),
            segmentLines[25].StartPoint.y - MohrehHeight));
        _mohrehDictionary.Add("bar_opponent_2", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight * 2),
            segmentLines[25].StartPoint.y - MohrehHeight * 2));
        _mohrehDictionary.Add("bar_opponent_3", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight * 3),
            segmentLines[25].StartPoint.y - MohrehHeight * 3));
        // The last opponent slot snaps to EndPoint.y = −158, the outer end of that bar line.
        _mohrehDictionary.Add("bar_opponent_4", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));

        //Mohreh height 6
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Six-slot layout, keyed "{i}_{slot}_6". It follows the same endpoint rules as the
                // five-slot pass with a gap of 26. On segment 0 the upper-row slots fall at y
                // 189.6, 163.6, 137.6, 111.6 and 85.6, then at StartPoint 59.32, a last gap of
                // 26.28.
                _mohrehDictionary.Add(i + "_0_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Six-slot slot 1 on segment 0 is at y = 163.6, with x ≈ 201.3 − 104.28 / 24.126 ≈
                // 196.98.
                _mohrehDictionary.Add(i + "_1_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6), segmentLines[i].EndPoint.y - MohrehHeight_6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6 * 2), segmentLines[i].EndPoint.y - MohrehHeight_6 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6 * 3), segmentLines[i].EndPoint.y - MohrehHeight_6 * 3,
                    boardSegments.GetBoardSegment(i)));
                // Slot 4 is the last multiplied slot in the upper row: EndPoint.y − 104, which is
                // y = 85.6 on segment 0. Slot 5 then snaps to the StartPoint.
                _mohrehDictionary.Add(i + "_4_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6 * 4), segmentLines[i].EndPoint.y - MohrehHeight_6 * 4,
                    boardSegments.GetBoardSegment(i)));
                // Slot 5 of six sits on the inner StartPoint. On segment 0 its gap from slot 4 is
                // 85.6 − 59.32 = 26.28.
                _mohrehDictionary.Add(i + "_5_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, six slots: slot 0 is at the StartPoint. Slots 1 to 4 count back from
                // the inner end with multipliers 4, 3, 2 and 1, and slot 5 is at the EndPoint. On
                // segment 23 (EndPoint y −58.1), slot 1 is −58.1 − 104 = −162.1, with x ≈ 214.5 −
                // 26.5 / 22.5 ≈ 213.32.
                _mohrehDictionary.Add(i + "_0_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                // The multiplier for lower-row slot k is N − 1 − k, so slot 1 of six uses 4 and
                // each later slot one less. Changing N means rewriting these multipliers, not only
                // the gap.
                _mohrehDictionary.Add(i + "_1_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6 * 4), segmentLines[i].EndPoint.y - MohrehHeight_6 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6 * 3), segmentLines[i].EndPoint.y - MohrehHeight_6 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6 * 2), segmentLines[i].EndPoint.y - MohrehHeight_6 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_6), segmentLines[i].EndPoint.y - MohrehHeight_6,
                    boardSegments.GetBoardSegment(i)));
                // Lower-row slot 5 of six is the inner EndPoint, for example (208.7, −58.1) on
                // segment 23.
                _mohrehDictionary.Add(i + "_5_6", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Six-slot client bar: y 28, 54, 80, 106, 132, then EndPoint 158, all at x = −3.8.
        _mohrehDictionary.Add("bar_client_0_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_6),
            segmentLines[24].StartPoint.y + MohrehHeight_6));
        _mohrehDictionary.Add("bar_client_2_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_6 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_6 * 2));
        _mohrehDictionary.Add("bar_client_3_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_6 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_6 * 3));
        // Slot 4 is 28 + 104 = 132, the last multiplied client slot before EndPoint 158.
        _mohrehDictionary.Add("bar_client_4_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_6 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_6 * 4));
        _mohrehDictionary.Add("bar_client_5_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Six-slot opponent bar: y −28, −54, −80, −106, −132, −158.
        _mohrehDictionary.Add("bar_opponent_0_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_6),
            segmentLines[25].StartPoint.y - MohrehHeight_6));
        _mohrehDictionary.Add("bar_opponent_2_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_6 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_6 * 2));
        _mohrehDictionary.Add("bar_opponent_3_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_6 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_6 * 3));
        _mohrehDictionary.Add("bar_opponent_4_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_6 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_6 * 4));
        _mohrehDictionary.Add("bar_opponent_5_6", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));

        //Mohreh height 7
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Seven-slot layout, gap 21.6, keys "{i}_{slot}_7". On segment 0 the upper slots
                // fall at 189.6, 168, 146.4, 124.8, 103.2 and 81.6, then at StartPoint 59.32. The
                // last gap is 22.28 rather than 21.6, because 21.6 is below 130 / 6 and the line
                // is 130.28 tall.
                _mohrehDictionary.Add(i + "_0_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Seven-slot slot 1 on segment 0 is at y = 168, with x ≈ 201.3 − 108.68 / 24.126 ≈
                // 196.80.
                _mohrehDictionary.Add(i + "_1_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7), segmentLines[i].EndPoint.y - MohrehHeight_7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 2), segmentLines[i].EndPoint.y - MohrehHeight_7 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 3), segmentLines[i].EndPoint.y - MohrehHeight_7 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 4), segmentLines[i].EndPoint.y - MohrehHeight_7 * 4,
                    boardSegments.GetBoardSegment(i)));
                // Slot 5 is the deepest multiplied slot, EndPoint.y − 108. On segment 11 (EndPoint
                // y 189.6) that is 81.6, with x ≈ −208.7 + 21.8 / 21.633 ≈ −207.69.
                _mohrehDictionary.Add(i + "_5_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 5), segmentLines[i].EndPoint.y - MohrehHeight_7 * 5,
                    boardSegments.GetBoardSegment(i)));
                // Slot 6 of seven takes the inner StartPoint instead of a sixth multiple of 21.6.
                _mohrehDictionary.Add(i + "_6_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, seven slots, segment 12: slot 0 is −188.65 at the StartPoint. Slots 1
                // to 5 are −166, −144.4, −122.8, −101.2 and −79.6, that is EndPoint.y −58 minus 5
                // down to 1 gaps, and slot 6 is −58.
                _mohrehDictionary.Add(i + "_0_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 5), segmentLines[i].EndPoint.y - MohrehHeight_7 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 4), segmentLines[i].EndPoint.y - MohrehHeight_7 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 3), segmentLines[i].EndPoint.y - MohrehHeight_7 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7 * 2), segmentLines[i].EndPoint.y - MohrehHeight_7 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_7), segmentLines[i].EndPoint.y - MohrehHeight_7,
                    boardSegments.GetBoardSegment(i)));
                // Lower-row slot 6 of seven is the inner EndPoint, for example (−214.3, −58) on
                // segment 12.
                _mohrehDictionary.Add(i + "_6_7", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Seven-slot client bar: 28 + k × 21.6 for k up to 5, reaching 136, then EndPoint 158.
        _mohrehDictionary.Add("bar_client_0_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_7),
            segmentLines[24].StartPoint.y + MohrehHeight_7));
        _mohrehDictionary.Add("bar_client_2_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_7 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_7 * 2));
        _mohrehDictionary.Add("bar_client_3_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_7 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_7 * 3));
        _mohrehDictionary.Add("bar_client_4_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_7 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_7 * 4));
        _mohrehDictionary.Add("bar_client_5_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_7 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_7 * 5));
        _mohrehDictionary.Add("bar_client_6_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // The seven-slot opponent bar runs from −28 down to −136 in 21.6 steps and ends at
        // EndPoint −158.
        _mohrehDictionary.Add("bar_opponent_0_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_7),
            segmentLines[25].StartPoint.y - MohrehHeight_7));
        _mohrehDictionary.Add("bar_opponent_2_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_7 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_7 * 2));
        _mohrehDictionary.Add("bar_opponent_3_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_7 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_7 * 3));
        _mohrehDictionary.Add("bar_opponent_4_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_7 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_7 * 4));
        _mohrehDictionary.Add("bar_opponent_5_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_7 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_7 * 5));
        _mohrehDictionary.Add("bar_opponent_6_7", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));

        //Mohreh height 8
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Eight-slot layout, gap 18.6. Segment 0 upper slots: 189.6, 171, 152.4, 133.8,
                // 115.2, 96.6 and 78, then 59.32.
                _mohrehDictionary.Add(i + "_0_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Eight-slot slot 1 on segment 0 is at y = 171, with x ≈ 201.3 − 111.68 / 24.126 ≈
                // 196.67.
                _mohrehDictionary.Add(i + "_1_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8), segmentLines[i].EndPoint.y - MohrehHeight_8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 2), segmentLines[i].EndPoint.y - MohrehHeight_8 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 3), segmentLines[i].EndPoint.y - MohrehHeight_8 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 4), segmentLines[i].EndPoint.y - MohrehHeight_8 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 5), segmentLines[i].EndPoint.y - MohrehHeight_8 * 5,
                    boardSegments.GetBoardSegment(i)));
                // Slot 6 is EndPoint.y − 111.6. Segment 6 is nearly vertical, with x moving only
                // 0.04 over its 130.4 height, so at y = 78 x stays ≈ −30.57.
                _mohrehDictionary.Add(i + "_6_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 6), segmentLines[i].EndPoint.y - MohrehHeight_8 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, eight slots: slot 1 is EndPoint.y − 6 × 18.6. Segment 17 is exactly
                // vertical at x = −33.3, so its slope divides by zero to infinity. Every slot
                // there, such as y = −58.3 − 111.6 = −169.9, gets x = −33.3.
                _mohrehDictionary.Add(i + "_0_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 6), segmentLines[i].EndPoint.y - MohrehHeight_8 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 5), segmentLines[i].EndPoint.y - MohrehHeight_8 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 4), segmentLines[i].EndPoint.y - MohrehHeight_8 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 3), segmentLines[i].EndPoint.y - MohrehHeight_8 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8 * 2), segmentLines[i].EndPoint.y - MohrehHeight_8 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_8), segmentLines[i].EndPoint.y - MohrehHeight_8,
                    boardSegments.GetBoardSegment(i)));
                // Lower-row slot 7 of eight is the inner EndPoint, for example (26.2, −58.53) on
                // segment 18.
                _mohrehDictionary.Add(i + "_7_8", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Eight-slot client bar: 28, 46.6, 65.2, 83.8, 102.4, 121 and 139.6, then 158.
        _mohrehDictionary.Add("bar_client_0_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_8),
            segmentLines[24].StartPoint.y + MohrehHeight_8));
        _mohrehDictionary.Add("bar_client_2_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_8 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_8 * 2));
        _mohrehDictionary.Add("bar_client_3_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_8 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_8 * 3));
        _mohrehDictionary.Add("bar_client_4_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_8 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_8 * 4));
        _mohrehDictionary.Add("bar_client_5_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_8 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_8 * 5));
        _mohrehDictionary.Add("bar_client_6_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_8 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_8 * 6));
        _mohrehDictionary.Add("bar_client_7_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // The eight-slot opponent bar uses the same magnitudes negated and ends at EndPoint −158.
        _mohrehDictionary.Add("bar_opponent_0_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_8),
            segmentLines[25].StartPoint.y - MohrehHeight_8));
        _mohrehDictionary.Add("bar_opponent_2_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_8 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_8 * 2));
        _mohrehDictionary.Add("bar_opponent_3_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_8 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_8 * 3));
        _mohrehDictionary.Add("bar_opponent_4_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_8 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_8 * 4));
        _mohrehDictionary.Add("bar_opponent_5_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_8 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_8 * 5));
        _mohrehDictionary.Add("bar_opponent_6_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_8 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_8 * 6));
        _mohrehDictionary.Add("bar_opponent_7_8", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));

        //Mohreh height 9
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Nine-slot layout, gap 16.25 = 130 / 8. On upper segment 0 the slots step down
                // from 189.6 in 16.25 steps to slot 7 at 75.85, then slot 8 sits at StartPoint
                // 59.32.
                _mohrehDictionary.Add(i + "_0_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Nine-slot slot 1 on segment 0 is at y = 173.35, with x ≈ 201.3 − 114.03 / 24.126
                // ≈ 196.57.
                _mohrehDictionary.Add(i + "_1_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9), segmentLines[i].EndPoint.y - MohrehHeight_9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 2), segmentLines[i].EndPoint.y - MohrehHeight_9 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 3), segmentLines[i].EndPoint.y - MohrehHeight_9 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 4), segmentLines[i].EndPoint.y - MohrehHeight_9 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 5), segmentLines[i].EndPoint.y - MohrehHeight_9 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 6), segmentLines[i].EndPoint.y - MohrehHeight_9 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 7), segmentLines[i].EndPoint.y - MohrehHeight_9 * 7,
                    boardSegments.GetBoardSegment(i)));
                // Slot 8 snaps to the StartPoint. The multiplied value, EndPoint.y − 8 × 16.25,
                // would be 59.6 on segment 0 instead of the line's start, 59.32.
                _mohrehDictionary.Add(i + "_8_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, nine slots: slot 1 is EndPoint.y − 7 × 16.25 = EndPoint.y − 113.75.
                // Segment 22 (EndPoint y −59) gives −172.75, which is 15.85 above its StartPoint y
                // of −188.6.
                _mohrehDictionary.Add(i + "_0_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 7), segmentLines[i].EndPoint.y - MohrehHeight_9 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 6), segmentLines[i].EndPoint.y - MohrehHeight_9 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 5), segmentLines[i].EndPoint.y - MohrehHeight_9 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 4), segmentLines[i].EndPoint.y - MohrehHeight_9 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 3), segmentLines[i].EndPoint.y - MohrehHeight_9 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9 * 2), segmentLines[i].EndPoint.y - MohrehHeight_9 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_9), segmentLines[i].EndPoint.y - MohrehHeight_9,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 8 of nine is the inner end, for example (101, −58.6) on segment 20.
                _mohrehDictionary.Add(i + "_8_9", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }
        // Nine-slot client bar: 28 + k × 16.25 for k = 0 to 7, up to 141.75, then 158, so every
        // gap here is exactly 16.25.
        _mohrehDictionary.Add("bar_client_0_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9),
            segmentLines[24].StartPoint.y + MohrehHeight_9));
        _mohrehDictionary.Add("bar_client_2_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_9 * 2));
        _mohrehDictionary.Add("bar_client_3_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_9 * 3));
        _mohrehDictionary.Add("bar_client_4_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_9 * 4));
        _mohrehDictionary.Add("bar_client_5_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_9 * 5));
        _mohrehDictionary.Add("bar_client_6_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_9 * 6));
        _mohrehDictionary.Add("bar_client_7_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_9 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_9 * 7));
        _mohrehDictionary.Add("bar_client_8_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Nine-slot opponent bar: −28 through −141.75, then −158.
        _mohrehDictionary.Add("bar_opponent_0_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9),
            segmentLines[25].StartPoint.y - MohrehHeight_9));
        _mohrehDictionary.Add("bar_opponent_2_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_9 * 2));
        _mohrehDictionary.Add("bar_opponent_3_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_9 * 3));
        _mohrehDictionary.Add("bar_opponent_4_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_9 * 4));
        _mohrehDictionary.Add("bar_opponent_5_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_9 * 5));
        _mohrehDictionary.Add("bar_opponent_6_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_9 * 6));
        _mohrehDictionary.Add("bar_opponent_7_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_9 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_9 * 7));
        _mohrehDictionary.Add("bar_opponent_8_9", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));

        //Mohreh height 10
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Ten-slot layout, gap 14.44. On segment 0 the upper slots step from 189.6 to slot
                // 8 at 189.6 − 115.52 = 74.08, then slot 9 sits at 59.32.
                _mohrehDictionary.Add(i + "_0_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Ten-slot slot 1 on segment 0 is at y = 175.16, with x ≈ 201.3 − 115.84 / 24.126
                // ≈ 196.50.
                _mohrehDictionary.Add(i + "_1_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10), segmentLines[i].EndPoint.y - MohrehHeight_10,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 2), segmentLines[i].EndPoint.y - MohrehHeight_10 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 3), segmentLines[i].EndPoint.y - MohrehHeight_10 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 4), segmentLines[i].EndPoint.y - MohrehHeight_10 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 5), segmentLines[i].EndPoint.y - MohrehHeight_10 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 6), segmentLines[i].EndPoint.y - MohrehHeight_10 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 7), segmentLines[i].EndPoint.y - MohrehHeight_10 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 8), segmentLines[i].EndPoint.y - MohrehHeight_10 * 8,
                    boardSegments.GetBoardSegment(i)));
                // Upper-row slot 9 of ten is the inner StartPoint. On segment 3, whose Start is
                // (93.5, 59.21), this puts the slot at x = 93.5.
                _mohrehDictionary.Add(i + "_9_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, ten slots: slot 1 is EndPoint.y − 8 × 14.44 = EndPoint.y − 115.52. On
                // segment 12 that is −173.52, with x ≈ −220.3 + 15.13 / 21.775 ≈ −219.61.
                _mohrehDictionary.Add(i + "_0_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 8), segmentLines[i].EndPoint.y - MohrehHeight_10 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 7), segmentLines[i].EndPoint.y - MohrehHeight_10 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 6), segmentLines[i].EndPoint.y - MohrehHeight_10 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 5), segmentLines[i].EndPoint.y - MohrehHeight_10 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 4), segmentLines[i].EndPoint.y - MohrehHeight_10 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 3), segmentLines[i].EndPoint.y - MohrehHeight_10 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10 * 2), segmentLines[i].EndPoint.y - MohrehHeight_10 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_10), segmentLines[i].EndPoint.y - MohrehHeight_10,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 9 of ten is the inner EndPoint, for example (137.1, −58) on segment
                // 21.
                _mohrehDictionary.Add(i + "_9_10", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Ten-slot client bar: 28 up to 143.52 in 14.44 steps, then 158.
        _mohrehDictionary.Add("bar_client_0_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10),
            segmentLines[24].StartPoint.y + MohrehHeight_10));
        _mohrehDictionary.Add("bar_client_2_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 2));
        _mohrehDictionary.Add("bar_client_3_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 3));
        _mohrehDictionary.Add("bar_client_4_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 4));
        _mohrehDictionary.Add("bar_client_5_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 5));
        _mohrehDictionary.Add("bar_client_6_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 6));
        _mohrehDictionary.Add("bar_client_7_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 7));
        _mohrehDictionary.Add("bar_client_8_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_10 * 8),
            segmentLines[24].StartPoint.y + MohrehHeight_10 * 8));
        _mohrehDictionary.Add("bar_client_9_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Ten-slot opponent bar: −28 down to −143.52, then −158.
        _mohrehDictionary.Add("bar_opponent_0_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10),
            segmentLines[25].StartPoint.y - MohrehHeight_10));
        _mohrehDictionary.Add("bar_opponent_2_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 2));
        _mohrehDictionary.Add("bar_opponent_3_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 3));
        _mohrehDictionary.Add("bar_opponent_4_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 4));
        _mohrehDictionary.Add("bar_opponent_5_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 5));
        _mohrehDictionary.Add("bar_opponent_6_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 6));
        _mohrehDictionary.Add("bar_opponent_7_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 7));
        _mohrehDictionary.Add("bar_opponent_8_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_10 * 8),
            segmentLines[25].StartPoint.y - MohrehHeight_10 * 8));
        _mohrehDictionary.Add("bar_opponent_9_10", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));
        
        //Mohreh height 11
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Eleven-slot layout, gap 13 = 130 / 10. On upper segment 0, slot 9 is at 189.6 −
                // 117 = 72.6 and slot 10 is at 59.32, 13.28 below.
                _mohrehDictionary.Add(i + "_0_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Eleven-slot slot 1 on segment 0 is at y = 176.6, with x ≈ 201.3 − 117.28 /
                // 24.126 ≈ 196.44.
                _mohrehDictionary.Add(i + "_1_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11), segmentLines[i].EndPoint.y - MohrehHeight_11,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 2), segmentLines[i].EndPoint.y - MohrehHeight_11 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 3), segmentLines[i].EndPoint.y - MohrehHeight_11 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 4), segmentLines[i].EndPoint.y - MohrehHeight_11 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 5), segmentLines[i].EndPoint.y - MohrehHeight_11 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 6), segmentLines[i].EndPoint.y - MohrehHeight_11 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 7), segmentLines[i].EndPoint.y - MohrehHeight_11 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 8), segmentLines[i].EndPoint.y - MohrehHeight_11 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 9), segmentLines[i].EndPoint.y - MohrehHeight_11 * 9,
                    boardSegments.GetBoardSegment(i)));
                // Slot 10 snaps to the inner StartPoint. From this pass on, slot indices reach two
                // digits, as in "5_10_11".
                _mohrehDictionary.Add(i + "_10_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, eleven slots: slot 1 is EndPoint.y − 117. Segment 13 (EndPoint y
                // −58.6) gives −175.6, exactly 13 above its StartPoint of −188.6, because that
                // line is exactly 130 tall.
                _mohrehDictionary.Add(i + "_0_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 9), segmentLines[i].EndPoint.y - MohrehHeight_11 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 8), segmentLines[i].EndPoint.y - MohrehHeight_11 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 7), segmentLines[i].EndPoint.y - MohrehHeight_11 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 6), segmentLines[i].EndPoint.y - MohrehHeight_11 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 5), segmentLines[i].EndPoint.y - MohrehHeight_11 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 4), segmentLines[i].EndPoint.y - MohrehHeight_11 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 3), segmentLines[i].EndPoint.y - MohrehHeight_11 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11 * 2), segmentLines[i].EndPoint.y - MohrehHeight_11 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_11), segmentLines[i].EndPoint.y - MohrehHeight_11,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 10 of eleven is the inner EndPoint, for example (−106.2, −58.2) on
                // segment 15.
                _mohrehDictionary.Add(i + "_10_11", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }
        // Eleven-slot client bar: 28 + 13k for k up to 9, reaching 145, then 158.
        _mohrehDictionary.Add("bar_client_0_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11),
            segmentLines[24].StartPoint.y + MohrehHeight_11));
        _mohrehDictionary.Add("bar_client_2_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 2));
        _mohrehDictionary.Add("bar_client_3_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 3));
        _mohrehDictionary.Add("bar_client_4_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 4));
        _mohrehDictionary.Add("bar_client_5_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 5));
        _mohrehDictionary.Add("bar_client_6_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 6));
        _mohrehDictionary.Add("bar_client_7_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 7));
        _mohrehDictionary.Add("bar_client_8_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 8),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 8));
        _mohrehDictionary.Add("bar_client_9_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_11 * 9),
            segmentLines[24].StartPoint.y + MohrehHeight_11 * 9));
        _mohrehDictionary.Add("bar_client_10_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Eleven-slot opponent bar: −28 down to −145, then −158.
        _mohrehDictionary.Add("bar_opponent_0_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11),
            segmentLines[25].StartPoint.y - MohrehHeight_11));
        _mohrehDictionary.Add("bar_opponent_2_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 2));
        _mohrehDictionary.Add("bar_opponent_3_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 3));
        _mohrehDictionary.Add("bar_opponent_4_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 4));
        _mohrehDictionary.Add("bar_opponent_5_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 5));
        _mohrehDictionary.Add("bar_opponent_6_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 6));
        _mohrehDictionary.Add("bar_opponent_7_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 7));
        _mohrehDictionary.Add("bar_opponent_8_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 8),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 8));
        _mohrehDictionary.Add("bar_opponent_9_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_11 * 9),
            segmentLines[25].StartPoint.y - MohrehHeight_11 * 9));
        _mohrehDictionary.Add("bar_opponent_10_11", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));
        
        //Mohreh height 12
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Twelve-slot layout, gap 11.81. On upper segment 0, slot 10 is at 189.6 − 118.1 =
                // 71.5 and slot 11 at 59.32.
                _mohrehDictionary.Add(i + "_0_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Twelve-slot slot 1 on segment 0 is at y = 177.79, with x ≈ 201.3 − 118.47 /
                // 24.126 ≈ 196.39.
                _mohrehDictionary.Add(i + "_1_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12), segmentLines[i].EndPoint.y - MohrehHeight_12,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 2), segmentLines[i].EndPoint.y - MohrehHeight_12 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 3), segmentLines[i].EndPoint.y - MohrehHeight_12 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 4), segmentLines[i].EndPoint.y - MohrehHeight_12 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 5), segmentLines[i].EndPoint.y - MohrehHeight_12 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 6), segmentLines[i].EndPoint.y - MohrehHeight_12 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 7), segmentLines[i].EndPoint.y - MohrehHeight_12 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 8), segmentLines[i].EndPoint.y - MohrehHeight_12 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 9), segmentLines[i].EndPoint.y - MohrehHeight_12 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 10), segmentLines[i].EndPoint.y - MohrehHeight_12 * 10,
                    boardSegments.GetBoardSegment(i)));
                // Slot 11 sits at the inner StartPoint; on segment 9 that is (−139, 59.5).
                _mohrehDictionary.Add(i + "_11_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, twelve slots: slot 1 is EndPoint.y − 118.1. Segment 23 gives −176.2,
                // with x ≈ 214.5 − 12.4 / 22.5 ≈ 213.95.
                _mohrehDictionary.Add(i + "_0_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 10), segmentLines[i].EndPoint.y - MohrehHeight_12 * 10,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 9), segmentLines[i].EndPoint.y - MohrehHeight_12 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 8), segmentLines[i].EndPoint.y - MohrehHeight_12 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 7), segmentLines[i].EndPoint.y - MohrehHeight_12 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 6), segmentLines[i].EndPoint.y - MohrehHeight_12 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 5), segmentLines[i].EndPoint.y - MohrehHeight_12 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 4), segmentLines[i].EndPoint.y - MohrehHeight_12 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 3), segmentLines[i].EndPoint.y - MohrehHeight_12 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12 * 2), segmentLines[i].EndPoint.y - MohrehHeight_12 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_12), segmentLines[i].EndPoint.y - MohrehHeight_12,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 11 of twelve is the inner EndPoint, for example (63.8, −58.2) on
                // segment 19.
                _mohrehDictionary.Add(i + "_11_12", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Twelve-slot client bar: 28 up to 146.1, then 158.
        _mohrehDictionary.Add("bar_client_0_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12),
            segmentLines[24].StartPoint.y + MohrehHeight_12));
        _mohrehDictionary.Add("bar_client_2_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 2));
        _mohrehDictionary.Add("bar_client_3_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 3));
        _mohrehDictionary.Add("bar_client_4_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 4));
        _mohrehDictionary.Add("bar_client_5_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 5));
        _mohrehDictionary.Add("bar_client_6_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 6));
        _mohrehDictionary.Add("bar_client_7_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 7));
        _mohrehDictionary.Add("bar_client_8_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 8),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 8));
        _mohrehDictionary.Add("bar_client_9_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 9),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 9));
        _mohrehDictionary.Add("bar_client_10_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_12 * 10),
            segmentLines[24].StartPoint.y + MohrehHeight_12 * 10));
        _mohrehDictionary.Add("bar_client_11_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Twelve-slot opponent bar: −28 down to −146.1, then −158.
        _mohrehDictionary.Add("bar_opponent_0_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12),
            segmentLines[25].StartPoint.y - MohrehHeight_12));
        _mohrehDictionary.Add("bar_opponent_2_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 2));
        _mohrehDictionary.Add("bar_opponent_3_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 3));
        _mohrehDictionary.Add("bar_opponent_4_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 4));
        _mohrehDictionary.Add("bar_opponent_5_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 5));
        _mohrehDictionary.Add("bar_opponent_6_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 6));
        _mohrehDictionary.Add("bar_opponent_7_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 7));
        _mohrehDictionary.Add("bar_opponent_8_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 8),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 8));
        _mohrehDictionary.Add("bar_opponent_9_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 9),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 9));
        _mohrehDictionary.Add("bar_opponent_10_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_12 * 10),
            segmentLines[25].StartPoint.y - MohrehHeight_12 * 10));
        _mohrehDictionary.Add("bar_opponent_11_12", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));
        
        //Mohreh height 13
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Thirteen-slot layout, gap 10.83. On upper segment 0, slot 11 is at 189.6 −
                // 119.13 = 70.47 and slot 12 at 59.32.
                _mohrehDictionary.Add(i + "_0_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Thirteen-slot slot 1 on segment 0 is at y = 178.77, with x ≈ 201.3 − 119.45 /
                // 24.126 ≈ 196.35.
                _mohrehDictionary.Add(i + "_1_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13), segmentLines[i].EndPoint.y - MohrehHeight_13,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 2), segmentLines[i].EndPoint.y - MohrehHeight_13 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 3), segmentLines[i].EndPoint.y - MohrehHeight_13 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 4), segmentLines[i].EndPoint.y - MohrehHeight_13 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 5), segmentLines[i].EndPoint.y - MohrehHeight_13 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 6), segmentLines[i].EndPoint.y - MohrehHeight_13 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 7), segmentLines[i].EndPoint.y - MohrehHeight_13 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 8), segmentLines[i].EndPoint.y - MohrehHeight_13 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 9), segmentLines[i].EndPoint.y - MohrehHeight_13 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 10),
                    segmentLines[i].EndPoint.y - MohrehHeight_13 * 10, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_11_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 11),
                    segmentLines[i].EndPoint.y - MohrehHeight_13 * 11, boardSegments.GetBoardSegment(i)));
                // Slot 12 snaps to the StartPoint, 11.15 below slot 11 on segment 0.
                _mohrehDictionary.Add(i + "_12_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, thirteen slots: slot 1 is EndPoint.y − 119.13. On segment 17 that is
                // −177.43, at x = −33.3 through the vertical-line case.
                _mohrehDictionary.Add(i + "_0_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 11),
                    segmentLines[i].EndPoint.y - MohrehHeight_13 * 11, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 10),
                    segmentLines[i].EndPoint.y - MohrehHeight_13 * 10, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 9), segmentLines[i].EndPoint.y - MohrehHeight_13 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 8), segmentLines[i].EndPoint.y - MohrehHeight_13 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 7), segmentLines[i].EndPoint.y - MohrehHeight_13 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 6), segmentLines[i].EndPoint.y - MohrehHeight_13 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 5), segmentLines[i].EndPoint.y - MohrehHeight_13 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 4), segmentLines[i].EndPoint.y - MohrehHeight_13 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 3), segmentLines[i].EndPoint.y - MohrehHeight_13 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13 * 2), segmentLines[i].EndPoint.y - MohrehHeight_13 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_11_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_13), segmentLines[i].EndPoint.y - MohrehHeight_13,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 12 of thirteen is the inner EndPoint, for example (−142.3, −58) on
                // segment 14.
                _mohrehDictionary.Add(i + "_12_13", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }
        // Thirteen-slot client bar: 28 up to 147.13 in 10.83 steps, then 158.
        _mohrehDictionary.Add("bar_client_0_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13),
            segmentLines[24].StartPoint.y + MohrehHeight_13));
        _mohrehDictionary.Add("bar_client_2_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 2));
        _mohrehDictionary.Add("bar_client_3_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 3));
        _mohrehDictionary.Add("bar_client_4_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 4));
        _mohrehDictionary.Add("bar_client_5_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 5));
        _mohrehDictionary.Add("bar_client_6_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 6));
        _mohrehDictionary.Add("bar_client_7_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 7));
        _mohrehDictionary.Add("bar_client_8_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 8),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 8));
        _mohrehDictionary.Add("bar_client_9_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_13 * 9),
            segmentLines[24].StartPoint.y + MohrehHeight_13 * 9));
        // From slot 10 on, the multiplier has two digits but the pattern is unchanged:
        // StartPoint.y + 10 × 10.83 = 136.3.
        _mohrehDictionary.Add("bar_client_10_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_13 * 10), segmentLines[24].StartPoint.y + MohrehHeight_13 * 10));
        _mohrehDictionary.Add("bar_client_11_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_13 * 11), segmentLines[24].StartPoint.y + MohrehHeight_13 * 11));
        _mohrehDictionary.Add("bar_client_12_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Thirteen-slot opponent bar: −28 down to −147.13, then −158.
        _mohrehDictionary.Add("bar_opponent_0_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13),
            segmentLines[25].StartPoint.y - MohrehHeight_13));
        _mohrehDictionary.Add("bar_opponent_2_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 2));
        _mohrehDictionary.Add("bar_opponent_3_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 3));
        _mohrehDictionary.Add("bar_opponent_4_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 4));
        _mohrehDictionary.Add("bar_opponent_5_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 5));
        _mohrehDictionary.Add("bar_opponent_6_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 6));
        _mohrehDictionary.Add("bar_opponent_7_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 7));
        _mohrehDictionary.Add("bar_opponent_8_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 8),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 8));
        _mohrehDictionary.Add("bar_opponent_9_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_13 * 9),
            segmentLines[25].StartPoint.y - MohrehHeight_13 * 9));
        _mohrehDictionary.Add("bar_opponent_10_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_13 * 10), segmentLines[25].StartPoint.y - MohrehHeight_13 * 10));
        _mohrehDictionary.Add("bar_opponent_11_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_13 * 11), segmentLines[25].StartPoint.y - MohrehHeight_13 * 11));
        _mohrehDictionary.Add("bar_opponent_12_13", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));
        
        //Mohreh height 14
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Fourteen-slot layout, gap 10 = 130 / 13. On upper segment 0, slot 12 is at 189.6
                // − 120 = 69.6 and slot 13 at 59.32.
                _mohrehDictionary.Add(i + "_0_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Fourteen-slot slot 1 on segment 0 is at y = 179.6, with x ≈ 201.3 − 120.28 /
                // 24.126 ≈ 196.31.
                _mohrehDictionary.Add(i + "_1_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14), segmentLines[i].EndPoint.y - MohrehHeight_14,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 2), segmentLines[i].EndPoint.y - MohrehHeight_14 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 3), segmentLines[i].EndPoint.y - MohrehHeight_14 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 4), segmentLines[i].EndPoint.y - MohrehHeight_14 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 5), segmentLines[i].EndPoint.y - MohrehHeight_14 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 6), segmentLines[i].EndPoint.y - MohrehHeight_14 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 7), segmentLines[i].EndPoint.y - MohrehHeight_14 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 8), segmentLines[i].EndPoint.y - MohrehHeight_14 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 9), segmentLines[i].EndPoint.y - MohrehHeight_14 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 10),
                    segmentLines[i].EndPoint.y - MohrehHeight_14 * 10, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_11_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 11),
                    segmentLines[i].EndPoint.y - MohrehHeight_14 * 11, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_12_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 12),
                    segmentLines[i].EndPoint.y - MohrehHeight_14 * 12, boardSegments.GetBoardSegment(i)));
                // Slot 13 sits at the StartPoint; on segment 0 it is 10.28 below slot 12.
                _mohrehDictionary.Add(i + "_13_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, fourteen slots: slot 1 is EndPoint.y − 120. Segment 12 gives −178,
                // which is 10.65 above its StartPoint.
                _mohrehDictionary.Add(i + "_0_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_1_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 12),
                    segmentLines[i].EndPoint.y - MohrehHeight_14 * 12, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 11),
                    segmentLines[i].EndPoint.y - MohrehHeight_14 * 11, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 10),
                    segmentLines[i].EndPoint.y - MohrehHeight_14 * 10, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 9), segmentLines[i].EndPoint.y - MohrehHeight_14 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 8), segmentLines[i].EndPoint.y - MohrehHeight_14 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 7), segmentLines[i].EndPoint.y - MohrehHeight_14 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 6), segmentLines[i].EndPoint.y - MohrehHeight_14 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 5), segmentLines[i].EndPoint.y - MohrehHeight_14 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 4), segmentLines[i].EndPoint.y - MohrehHeight_14 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 3), segmentLines[i].EndPoint.y - MohrehHeight_14 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_11_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14 * 2), segmentLines[i].EndPoint.y - MohrehHeight_14 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_12_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_14), segmentLines[i].EndPoint.y - MohrehHeight_14,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 13 of fourteen is the inner EndPoint, for example (172.9, −59) on
                // segment 22.
                _mohrehDictionary.Add(i + "_13_14", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Fourteen-slot client bar: 28, 38 and so on up to 148, then 158, all exactly 10 apart.
        _mohrehDictionary.Add("bar_client_0_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14),
            segmentLines[24].StartPoint.y + MohrehHeight_14));
        _mohrehDictionary.Add("bar_client_2_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 2));
        _mohrehDictionary.Add("bar_client_3_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 3));
        _mohrehDictionary.Add("bar_client_4_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 4));
        _mohrehDictionary.Add("bar_client_5_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 5));
        _mohrehDictionary.Add("bar_client_6_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 6));
        _mohrehDictionary.Add("bar_client_7_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 7));
        _mohrehDictionary.Add("bar_client_8_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 8),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 8));
        _mohrehDictionary.Add("bar_client_9_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_14 * 9),
            segmentLines[24].StartPoint.y + MohrehHeight_14 * 9));
        _mohrehDictionary.Add("bar_client_10_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_14 * 10), segmentLines[24].StartPoint.y + MohrehHeight_14 * 10));
        _mohrehDictionary.Add("bar_client_11_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_14 * 11), segmentLines[24].StartPoint.y + MohrehHeight_14 * 11));
        // Slot 12 is the last multiplied client slot, at 28 + 120 = 148.
        _mohrehDictionary.Add("bar_client_12_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_14 * 12), segmentLines[24].StartPoint.y + MohrehHeight_14 * 12));
        _mohrehDictionary.Add("bar_client_13_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Fourteen-slot opponent bar: −28 down to −148, then −158.
        _mohrehDictionary.Add("bar_opponent_0_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14),
            segmentLines[25].StartPoint.y - MohrehHeight_14));
        _mohrehDictionary.Add("bar_opponent_2_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 2));
        _mohrehDictionary.Add("bar_opponent_3_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 3));
        _mohrehDictionary.Add("bar_opponent_4_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 4));
        _mohrehDictionary.Add("bar_opponent_5_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 5));
        _mohrehDictionary.Add("bar_opponent_6_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 6));
        _mohrehDictionary.Add("bar_opponent_7_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 7));
        _mohrehDictionary.Add("bar_opponent_8_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 8),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 8));
        _mohrehDictionary.Add("bar_opponent_9_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_14 * 9),
            segmentLines[25].StartPoint.y - MohrehHeight_14 * 9));
        _mohrehDictionary.Add("bar_opponent_10_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_14 * 10), segmentLines[25].StartPoint.y - MohrehHeight_14 * 10));
        _mohrehDictionary.Add("bar_opponent_11_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_14 * 11), segmentLines[25].StartPoint.y - MohrehHeight_14 * 11));
        _mohrehDictionary.Add("bar_opponent_12_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_14 * 12), segmentLines[25].StartPoint.y - MohrehHeight_14 * 12));
        _mohrehDictionary.Add("bar_opponent_13_14", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));
        
        //Mohreh height 15
        for (var i = 0; i < 24; i++)
            if (i < 12)
            {
                // Fifteen-slot layout, gap 9.28, the largest count in the table, so keys run up to
                // "{i}_14_15". On upper segment 0, slot 13 is at 189.6 − 120.64 = 68.96 and slot
                // 14 at 59.32.
                _mohrehDictionary.Add(i + "_0_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
                // Fifteen-slot slot 1 on segment 0 is at y = 180.32, with x ≈ 201.3 − 121 / 24.126
                // ≈ 196.28.
                _mohrehDictionary.Add(i + "_1_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15), segmentLines[i].EndPoint.y - MohrehHeight_15,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 2), segmentLines[i].EndPoint.y - MohrehHeight_15 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 3), segmentLines[i].EndPoint.y - MohrehHeight_15 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 4), segmentLines[i].EndPoint.y - MohrehHeight_15 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 5), segmentLines[i].EndPoint.y - MohrehHeight_15 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 6), segmentLines[i].EndPoint.y - MohrehHeight_15 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 7), segmentLines[i].EndPoint.y - MohrehHeight_15 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 8), segmentLines[i].EndPoint.y - MohrehHeight_15 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 9), segmentLines[i].EndPoint.y - MohrehHeight_15 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 10),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 10, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_11_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 11),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 11, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_12_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 12),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 12, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_13_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 13),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 13, boardSegments.GetBoardSegment(i)));
                // Slot 14 sits at the StartPoint, 9.64 below slot 13 on segment 0.
                _mohrehDictionary.Add(i + "_14_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
            }
            else
            {
                // Lower row, fifteen slots: slot 0 sits at the outer StartPoint, which on segment
                // 12 is (−220.3, −188.65).
                _mohrehDictionary.Add(i + "_0_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].StartPoint.y),
                    segmentLines[i].StartPoint.y, boardSegments.GetBoardSegment(i)));
                // Slot 1 is EndPoint.y − 13 × 9.28 = EndPoint.y − 120.64. Segment 12 gives
                // −178.64, about 10.01 above slot 0.
                _mohrehDictionary.Add(i + "_1_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 13),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 13, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_2_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 12),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 12, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_3_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 11),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 11, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_4_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 10),
                    segmentLines[i].EndPoint.y - MohrehHeight_15 * 10, boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_5_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 9), segmentLines[i].EndPoint.y - MohrehHeight_15 * 9,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_6_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 8), segmentLines[i].EndPoint.y - MohrehHeight_15 * 8,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_7_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 7), segmentLines[i].EndPoint.y - MohrehHeight_15 * 7,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_8_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 6), segmentLines[i].EndPoint.y - MohrehHeight_15 * 6,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_9_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 5), segmentLines[i].EndPoint.y - MohrehHeight_15 * 5,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_10_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 4), segmentLines[i].EndPoint.y - MohrehHeight_15 * 4,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_11_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 3), segmentLines[i].EndPoint.y - MohrehHeight_15 * 3,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_12_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15 * 2), segmentLines[i].EndPoint.y - MohrehHeight_15 * 2,
                    boardSegments.GetBoardSegment(i)));
                _mohrehDictionary.Add(i + "_13_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i],
                        segmentLines[i].EndPoint.y - MohrehHeight_15), segmentLines[i].EndPoint.y - MohrehHeight_15,
                    boardSegments.GetBoardSegment(i)));
                // Lower slot 14 of fifteen is the inner EndPoint, for example (−69.6, −58.2) on
                // segment 16.
                _mohrehDictionary.Add(i + "_14_15", new Mohreh(
                    getMohrehHorizontalPositionOnLine(segmentLines[i], segmentLines[i].EndPoint.y),
                    segmentLines[i].EndPoint.y, boardSegments.GetBoardSegment(i)));
            }

        // Fifteen-slot client bar: 28 up to 148.64, then 158.
        _mohrehDictionary.Add("bar_client_0_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y),
            segmentLines[24].StartPoint.y));
        _mohrehDictionary.Add("bar_client_1_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15),
            segmentLines[24].StartPoint.y + MohrehHeight_15));
        _mohrehDictionary.Add("bar_client_2_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 2),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 2));
        _mohrehDictionary.Add("bar_client_3_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 3),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 3));
        _mohrehDictionary.Add("bar_client_4_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 4),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 4));
        _mohrehDictionary.Add("bar_client_5_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 5),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 5));
        _mohrehDictionary.Add("bar_client_6_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 6),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 6));
        _mohrehDictionary.Add("bar_client_7_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 7),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 7));
        _mohrehDictionary.Add("bar_client_8_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 8),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 8));
        _mohrehDictionary.Add("bar_client_9_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].StartPoint.y + MohrehHeight_15 * 9),
            segmentLines[24].StartPoint.y + MohrehHeight_15 * 9));
        _mohrehDictionary.Add("bar_client_10_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_15 * 10), segmentLines[24].StartPoint.y + MohrehHeight_15 * 10));
        _mohrehDictionary.Add("bar_client_11_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_15 * 11), segmentLines[24].StartPoint.y + MohrehHeight_15 * 11));
        _mohrehDictionary.Add("bar_client_12_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_15 * 12), segmentLines[24].StartPoint.y + MohrehHeight_15 * 12));
        // Slot 13 is the last multiplied client slot, at 28 + 120.64 = 148.64, which leaves 9.36
        // to the EndPoint.
        _mohrehDictionary.Add("bar_client_13_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24],
                segmentLines[24].StartPoint.y + MohrehHeight_15 * 13), segmentLines[24].StartPoint.y + MohrehHeight_15 * 13));
        _mohrehDictionary.Add("bar_client_14_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[24], segmentLines[24].EndPoint.y),
            segmentLines[24].EndPoint.y));
        // Fifteen-slot opponent bar: −28 down to −148.64, then −158.
        _mohrehDictionary.Add("bar_opponent_0_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y),
            segmentLines[25].StartPoint.y));
        _mohrehDictionary.Add("bar_opponent_1_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15),
            segmentLines[25].StartPoint.y - MohrehHeight_15));
        _mohrehDictionary.Add("bar_opponent_2_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 2),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 2));
        _mohrehDictionary.Add("bar_opponent_3_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 3),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 3));
        _mohrehDictionary.Add("bar_opponent_4_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 4),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 4));
        _mohrehDictionary.Add("bar_opponent_5_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 5),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 5));
        _mohrehDictionary.Add("bar_opponent_6_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 6),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 6));
        _mohrehDictionary.Add("bar_opponent_7_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 7),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 7));
        _mohrehDictionary.Add("bar_opponent_8_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 8),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 8));
        _mohrehDictionary.Add("bar_opponent_9_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].StartPoint.y - MohrehHeight_15 * 9),
            segmentLines[25].StartPoint.y - MohrehHeight_15 * 9));
        _mohrehDictionary.Add("bar_opponent_10_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_15 * 10), segmentLines[25].StartPoint.y - MohrehHeight_15 * 10));
        _mohrehDictionary.Add("bar_opponent_11_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_15 * 11), segmentLines[25].StartPoint.y - MohrehHeight_15 * 11));
        _mohrehDictionary.Add("bar_opponent_12_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_15 * 12), segmentLines[25].StartPoint.y - MohrehHeight_15 * 12));
        _mohrehDictionary.Add("bar_opponent_13_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25],
                segmentLines[25].StartPoint.y - MohrehHeight_15 * 13), segmentLines[25].StartPoint.y - MohrehHeight_15 * 13));
        // The final entry, bar_opponent_14_15, brings the table to 2860 entries; nothing in this
        // class adds to it afterwards.
        _mohrehDictionary.Add("bar_opponent_14_15", new Mohreh(
            getMohrehHorizontalPositionOnLine(segmentLines[25], segmentLines[25].EndPoint.y),
            segmentLines[25].EndPoint.y));
    }

    /// <summary>
    /// Appends 26 fixed lines, each a StartPoint and an EndPoint in the board's coordinate space.
    /// It must run before InitMohrehDictionary, which reads indices 0 to 25 directly. The list
    /// order is the segment numbering that appears in every key.
    /// </summary>
    private void InitSegmentLines()
    {
        // Upper row, indices 0 to 11, runs right to left, with the x of the inner end falling from
        // 201.3 to −208.7. Each line starts near y 59 and ends near y 189.6, so StartPoint is the
        // inner end in this row.
        segmentLines.Add(new SegmentLine(new Vector2(201.3f, 59.32f), new Vector2(195.9f, 189.6f)));
        segmentLines.Add(new SegmentLine(new Vector2(164.3f, 59.61f), new Vector2(161.7f, 189.7f)));
        segmentLines.Add(new SegmentLine(new Vector2(128.5f, 59.5f), new Vector2(127.6f, 189.8f)));
        segmentLines.Add(new SegmentLine(new Vector2(93.5f, 59.21f), new Vector2(93.11f, 189.6f)));
        segmentLines.Add(new SegmentLine(new Vector2(58.4f, 59.41f), new Vector2(58.61f, 189.6f)));
        segmentLines.Add(new SegmentLine(new Vector2(23.5f, 59.51f), new Vector2(23.72f, 189.6f)));
        // Index 6 is the first upper line left of the gap: the bar lines at x = −3.8 lie between
        // index 5 at x ≈ 23.5 and index 6 at x ≈ −30.56. Index 6 is almost vertical (x shifts by
        // 0.04), and its slope of about −3260 still takes the finite-slope path.
        segmentLines.Add(new SegmentLine(new Vector2(-30.56f, 59.2f), new Vector2(-30.6f, 189.6f)));
        segmentLines.Add(new SegmentLine(new Vector2(-67f, 59.52f), new Vector2(-65f, 189.9f)));
        segmentLines.Add(new SegmentLine(new Vector2(-103f, 59f), new Vector2(-100.5f, 189.7f)));
        segmentLines.Add(new SegmentLine(new Vector2(-139f, 59.5f), new Vector2(-135f, 189.7f)));
        segmentLines.Add(new SegmentLine(new Vector2(-173.8f, 59.12f), new Vector2(-169f, 189.7f)));
        // Index 11, the leftmost upper line, leans the opposite way to index 0. Its x rises from
        // −208.7 to −202.7 toward the outer end, a slope of 129.8 / 6 ≈ 21.63.
        segmentLines.Add(new SegmentLine(new Vector2(-208.7f, 59.8f), new Vector2(-202.7f, 189.6f)));
        // Lower row, indices 12 to 23, runs left to right, with the x of the outer end rising from
        // −220.3 to 214.5. Here StartPoint is the outer end (y ≈ −188.6) and EndPoint the inner
        // end (y ≈ −58), the reverse of the upper row, which is why InitMohrehDictionary uses a
        // separate branch for i ≥ 12.
        segmentLines.Add(new SegmentLine(new Vector2(-220.3f, -188.65f), new Vector2(-214.3f, -58f)));
        segmentLines.Add(new SegmentLine(new Vector2(-183.8f, -188.6f), new Vector2(-178.5f, -58.6f)));
        segmentLines.Add(new SegmentLine(new Vector2(-146.2f, -188.6f), new Vector2(-142.3f, -58f)));
        segmentLines.Add(new SegmentLine(new Vector2(-108.8f, -188.6f), new Vector2(-106.2f, -58.2f)));
        segmentLines.Add(new SegmentLine(new Vector2(-71f, -188.5f), new Vector2(-69.6f, -58.2f)));
        // Index 17 has the same x at both ends, so its slope is a float division by zero.
        // getMohrehHorizontalPositionOnLine returns −33.3 for every slot on it.
        segmentLines.Add(new SegmentLine(new Vector2(-33.3f, -188.5f), new Vector2(-33.3f, -58.3f)));
        segmentLines.Add(new SegmentLine(new Vector2(26.3f, -188.6f), new Vector2(26.2f, -58.53f)));
        segmentLines.Add(new SegmentLine(new Vector2(64.1f, -188.8f), new Vector2(63.8f, -58.2f)));
        segmentLines.Add(new SegmentLine(new Vector2(101.6f, -188.7f), new Vector2(101f, -58.6f)));
        segmentLines.Add(new SegmentLine(new Vector2(139.3f, -188.5f), new Vector2(137.1f, -58f)));
        segmentLines.Add(new SegmentLine(new Vector2(177.3f, -188.6f), new Vector2(172.9f, -59f)));
        // Index 23, the rightmost lower line, has a slope of 130.5 / −5.8 = −22.5.
        segmentLines.Add(new SegmentLine(new Vector2(214.5f, -188.6f), new Vector2(208.7f, -58.1f)));
        // Index 24, the client bar line, is vertical at x = −3.8 and runs upward from y 28 to 158,
        // exactly 130. Client bar slots therefore climb away from the center.
        segmentLines.Add(new SegmentLine(new Vector2(-3.8f, 28f), new Vector2(-3.8f, 158f)));
        // Index 25, the opponent bar line, mirrors index 24 and runs downward from y −28 to −158.
        // Its slope is negative infinity.
        segmentLines.Add(new SegmentLine(new Vector2(-3.8f, -28f), new Vector2(-3.8f, -158f)));
    }

    /// <summary>
    /// Returns the x where the straight line through the segment's two endpoints reaches height y.
    /// With slope m = dy / dx, it solves y − y0 = m(x − x0) for x, which simplifies to x0 + (y −
    /// y0) / m. On segment 0, m = 130.28 / −5.4 ≈ −24.126, so y = 157.1 gives 201.3 + 97.78 /
    /// −24.126 ≈ 197.25. It does not clamp y, so a y beyond the endpoints continues along the same
    /// line.
    /// </summary>
    private float getMohrehHorizontalPositionOnLine(SegmentLine segmentLine, float y)
    {
        // The division is in float, so a line whose endpoints share the same x does not throw. It
        // yields positive or negative infinity, following the sign of dy.
        var segmentLineSlope = (segmentLine.EndPoint.y - segmentLine.StartPoint.y) /
                               (segmentLine.EndPoint.x - segmentLine.StartPoint.x);
        // Vertical lines (indices 17, 24 and 25) take this path. Their x is the same at every
        // height, so StartPoint.x is the answer for any y. IsInfinity covers both signs, which
        // index 25, with its negative dy, needs.
        if (float.IsInfinity(segmentLineSlope)) return segmentLine.StartPoint.x;
        // This is the rearranged point-slope form. For a steep but finite line such as index 6 (m
        // ≈ −3260), the term (y − y0) / m is tiny, about −0.006 at y = 78.
        return (y - segmentLine.StartPoint.y + segmentLineSlope * segmentLine.StartPoint.x) / segmentLineSlope;
    }

    /// <summary>
    /// Unity calls Start once, before this enabled component's first frame update, so the table
    /// stays empty until then. The three steps must stay in this order, because
    /// InitMohrehDictionary calls into boardSegments and reads segmentLines by index.
    /// </summary>
    private void Start()
    {
        // Requires a BoardSegments component on this same GameObject, because every segment entry
        // built later calls GetBoardSegment on the cached reference.
        boardSegments = GetComponent<BoardSegments>();
        // Runs before the dictionary build because every entry reads segmentLines at an index from
        // 0 to 25.
        InitSegmentLines();
        // Builds all 2860 entries in one call; GetMohreh finds keys only after this returns.
        InitMohrehDictionary();
    }
}
