/*
 * Group sending used by SendDeviceManage: it reads a device's groups under a given session id and
 * writes a device's group list.
 */
namespace DaliGatewayConfiguration.Business.GroupManage
{
    public interface ISendGroupManage
    {
        void ReadDeviceConfigInfo(int sid, string chal, string adr, string cft);
        void DeviceGroupConfig(string chal, string adr, string ecgadr, System.Collections.Generic.List<string> gs);
    }
}
