/*
 * Playback commands whose EnumMember values set lowercase data-contract names, so RevPlay is
 * written as revplay and NextSequence as nextsequence; renaming a member in code keeps its wire
 * name.
 */
using System.Runtime.Serialization;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    [DataContract]
    public enum PlaybackCommandType
    {
        [EnumMember(Value = "play")]
        Play,
        [EnumMember(Value = "revplay")]
        RevPlay,
        [EnumMember(Value = "pause")]
        Pause,
        [EnumMember(Value = "goto")]
        Goto,
        [EnumMember(Value = "next")]
        Next,
        [EnumMember(Value = "prev")]
        Prev,
        [EnumMember(Value = "nextsequence")]
        NextSequence,
        [EnumMember(Value = "previoussequence")]
        PreviousSequence,
        [EnumMember(Value = "live")]
        Live
    }
}
