using DaliGatewayConfiguration.Models.Model;

namespace DaliGatewayConfiguration.Business.DeviceManage
{
    /// <summary>
    /// Channels, addresses and types are all passed as strings, so callers format sentinel values
    /// themselves, such as "ff" for every address, 255 for every device, or 999 for every type.
    /// </summary>
    interface ISendDeviceManage
    {
        /// <summary>
        /// Takes channel, address, type and colourType like DeviceConfig, but without its sid and
        /// cft arguments.
        /// </summary>
        void ReadDeviceConfigInfo(string chl, string adr, string type, string colourType);
        /// <summary>
        ///  Ets状态
        /// </summary>
        void EtsDataBaseStatus();
        /// <summary>
        /// 查询所有设备信息列表
        /// </summary>
        /// <param name="adr">查询指定地址,“ff”查询所有（最大255）</param>
        /// <param name="type">查询指定设备类型,999查询所有类型</param>
        void DeviceList(string chal, string type);
        /// <summary>
        /// 查询设备地址极限
        /// </summary>
        void DeviceAddress(string chal);
        /// <summary>
        /// 查询灯类型
        /// </summary>
        void DeviceType(string chal, string adr);
        /// <summary>
        /// 查询设备详情
        /// </summary>
        /// <param name="adr">设设备地址</param>
        /// <param name="type">默认0，0其他类型设备,1发光二极管设备，10 3通道遥控器 11 2通道遥控器（无预留通道） 12 2通道遥控器（有预留通道） 13 1通道遥控器</param>
        void DeviceConfig(int sid, string chal, string adr, string cft, string type, string colourType);
        /// <summary>
        /// Takes the same chal, nadr and oadr arguments as AddressCardChange but returns nothing,
        /// while AddressCardChange returns a string.
        /// </summary>
        void DeviceAddressAllot(string chal, string nadr, string oadr);
        /// <summary>
        /// 地址卡更换
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="nadr"></param>
        /// <param name="oadr"></param>
        /// <returns></returns>
        string AddressCardChange(string chal, string nadr, string oadr);
        /// <summary>
        /// 设备控制
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="type"></param>
        /// <param name="cmdtype">pq=1 开关控制，bt=255 亮度控制0~200</param>
        /// <param name="val"></param>
        void DeviceControl(string chal, string adr, string type, string cmdtype, string val);
        /// <summary>
        /// 保存设备配置
        /// </summary>
        /// <param name="model"></param>
        void SetDeviceConfig(DeviceInfoModel model, bool isAll = false);
        /// <summary>
        ///  初始化设备地址
        /// </summary>
        /// <param name="channel">通道</param>
        void InitDeviceAddress(string chal, string type);
        /// <summary>
        ///  回读设备状态
        /// </summary>
        /// <param name="adr"></param>
        void DeviceStatus(string chal, string adr, int timeOut = 3);
        /// <summary>
        /// 获取ets send data 灯类型
        /// </summary>
        void EtsDatabaseEcgType();
        /// <summary>
        /// 获取ets send data 灯组
        /// </summary>
        void EtsDatabaseGroupType();
        /// <summary>
        /// Device address list config
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="adrs"></param>
        void DeviceAddressListConfig(string chal, string adrs);
        /// <summary>
        /// EM地址映射
        /// </summary>
        void EcgAddressMap(string chal, string nos);
        /// <summary>
        /// 获取EM地址映射
        /// </summary>
        void GetEcgAddressMap(string chal);
        /// <summary>
        /// 是否读取实体菜单面板的配置
        /// </summary>
        /// <param name="chal"></param>
        void AskEcgOpenDcaConfig(string chal);
        /// <summary>
        /// 获取调光曲线
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="type">999 获取所有类型的调光曲线,其他参考设备类型</param>
        void AskDimmingCurve(string chal, string adr, string type);
        /// <summary>
        /// 设置灯调试试曲线
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="adr">255，设置所有设备调试曲线 </param>
        /// <param name="type">999 设置所有类型的调光曲线,其他参考设备类型 </param>
        /// <param name="cur">曲线类型</param>
        void SetDimmingCurve(string chal, string adr, string type, string cur);
    }
}
