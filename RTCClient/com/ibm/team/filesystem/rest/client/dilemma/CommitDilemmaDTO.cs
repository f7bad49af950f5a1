/*
 * Carries the reasons a check in stopped, as CheckInResultDTO.CommitDilemma returns them, read by
 * data contract under the names in each DataMember attribute. Each array lists one kind of
 * failure, so a caller checks each array in turn.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
    /// <summary>Why files could not be checked in: contents that do not fit their encoding or line delimiter, links, deleted parents.</summary>
    [DataContract(Name = "CommitDilemmaDTO", Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class CommitDilemmaDTO : Value
    {
        [DataMember(Name = "encodingFailures")]
        public EncodingErrorDTO[] EncodingFailures { get; set; }

        [DataMember(Name = "lineDelimiterFailures")]
        public LineDelimiterErrorDTO[] LineDelimiterFailures { get; set; }

        [DataMember(Name = "brokenLinks")]
        public string[] BrokenLinks { get; set; }

        [DataMember(Name = "nonInteroperableLinks")]
        public string[] NonInteroperableLinks { get; set; }

        [DataMember(Name = "predecessorDeletedShareables")]
        public string[] PredecessorDeletedShareables { get; set; }
    }

    [DataContract(Name = "EncodingErrorDTO", Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class EncodingErrorDTO : Value
    {
        [DataMember(Name = "encoding")]
        public string Encoding { get; set; }

        /// <summary>
        /// UnknownEncoding and MalformedContent tell apart an encoding that is not known from
        /// content that does not fit the named Encoding.
        /// </summary>
        [DataMember(Name = "unknownEncoding")]
        public bool UnknownEncoding { get; set; }

        [DataMember(Name = "malformedContent")]
        public bool MalformedContent { get; set; }
    }

    [DataContract(Name = "LineDelimiterErrorDTO", Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class LineDelimiterErrorDTO : Value
    {
        [DataMember(Name = "lineDelimiter")]
        public string LineDelimiter { get; set; }
    }
}
