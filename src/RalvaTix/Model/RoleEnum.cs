
/*
 * Three user roles, numbered 0, 1 and 2 in declared order.
 */
namespace RalvaTix.Model
{
    /// <summary>
    /// 角色枚举类
    /// </summary>
    public enum RoleEnum
    {
        User,
        Operator,
        Administrator
    }
}
