namespace SysAccessCtrl.Interface.Firewall
{
    /// <summary>
    /// 防火墙规则的方向; 成员名即 netsh 在 dir= 后接受的值.
    /// </summary>
    public enum Directions
    {
        All,
        @in,
        @out
    }

    /// <summary>
    /// 防火墙.
    /// </summary>
    public interface IFirewall
    {
        bool AddTrust(string fileFullName, string displayName, Directions direction);

        bool RemoveTrust(string fileFullName, string displayName, Directions direction);

        bool ExistsTrust(string fileFullName, string displayName, Directions direction);
    }
}
