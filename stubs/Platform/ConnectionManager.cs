// Stand-in for OpenNETCF.Net.ConnectionManager, the handset's data (DUN) connection.
// A desktop is always on its network: Connect makes the connection Connected at once,
// RequestDisconnect ends it.
namespace OpenNETCF.Net
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }

    public class ConnectionManager
    {
        public ConnectionStatus Status { get; private set; }

        public void Connect()
        {
            Status = ConnectionStatus.Connected;
        }

        public void RequestDisconnect()
        {
            Status = ConnectionStatus.Disconnected;
        }
    }
}
