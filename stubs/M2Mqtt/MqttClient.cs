// Replacement for the M2Mqtt client library (uPLibrary.Networking.M2Mqtt), which no package
// registry serves; the served MQTTnet 5.x does not target net48. It holds only the members that
// Framework.Common's MqttClientServices calls: a small MQTT 3.1.1 client over TcpClient that
// connects with a will and keep-alive, subscribes, publishes at QoS 0 and receives QoS 0/1 messages.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// A small MQTT 3.1.1 client over plain TCP. Connect sends CONNECT and reads CONNACK on the
    /// calling thread. A background thread then reads every later packet: a SUBACK releases
    /// Subscribe, and each PUBLISH raises MqttMsgPublishReceived. A timer sends PINGREQ once per
    /// keep-alive period, and all writes share one lock.
    /// </summary>
    public enum MqttSslProtocols { None }

    public class MqttClient
    {
        private readonly string host;
        private readonly int port;
        private TcpClient tcp;
        private NetworkStream stream;
        private Timer pinger;
        private ushort lastId;
        private readonly object writeLock = new object();
        private readonly AutoResetEvent subAck = new AutoResetEvent(false);

        public bool IsConnected { get; private set; }
        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;
        public event EventHandler ConnectionClosed;

        /// <summary>Plain TCP only: the certificates and protocol are not used.</summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert, MqttSslProtocols sslProtocol)
        {
            host = brokerHostName;
            port = brokerPort;
        }

        /// <summary>
        /// Sends CONNECT and waits for CONNACK; IsConnected tells whether the broker accepted.
        /// Socket errors are thrown.
        /// </summary>
        public void Connect(string clientId, string username, string password, bool willRetain, byte willQosLevel, bool willFlag, string willTopic, string willMessage, bool cleanSession, ushort keepAlivePeriod)
        {
            // The library's Connect returns the broker's CONNACK return code. This one returns
            // nothing, so a refusal shows only as IsConnected staying false.
            tcp = new TcpClient(host, port);
            stream = tcp.GetStream();
            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            int flags = (cleanSession ? 0x02 : 0) | (password != null ? 0x40 : 0) | (username != null ? 0x80 : 0);
            if (willFlag) { flags |= 0x04 | (willQosLevel << 3) | (willRetain ? 0x20 : 0); }
            body.WriteByte((byte)flags);
            body.WriteByte((byte)(keepAlivePeriod >> 8));
            body.WriteByte((byte)keepAlivePeriod);
            WriteString(body, clientId);
            if (willFlag) { WriteString(body, willTopic); WriteString(body, willMessage); }
            if (username != null) { WriteString(body, username); }
            if (password != null) { WriteString(body, password); }
            Send(0x10, body.ToArray());

            tcp.ReceiveTimeout = 10000;
            byte[] ack = null;
            bool accepted = false;
            try { accepted = (ReadPacket(out ack) & 0xF0) == 0x20 && ack.Length >= 2 && ack[1] == 0; }
            finally
            {
                if (!accepted) { tcp.Close(); }
            }
            if (!accepted) { return; }
            tcp.ReceiveTimeout = 0;
            IsConnected = true;
            new Thread(ReceiveLoop) { IsBackground = true }.Start();
            if (keepAlivePeriod > 0)
            {
                pinger = new Timer(Ping, null, keepAlivePeriod * 1000, keepAlivePeriod * 1000);
            }
        }

        /// <summary>Returns when the broker has acknowledged (or after 5 s without an answer).</summary>
        public void Subscribe(string[] topics, byte[] qosLevels)
        {
            ushort id = ++lastId == 0 ? ++lastId : lastId;
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            subAck.Reset();
            Send(0x82, body.ToArray());
            // The library's Subscribe returns the message id at once and reports the SUBACK
            // through an event. This one returns nothing and blocks here until the SUBACK arrives
            // or 5 s pass.
            subAck.WaitOne(5000);
        }

        /// <summary>QoS 0, not retained.</summary>
        public void Publish(string topic, byte[] message)
        {
            var body = new MemoryStream();
            WriteString(body, topic);
            body.Write(message, 0, message.Length);
            Send(0x30, body.ToArray());
        }

        private void Ping(object state)
        {
            try { Send(0xC0, new byte[0]); }
            catch (Exception) { /* a broken link ends ReceiveLoop, which reports it */ }
        }

        private void ReceiveLoop()
        {
            try
            {
                while (true)
                {
                    byte[] body;
                    int header = ReadPacket(out body);
                    if ((header & 0xF0) == 0x90) { subAck.Set(); }
                    else if ((header & 0xF0) == 0x30) { OnPublish(header, body); }
                }
            }
            catch (Exception) { /* the link is gone */ }
            pinger?.Dispose();
            tcp.Close();
            IsConnected = false;
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        private void OnPublish(int header, byte[] body)
        {
            int pos = 2 + ((body[0] << 8) | body[1]);
            if (((header >> 1) & 3) > 0)
            {
                // QoS 1 (the subscriptions ask for no more): acknowledge with the packet id.
                Send(0x40, new[] { body[pos], body[pos + 1] });
                pos += 2;
            }
            byte[] message = new byte[body.Length - pos];
            Array.Copy(body, pos, message, 0, message.Length);
            MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(message));
        }

        private int ReadPacket(out byte[] body)
        {
            int header = stream.ReadByte();
            int len = 0, shift = 0, b;
            do
            {
                b = stream.ReadByte();
                if (header < 0 || b < 0) { throw new IOException("MQTT connection closed"); }
                len |= (b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            body = new byte[len];
            for (int read = 0, n; read < len; read += n)
            {
                n = stream.Read(body, read, len - read);
                if (n <= 0) { throw new IOException("MQTT connection closed"); }
            }
            return header;
        }

        private void Send(byte header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(header);
            int len = body.Length;
            do
            {
                byte b = (byte)(len % 128);
                len /= 128;
                packet.WriteByte(len > 0 ? (byte)(b | 0x80) : b);
            } while (len > 0);
            packet.Write(body, 0, body.Length);
            lock (writeLock)
            {
                stream.Write(packet.GetBuffer(), 0, (int)packet.Length);
            }
        }

        private static void WriteString(Stream s, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            s.WriteByte((byte)(data.Length >> 8));
            s.WriteByte((byte)data.Length);
            s.Write(data, 0, data.Length);
        }
    }
}

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgPublishEventArgs : EventArgs
    {
        public MqttMsgPublishEventArgs(byte[] message) { Message = message; }

        public byte[] Message { get; }
    }
}
