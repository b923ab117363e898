// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>The commands of PlaybackCommandData.</summary>
    public static class PlaybackCommand
    {
        public const string Goto = "Goto";
        public const string Begin = "Begin";
        public const string End = "End";
        public const string Next = "Next";
        public const string Previous = "Previous";
        public const string NextSequence = "NextSequence";
        public const string PreviousSequence = "PreviousSequence";
        public const string PlayReverse = "PlayReverse";
        public const string PlayForward = "PlayForward";
        public const string PlayStop = "PlayStop";
    }
}
