/*
 * Maps a local-space point to the index of the inspector rect that contains it, and keeps one
 * Segment object per board index. GetPointBoardSegmentsId tests indices 0 to 24 and
 * GetPointOutSideSegmentsId tests 25 and 26, so sectionRects needs at least 27 entries in that
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardSegments : MonoBehaviour {

	[SerializeField]
	RectTransform[] sectionRects;

	List<Segment> segments;

	public Segment GetBoardSegment(int id)
	{
		return this.segments[id];
	}

	void Awake() {

		// Built in Awake, so GetBoardSegment works only after Awake; valid ids are 0 to 24, and
		// any other id throws.
		this.segments = new List<Segment>();
		this.segments.Add(new Segment(0));
		this.segments.Add(new Segment(1));
		this.segments.Add(new Segment(2));
		this.segments.Add(new Segment(3));
		this.segments.Add(new Segment(4));
		this.segments.Add(new Segment(5));
		this.segments.Add(new Segment(6));
		this.segments.Add(new Segment(7));
		this.segments.Add(new Segment(8));
		this.segments.Add(new Segment(9));
		this.segments.Add(new Segment(10));
		this.segments.Add(new Segment(11));
		this.segments.Add(new Segment(12));
		this.segments.Add(new Segment(13));
		this.segments.Add(new Segment(14));
		this.segments.Add(new Segment(15));
		this.segments.Add(new Segment(16));
		this.segments.Add(new Segment(17));
		this.segments.Add(new Segment(18));
		this.segments.Add(new Segment(19));
		this.segments.Add(new Segment(20));
		this.segments.Add(new Segment(21));
		this.segments.Add(new Segment(22));
		this.segments.Add(new Segment(23));
		this.segments.Add(new Segment(24));	
	}

	public int GetPointBoardSegmentsId(Vector2 vectorPos)
	{
		// Rects are tested in index order and the first hit wins, so where rects overlap the lower
		// index is returned; -1 means no rect contains the point.
		for (int i = 0; i < 25; i++)
		{
			if (isPointInRectTransform(vectorPos, sectionRects[i]))
			{
				return i;
			}
		}

		return -1;
	}

	public int GetPointOutSideSegmentsId(Vector2 vectorPos)
	{
		for (int i = 25; i < 27; i++)
		{
			if (isPointInRectTransform(vectorPos, sectionRects[i]))
			{
				DebugPrint.print("Out Side Segment " + i);
				return i;
			}
		}

		return -1;
	}


	private bool isPointInRectTransform(Vector2 point, RectTransform rectTransform)
	{
		// Bounds are taken as half the rect size on either side of anchoredPosition, which fits a
		// centred pivot and a point in the same parent space. For example, anchoredPosition (100,
		// 50) with size 40 by 80 gives x 80 to 120 and y 10 to 90, edges included.
		Rect rect = rectTransform.rect;
		float left = rectTransform.anchoredPosition.x - rect.width / 2;
		float right = rectTransform.anchoredPosition.x + rect.width / 2;
		float top = rectTransform.anchoredPosition.y + rect.height / 2;
		float bottom = rectTransform.anchoredPosition.y - rect.height / 2;

		if (point.x >= left && point.x <= right && point.y >= bottom && point.y <= top)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
