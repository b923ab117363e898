namespace SELRANO.BrateVik.Common.Tunnel
{
    /// <summary>
    /// Defines the types of frames that can be sent over the TCP tunnel.
    /// </summary>
    public enum TunnelFrameType : byte
    {
        /// <summary>
        /// Each value is the one-byte type code sent on the wire, so existing codes must never be
        /// renumbered.
        /// </summary>
        RegisterRequest = 0x01,
        RegisterResponse = 0x02,
        HeartbeatStatus = 0x03,
        XmlCommandRequest = 0x04,
        XmlCommandResponse = 0x05,
        ScreenshotRequest = 0x06,
        ScreenshotResponse = 0x07,
        /// <summary>
        /// Ping and Pong form a request and reply pair, like the other odd and even pairs.
        /// </summary>
        Ping = 0x08,
        Pong = 0x09
    }

}
