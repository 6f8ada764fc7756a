/*
 * Plain data holders: a segment with an id and its list of Mohreh pieces, and a line between two
 * 2D points.
 */
using System.Collections.Generic;
using UnityEngine;

public class Segment
{
    public int id;
    public List<Mohreh> mohrehList;

    public Segment(int id)
    {
        this.id = id;
        mohrehList = new List<Mohreh>();
    }

}

public class SegmentLine
{
    public Vector2 StartPoint;
    public Vector2 EndPoint;

    public SegmentLine(Vector2 startPoint, Vector2 endPoint)
    {
        StartPoint = startPoint;
        EndPoint = endPoint;
    }
}
