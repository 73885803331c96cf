/// <summary>
/// Lock kinds; None is zero, the default of an unset Lock.type.
/// </summary>
public enum LockType
{
    None = 0,
    Lock1,
    Lock2
}
