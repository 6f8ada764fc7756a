/*
 * Holds a piece id and its step count for one move; the constructor leaves Type at 0.
 */
using UnityEngine;

public class PieceMoveModel
{
    public int Type;
    public int Id;
    public int Steps;

    public PieceMoveModel(int id, int steps)
    {
	    Id = id;
	    Steps = steps;
    }
}
