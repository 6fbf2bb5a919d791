/// <summary>
/// How the player crosses a chapter gate (the first gate is crossed by submarine, see BCSubmarineGate).
/// </summary>
public enum GateTransportationType
{
    Submarine,
}
