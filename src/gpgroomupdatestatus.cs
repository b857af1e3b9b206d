/// <summary>
/// Room update status codes with explicit values, not listed in numeric order.
/// </summary>
public enum GPGRoomUpdateStatus
{
    STATUS_OK = 0x0000,
    STATUS_CLIENT_RECONNECT_REQUIRED = 0x0002,
    STATUS_REAL_TIME_CONNECTION_FAILED = 0x1B58,
    STATUS_MULTIPLAYER_DISABLED = 0x177B,
    STATUS_INTERNAL_ERROR = 0x0001
}
