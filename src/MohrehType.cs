/// <summary>
/// Piece colour, cast from the server's piece "type": 0 is the host (white), 1 the guest (black).
/// </summary>
public enum MohrehType
{
    white = 0,
    black = 1
}
