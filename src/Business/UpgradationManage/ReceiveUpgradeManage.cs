using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using System.Collections.Generic;
using System.Linq;
using static DaliGatewayConfiguration.Views.Upgrade;

namespace DaliGatewayConfiguration.Business.UpgradationManage
{
    public class ReceiveUpgradeManage : IReceiveUpgradeManage
    {
        private readonly ISendUpgradeManage sendUpgradeManage;

        public ReceiveUpgradeManage()
        {
            sendUpgradeManage = new SendUpgradeManage();
        }

        /// <summary>
        /// 接收升级管理消息
        /// </summary>
        /// <param name="fun"></param>
        /// <param name="recStr"></param>
        public void ReceiveUpgradeManageMessage(string fun, string recStr)
        {
            var fields = ReceiveFields(recStr);
            fields.TryGetValue("ack", out string ack);
            switch (fun)
            {
                case "2":
                    ReceiveHostInfo(fields);
                    break;
                case "3":
                    upgradeModel.FirmwareInfoAck = UpgradeAck(ack);
                    SetUpgradeMessage(UpgradationManageFunEnum.FirmwareLen, upgradeModel.FirmwareInfoAck);
                    break;
                case "5":
                    upgradeModel.FirmwareFinishAck = UpgradeAck(ack);
                    SetUpgradeMessage(UpgradationManageFunEnum.FirmwareFinish, upgradeModel.FirmwareFinishAck);
                    //数据结束后开始更新
                    if (upgradeModel.FirmwareFinishAck == UpgradeAckEnum.SUCCESS)
                    {
                        sendUpgradeManage.UpdateFirmwareStart(upgradeModel.DeviceId);
                    }
                    break;
                case "6":
                    upgradeModel.FirmwareStartAck = UpgradeAck(ack);
                    SetUpgradeMessage(UpgradationManageFunEnum.FirmwareStart, upgradeModel.FirmwareStartAck);
                    //开始更新后查询升级结果
                    if (upgradeModel.FirmwareStartAck == UpgradeAckEnum.SUCCESS)
                    {
                        sendUpgradeManage.CheckUpdate(upgradeModel.DeviceId);
                    }
                    break;
                case "7":
                    upgradeModel.UpgradeResultAck = UpgradeAck(ack);
                    SetUpgradeMessage(UpgradationManageFunEnum.Check, upgradeModel.UpgradeResultAck);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 主机信息：版本（主.次）与升级空间
        /// </summary>
        private static void ReceiveHostInfo(Dictionary<string, string> fields)
        {
            if (fields.TryGetValue("ver", out string ver))
            {
                upgradeModel.DeviceVersion = string.Join(".", ver.Split('.').Take(2));
            }
            if (fields.TryGetValue("space", out string space) && int.TryParse(space, out int isAmple))
            {
                upgradeModel.IsAmpleSpace = (UpgradeSpaceEnum)isAmple;
            }
        }

        /// <summary>
        /// 固件数据块应答（slaveack，无应答为失败）
        /// </summary>
        public static UpgradeAckEnum ReceiveUpdateFirmwareAck(string recStr)
        {
            ReceiveFields(recStr).TryGetValue("slaveack", out string ack);
            return UpgradeAck(ack);
        }

        private static UpgradeAckEnum UpgradeAck(string ack)
        {
            return int.TryParse(ack, out int code) ? (UpgradeAckEnum)code : UpgradeAckEnum.FAILT;
        }

        private static void SetUpgradeMessage(UpgradationManageFunEnum step, UpgradeAckEnum ack)
        {
            upgradeModel.UpgradeMessage = ack == UpgradeAckEnum.SUCCESS ? $"{step}: {ack}" : $"{LangHelper.Lang("lang2024070808")} {step}: {ack}";
        }

        /// <summary>
        /// 解析应答中的 key=value 参数
        /// </summary>
        private static Dictionary<string, string> ReceiveFields(string recStr)
        {
            var fields = new Dictionary<string, string>();
            foreach (string da in recStr.DataFrameSplit())
            {
                foreach (string pa in da.ParameterSplit())
                {
                    string[] keyValue = pa.KeyValueSplit();
                    if (keyValue.Length > 1)
                    {
                        fields[keyValue[0]] = keyValue[1];
                    }
                }
            }
            return fields;
        }
    }
}
