/*
 * Holds an Id, a MohrehType, an X/Y position and an optional Segment; the three constructors
 * differ only in which of these they set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class Mohreh
{
    public int Id;
    public MohrehType MohrehColorType;
    public float X;
    public float Y;
    public Segment MohrehSegment;

    /// <summary>
    /// Position-only form, in which Id stays 0 and MohrehColorType keeps its default value.
    /// </summary>
    public Mohreh(float x, float y, Segment mohrehSegment = null)
    {
        X = x;
        Y = y;
        MohrehSegment = mohrehSegment;
    }

    public Mohreh(int id, MohrehType mohrehColorType, float x, float y, Segment mohrehSegment)
    {
        Id = id;
        MohrehColorType = mohrehColorType;
        X = x;
        Y = y;
        MohrehSegment = mohrehSegment;
    }

    public Mohreh(int id, MohrehType mohrehColorType, float x, float y)
    {
        Id = id;
        MohrehColorType = mohrehColorType;
        X = x;
        Y = y;
    }
}
