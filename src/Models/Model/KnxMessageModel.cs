using DaliGatewayConfiguration.Enums;
using System;


namespace DaliGatewayConfiguration.Models.Model
{
    /// <summary>
    /// 发送和收到的消息
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class KnxMessageModel<T>
    {
        /// <summary>
        /// 发送数据体
        /// </summary>
        public string Cmd { get; set; }

        /// <summary>
        /// 接收数值
        /// </summary>
        public string Fun { get; set; }

        /// <summary>
        /// In GlobalDataModel the receive queue carries byte[] payloads and the send queue carries
        /// string payloads.
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 包发送状态
        /// </summary>
        public KnxSendStatusEnum Status = KnxSendStatusEnum.Preparation;

        /// <summary>
        /// 已经发送次数-1
        /// </summary>
        public int SendCount { get; set; }

        /// <summary>
        /// 超时时间SendCount次之后清除
        /// </summary>
        public int TimeOut = 3;
		public int RepeateCount { get; set; }

		/// <summary>
		/// 通讯类型
		/// </summary>
		public KnxCommTypeEnum Type = KnxCommTypeEnum.Send;

        /// <summary>
        /// 开始发送时间
        /// </summary>
        public long SendTimeStamp { get; set; }

        /// <summary>
        /// 会话ID
        /// </summary>
        public int SessionId { get; set; }


        public int Schedule { get; set; }

        public int UniqueId { get; set; }

        /// <summary>
        /// Only status, counters and ids go into the text. Cmd, Fun, Data and UniqueId are left
        /// out, so the payload never appears.
        /// </summary>
        public override string ToString()
        {
            var text = string.Format("Status={0}, SendCount={1},SessionId={2},Type={3},Schedule={4}",
                this.Status, SendCount, SessionId, Type,Schedule);
            return text;
        }
    }
}
