/*
 * The kinds of march a campaign asks for; ActionMapper turns them into keywords and back.
 */
namespace Actions
{
    public enum ActionKind
    {
        行军,
        驻军,
        建造,
        攻占,
        占领,
        UNKNOWN
    }
}
