namespace DaliGatewayConfiguration.Business.UpgradationManage
{
    /// <summary>
    /// Every call takes the same id. UpdateFirmwareLen and UpdateFinish take a long total length,
    /// while each UpdateFirmwareData call carries its own int length, number and flag.
    /// </summary>
    public interface ISendUpgradeManage
    {
        /// <summary>
        /// 查询硬件信息
        /// </summary>
        void QueryHostType(string id);
        /// <summary>
        /// 查询硬件信息
        /// </summary>
        void QueryHostInfo(string id);
        /// <summary>
        /// 数据包长度
        /// </summary>
        void UpdateFirmwareLen(string id, long len);
        /// <summary>
        /// 数据
        /// </summary>
        void UpdateFirmwareData(string id, int num, int flag,int len, string data);
        /// <summary>
        /// 数据结束
        /// </summary>
        void UpdateFinish(string id, long len);
        /// <summary>
        /// 开始更新
        /// </summary>
        void UpdateFirmwareStart(string id);
        /// <summary>
        /// 检查更新
        /// </summary>
        void CheckUpdate(string id);
    }
}
