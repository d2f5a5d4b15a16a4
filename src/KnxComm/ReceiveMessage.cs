/*
 * Drains the shared queue GlobalDataModel.RecQueue on one background task and routes each message
 * by its cmd value to one of five handler objects. StartReceive just constructs an instance. The
 * constructor builds the handlers and starts the loop only when the static task does not exist
 * yet. Each message is read as ASCII text of semicolon-separated key=value items. The cmd and fun
 * values are picked out, and the whole text is passed with fun to the chosen handler.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Business.GroupManage;
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Business.SystemManage;
using DaliGatewayConfiguration.Business.UpgradationManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.Model;
using System;
using System.Text;

using System.Threading.Tasks;

namespace DaliGatewayConfiguration.KnxComm
{
    public class ReceiveMessage
    {
        private readonly IReceiveDeviceManage receiveDeviceManage;
        private readonly IReceiveSystemManage receiveSystemManage;
        private readonly IReceiveGroupManage receiveGroupManage;
        private readonly IReceiveSceneManage receiveSceneManage;
        private readonly IReceiveUpgradeManage receiveUpgradationManage;

        /// <summary>
        /// Static, so there is one polling loop per process. It is null until the first constructor
        /// call.
        /// </summary>
        private static Task taskInfo = null;
        public static void StartReceive()
        {
            _ = new ReceiveMessage();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReceiveMessage()
        {
            receiveDeviceManage = new ReceiveDeviceManage();
            receiveSystemManage = new ReceiveSystemManage();
            receiveGroupManage = new ReceiveGroupManage();
            receiveSceneManage = new ReceiveSceneManage();
            receiveUpgradationManage = new ReceiveUpgradeManage();
            //开启任务
            LogUtil.Info($"【接收线程启动】{taskInfo?.Id}");
            // Later instances create their own handlers but start no second loop. The loop calls
            // ReceiveMessageHandle on the instance that started it, so that instance's handlers
            // serve every message.
            if (taskInfo == null)
            {
                taskInfo = Task.Run(async () =>
                {
                    // The loop has no exit and runs for the life of the process.
                    while (true)
                    {
                        KnxMessageModel<byte[]> data = new KnxMessageModel<byte[]>();
                        try
                        {
                            // When the queue is empty, the loop sleeps 500 ms before polling
                            // again, so a newly queued message waits at most about half a second.
                            if (GlobalDataModel.RecQueue.Count > 0)
                            {
                                GlobalDataModel.RecQueue.TryDequeue(out data);

                                ReceiveMessageHandle(data);

                            }
                            else
                            {
                                await Task.Delay(500);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error while handling one message is logged together with its
                            // text, and the loop continues with the next message.
                            LogUtil.Error($"【接收数据处理异常】{ex}\r\n【异常数据】{Encoding.ASCII.GetString(data.Data)}");
                        }
                    }
                });
                LogUtil.Info($"【接收线程启动ID】{taskInfo?.Id}");
            }


        }

        /// <summary>
        /// 接收消息处理方法
        /// </summary>
        /// <param name="msg"></param>
        private void ReceiveMessageHandle(KnxMessageModel<byte[]> msg)
        {
            var str = Encoding.ASCII.GetString(msg.Data);
            // Null characters, such as zero padding in the buffer, are removed before parsing. A
            // buffer holding only padding becomes empty and is dropped.
            str = str.Replace("\0", "");
            if (string.IsNullOrEmpty(str)) return;
            var arr = str.Split(';');
            string cmd = "", fun = "";
            foreach (var item in arr)
            {
                // The value is the text after the first '='. If several items match, the last one
                // wins. For example, "cmd=4;fun=1" gives cmd "4" and fun "1". A matching item with
                // no '=' throws, and the loop's catch handles it.
                if (item.Contains("cmd"))
                {
                    var strs = item.Split('=');
                    cmd = strs[1];
                }
                if (item.Contains("fun"))
                {
                    var strs = item.Split('=');
                    fun = strs[1];
                }
            }

            // Only cmd values 2 to 6 select a handler. Any other value, including the empty
            // default when no cmd item exists, is ignored.
            switch (cmd)
            {
                //发送设备管理返回
                case "2":
                    this.receiveDeviceManage.ReceiveDeviceManageMessage(fun, str);
                    break;
                //发送系统管理返回
                case "3":
                    this.receiveSystemManage.ReceiveSystemManageMessage(fun, str);
                    break;
                //发送组地址管理返回
                case "4":
                    this.receiveGroupManage.ReceiveGroupManageMessage(fun, str);
                    break;
                //发送场景管理返回
                case "5":
                    this.receiveSceneManage.ReceiveSceneManageMessage(fun, str);
                    break;
                //发送升级管理返回
                case "6":
                    this.receiveUpgradationManage.ReceiveUpgradeManageMessage(fun, str);
                    break;
            }
        }
    }
}
