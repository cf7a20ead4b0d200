/*
 * Lists player factions and fight outcomes; FightStatus values are fixed integers: Train -1, Slave
 * 0 by implicit increment, ExpandLand 2, FightFriend 3, so no member equals 1.
 */
namespace talleno.GameData
{
    /// <summary>
    /// 玩家阵营.
    /// </summary>
    public enum Factions 
    { 
        人类,
        精灵,
        兽人,
        /// <summary>
        /// Implicit value 3, since 人类 starts at 0.
        /// </summary>
        未知种族
    }
    /// <summary>
    /// 战胜状态.
    /// </summary>
    public enum FightStatus
    { 
        /// <summary>
        /// 训练(不产生战胜状态) 
        /// </summary>
        Train = -1,
        /// <summary>
        /// 奴隶起义(首先区域的奴隶)
        /// </summary>
        Slave,
        /// <summary>
        /// 获得地域
        /// </summary>
        ExpandLand = 2,
        /// <summary>
        /// 获得天梯经验
        /// </summary>
        FightFriend
    }
}
