namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 升级间隔
    /// </summary>
    public enum UpgradeSpaceEnum
    {
        /// <summary>
        /// 不
        /// </summary>
        NOT = 0,
        /// <summary>
        /// 是
        /// </summary>
        YES = 1,
    }
}
