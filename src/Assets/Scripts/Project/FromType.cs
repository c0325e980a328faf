// Buff来源类型
public enum FromType
{
    /// <summary>
    /// Weapon is the only member, so its value is 0.
    /// </summary>
    Weapon
}
