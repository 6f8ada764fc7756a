/// <summary>
/// Sides for InGameRules.ChangeDoubleButtonState. A double the player asked for and the opponent
/// accepted uses side 0 (EventDoubleResponse); a double the player received and accepted uses the
/// other side.
/// </summary>
public static class EnumList
{
    public static class GameState
    {
        public const int RecieveDouble = 1;
    }
}
