/// <summary>
/// Holds one packet's body-read state, passed between Receive calls.
/// </summary>
public class SocketData {
    public int bodySize;
    public int nowSize;
    public byte[] bodyData;
}
