/*
 * Attribute names of the rank table.
 */
namespace Configuration
{
    class Macro
    {
        // 等级名称所在的属性
        public const string Name = "name";
    }
}
