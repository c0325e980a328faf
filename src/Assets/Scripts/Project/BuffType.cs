// Buff类型
public enum BuffType
{
    /// <summary>
    /// Declared first, so its underlying value is 0; UpHp is 1.
    /// </summary>
    UpAttack,
    UpHp
}
