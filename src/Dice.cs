/*
 * Holds one die's value and whether it has been used; it starts unused.
 */
using UnityEngine;


public class Dice  
{
    public int DiceNumber;
    public bool DiceUsed;

    public Dice(int diceNumber)
    {
        DiceNumber = diceNumber;
        DiceUsed = false;
    }
    
    
}
