/*
 * Callback signatures used by the controller interfaces. All except the serial one take a device
 * IP string first, followed by the event's value.
 */
namespace Framework.Common.Interface
{
    public delegate void DelegateSendTransSerialPort(byte[] dt);

    public delegate void HandGateEvent(string ip, bool isopengate);

    public delegate void HeartChangedHandle(string ip, bool e);

    public delegate void ReadCardNoEvent(string ip, string cardNo);

    public delegate void ReadPhysicsNoHandle(string ip, string physicsNo);

    public delegate void ReadQRPayCodeHandle(string ip, string Msg);
}
