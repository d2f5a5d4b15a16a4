// Stand-in for the ETS SDK's bus access (Knx.Ets.Sdk.Network.DeviceManagement) and for the KNX-DALI-2 gateway
// behind it, which is a device and is not rebuilt: it collects the request text that the add-in sends in
// segments and answers every request with "sid;cmd=C;fun=F;pst=2;ack=1;*", handed out over the following calls.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Knx.Ets.Sdk.Network
{
    public class DeviceManagement : IDisposable
    {
        private readonly List<byte> request = new List<byte>();
        private readonly Queue<byte> answer = new Queue<byte>();

        public DeviceManagement(int maxApduLength)
        {
            MaxApduLength = maxApduLength;
        }

        public int MaxApduLength { get; }

        public int MaxUsedApduLength { get; set; }

        private bool connected;

        public void Connect()
        {
            connected = true;
        }

        public void Disconnect()
        {
            connected = false;
        }

        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// data[0] session id; data[1] control byte: bit 0 first segment, bit 1 last segment, bit 2 text follows,
        /// bit 3 more to come; data[2..] a piece of the request text. response[0]: bit 1 an answer is handed out,
        /// bit 2 more of it remains after this call; response[1..] the next bytes of the answer.
        /// </summary>
        public byte ReadFunctionProperty(byte objectIndex, byte propertyId, byte[] data, ref byte[] response)
        {
            if (!connected) throw new InvalidOperationException("Not connected");
            byte control = data[1];
            if ((control & 0x04) != 0)
            {
                if ((control & 0x01) != 0) request.Clear();
                for (int i = 2; i < data.Length; i++) request.Add(data[i]);
                if ((control & 0x02) != 0) Answer(Encoding.ASCII.GetString(request.ToArray()));
            }

            Array.Clear(response, 0, response.Length);
            if (answer.Count > 0)
            {
                for (int i = 1; i < response.Length && answer.Count > 0; i++) response[i] = answer.Dequeue();
                response[0] = (byte)(0x02 | (answer.Count > 0 ? 0x04 : 0));
            }

            return data[0];
        }

        private void Answer(string text)
        {
            request.Clear();
            var match = Regex.Match(text, @"^#(\d+);cmd=(\d+);fun=(\d+);");
            if (!match.Success) return;
            var reply = $"{match.Groups[1].Value};cmd={match.Groups[2].Value};fun={match.Groups[3].Value};pst=2;ack=1;*";
            foreach (var b in Encoding.ASCII.GetBytes(reply)) answer.Enqueue(b);
        }
    }
}
