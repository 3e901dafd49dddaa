/// <summary>
/// 这个枚举与游戏功能、物品都有对应的关系
/// 如功能或物品未解锁，就不会出现
/// </summary>
public enum UnlockSystem
{
    /// <summary>
    /// Values are implicit from zero, so new systems go at the end to keep stored indexes stable.
    /// </summary>
    None,
    Character,          //人物类
    CandyFactory,       //糖果厂
}
