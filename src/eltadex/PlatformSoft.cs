/*
 * Numbers the sibling helper products and the host platforms, each enum counting up from 1.
 */
namespace eltadex
{
    /// <summary>
    /// 软件名称枚举
    /// </summary>
    public enum Soft
    {
        魔兽窝窝 = 1,
        战风窝窝,
        创世窝窝,
        森林窝窝,
        Q将窝窝,
        卡牌三国窝窝,
        /// <summary>
        /// Value 7.
        /// </summary>
        talleno
    }

    /// <summary>
    /// 平台名称枚举
    /// </summary>
    public enum Platform
    {
        网易 = 1,
        朋友,
        人人,
        猫扑,
        起点,
        /// <summary>
        /// Value 6.
        /// </summary>
        开心
    }
}
