/*
 * Feeds reply texts, semicolon-separated and ending in "*", into the receive handlers and checks
 * what reaches the static delegates or GlobalDataModel. Tests that replace that shared static
 * state restore it in finally blocks, so other tests see the original values.
 */
using System.Collections.Generic;
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Business.SystemManage;
using DaliGatewayConfiguration.Business.UpgradationManage;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using Xunit;

namespace DaliGatewayConfiguration.Tests
{
    public class ReceiveTests
    {
        [Fact]
        public void FirmwareBlockAckReadsSlaveack()
        {
            // slaveack 241 maps to SUCCESS even after a deviceid parameter, 3 maps to
            // CHECKCODEFAILT, and a reply without slaveack maps to FAILT.
            Assert.Equal(UpgradeAckEnum.SUCCESS, ReceiveUpgradeManage.ReceiveUpdateFirmwareAck("7;cmd=6;fun=4;pst=2;deviceid=0,slaveack=241;3A*"));
            Assert.Equal(UpgradeAckEnum.CHECKCODEFAILT, ReceiveUpgradeManage.ReceiveUpdateFirmwareAck("7;cmd=6;fun=4;pst=2;slaveack=3;3A*"));
            Assert.Equal(UpgradeAckEnum.FAILT, ReceiveUpgradeManage.ReceiveUpdateFirmwareAck("7;cmd=6;fun=4;pst=2;ack=1;*"));
        }

        [Fact]
        public void GlobalSceneReplyIsHandedToTheScenePage()
        {
            var got = new List<string>();
            // Collects the ten delegate arguments in call order.
            ReceiveSceneManage.delegateGlobalScene = (scsno, ksno, chal, nub, type, enb, bt, ct, colour, ft) =>
                got.AddRange(new[] { scsno, ksno, chal, nub, type, enb, bt, ct, colour, ft });
            try
            {
                new ReceiveSceneManage().ReceiveSceneManageMessage("5", "9;cmd=5;fun=5;pst=2;scsno=2,ksno=4,chal=1,nub=12,type=2,enb=1,bt=80,rgb=|1|2|3,ft=5;A1*");
                // The reply has no ct key, so ct arrives as "N/A", and the rgb value arrives as
                // the colour.
                Assert.Equal(new[] { "2", "4", "1", "12", "2", "1", "80", "N/A", "|1|2|3", "5" }, got);

                got.Clear();
                // A bare ack without scene parameters calls no delegate.
                new ReceiveSceneManage().ReceiveSceneManageMessage("5", "9;cmd=5;fun=5;pst=2;ack=1;*");
                Assert.Empty(got);
            }
            finally
            {
                ReceiveSceneManage.delegateGlobalScene = null;
            }
        }

        [Fact]
        public void GroupTypeReplyReplacesEveryStoredCopyOfTheGroup()
        {
            var saved = GlobalDataModel.EtsGroupList;
            // Two identical entries for group 3 and one for group 4 on channel 0.
            GlobalDataModel.EtsGroupList = new List<EtsGroupModel>
            {
                new EtsGroupModel { Channel = "0", GroupNo = "3", Type = "2" },
                new EtsGroupModel { Channel = "0", GroupNo = "3", Type = "2" },
                new EtsGroupModel { Channel = "0", GroupNo = "4", Type = "2" },
            };
            try
            {
                new ReceiveDeviceManage().ReceiveDeviceManageMessage("10", "8;cmd=2;fun=10;pst=2;chal=0,gno=3,type=6;4C*");
                var groups = GlobalDataModel.EtsGroupList;
                // Both copies of group 3 are removed and one entry with type 6 is appended. Group
                // 4 keeps type 2 and moves to the front.
                Assert.Equal(new[] { "4:2", "3:6" }, groups.ConvertAll(g => g.GroupNo + ":" + g.Type));
            }
            finally
            {
                GlobalDataModel.EtsGroupList = saved;
            }
        }

        [Fact]
        public void SystemRepliesGiveCurrentVoltageAndChannels()
        {
            string currentVoltage = null, channels = null;
            ReceiveSystemManage.delegateCurrentVoltag = v => currentVoltage = v;
            ReceiveSystemManage.delegateChannelType = v => channels = v;
            try
            {
                var receive = new ReceiveSystemManage();
                // vt 165 is divided by ten and ma is kept as is: "120mA/16.5V".
                receive.ReceiveSystemManageMessage("2", "3;cmd=3;fun=2;pst=2;chal=0,ma=120,vt=165;5B*");
                Assert.Equal("120mA/16.5V", currentVoltage);
                // The channel list is passed on unchanged.
                receive.ReceiveSystemManageMessage("3", "4;cmd=3;fun=3;pst=2;chal=|0|1;C0*");
                Assert.Equal("|0|1", channels);
            }
            finally
            {
                ReceiveSystemManage.delegateCurrentVoltag = null;
                ReceiveSystemManage.delegateChannelType = null;
            }
        }
    }
}
