/// <summary>
/// Records one move's start and final segments and whether it hit an opponent; the constructor
/// leaves MohrehId and DiceId at zero.
/// </summary>
public class UndoModel
{
    public int MohrehId;
    public bool HitOpponent;
    public int StartSegment;
    public int FinalSegment;
    public int DiceId;

    public UndoModel(int startSegment, int finalSegment, bool hitOpponent = false)
    {
        StartSegment = startSegment;
        FinalSegment = finalSegment;
        HitOpponent = hitOpponent;
    }
}
