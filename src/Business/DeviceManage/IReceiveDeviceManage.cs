using DaliGatewayConfiguration.Models.Model;

namespace DaliGatewayConfiguration.Business.DeviceManage
{
    /// <summary>
    /// Define delegate notifications for successful equipment
    /// </summary>
    /// <param name="message"></param>
    public delegate void DelegateDeviceConfig(DeviceInfoModel message);

    /// <summary>
    /// Receiving side of device management; each Receive member takes the raw reply text as one
    /// string and mirrors a request in ISendDeviceManage.
    /// </summary>
    interface IReceiveDeviceManage
    {
        /// <summary>
        /// Single entry taking fun and recStr, alongside the per-reply handlers below.
        /// </summary>
        void ReceiveDeviceManageMessage(string fun, string recStr);
        /// <summary>
        /// 查询所有设备信息列表
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveDeviceList(string receive);
        /// <summary>
        /// 查询相应地址的设备
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveDeviceDetail(string receive);
        /// <summary>
        /// 回读设备状态
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveDeviceStatus(string receive);
        /// <summary>
        /// Handle receive Ets状态
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveEtsDataBaseStatus(string receive);
        /// <summary>
        /// 获取ets send data - 灯类型
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveEtsDatabaseEcgType(string receive);
        /// <summary>
        /// 获取ets send data - 灯组
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveEtsDatabaseGroupType(string receive);
        /// <summary>
        /// Handle receive Device address
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveDeviceAddress(string receive);
        /// <summary>
        /// 查询灯类型
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveDeviceType(string receive);
        /// <summary>
        /// 设置ECG地址映射
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveEcgAddressMap(string receive);
        /// <summary>
        /// 获取ECG地址映射
        /// </summary>
        /// <param name="receive"></param>
        void ReceiveGetEcgAddressMap(string receive);
    }
}
