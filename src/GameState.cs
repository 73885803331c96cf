// Board.state starts at its default and is never assigned None, Idle, WaitForInput or
// WaitUserSwap, yet input needs None, the end-of-turn logic needs Idle, the hint's shuffle needs
// WaitForInput and the shuffle itself WaitUserSwap (which it also restores when done). These four
// therefore share the value 0, the "playing, waiting for the player" state the board starts in.
public enum GameState
{
    None = 0,
    Idle = None,
    WaitForInput = None,
    WaitUserSwap = None,
    NoMatchesRegenerate,
    BonusTime,
    GameWin,
    GameFailed
}
