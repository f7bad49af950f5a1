/*
 * Covers the JSON layer in both directions: a DataContract DTO written by JSONSerializer and read
 * back by Deserializer, the envelope variants for arrays, primitives and null, error bodies turned
 * into TeamRepositoryException, and the Tokenizer and parser on valid and malformed input.
 * Envelope wraps a return value in the soapenv:Body, response and returnValue nesting that
 * Deserializer reads, and each return value names its kind with _eQualifiedClassName. The
 * tokenizer test also switches the thread culture to check that number parsing ignores it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.foundation.service.jsonserializer;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>
    /// The DataContract namespace and name match the "com.ibm.team.tests:SampleDTO" class name the
    /// tests put into the JSON, and the DataMember names are the JSON keys.
    /// </summary>
    [DataContract(Name = "SampleDTO", Namespace = "com.ibm.team.tests")]
    public class SampleDTO : Value
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "count")]
        public int Count { get; set; }

        [DataMember(Name = "tags")]
        public string[] Tags { get; set; }
    }

    public class JsonTests
    {
        private static string Envelope(string returnValue)
        {
            return "{\"soapenv:Body\":{\"response\":{\"returnValue\":" + returnValue + "}}}";
        }

        [Fact]
        public void DtoWrittenBySerializerIsReadBackByDeserializer()
        {
            SampleDTO dto = new SampleDTO { Name = "a \"quoted\" name", Count = 3, Tags = new[] { "x", "y" } };
            // The serializer's output is parsed back into a JSONObject so the class-name key can
            // be added before wrapping.
            JSONObject json = (JSONObject) JSONObject.ParseAny(new StringReader(JSONSerializer.DataContractToJSONString(dto)));
            json.Put("_eQualifiedClassName", "com.ibm.team.tests:SampleDTO");
            // A ComplexDataArg carries one object under value.
            string body = Envelope("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:ComplexDataArg\",\"value\":" + json + "}");

            SampleDTO read = (SampleDTO) Deserializer.DeserializeToDTO(typeof(SampleDTO), body);

            Assert.Equal(dto.Name, read.Name);
            Assert.Equal(dto.Count, read.Count);
            Assert.Equal(dto.Tags, read.Tags);
        }

        [Fact]
        public void EnvelopeVariantsGiveArraysPrimitivesAndNull()
        {
            // A ComplexArrayDataArg carries its items under values.
            string array = Envelope("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:ComplexArrayDataArg\",\"values\":["
                + "{\"_eQualifiedClassName\":\"com.ibm.team.tests:SampleDTO\",\"name\":\"a\"},"
                + "{\"_eQualifiedClassName\":\"com.ibm.team.tests:SampleDTO\",\"name\":\"b\"}]}");
            SampleDTO[] dtos = (SampleDTO[]) Deserializer.DeserializeToDTO(typeof(SampleDTO[]), array);
            Assert.Equal(new[] { "a", "b" }, System.Array.ConvertAll(dtos, d => d.Name));

            // A PrimitiveDataArg carries its value as a string with a type tag; BOOLEAN with
            // "true" yields a boxed true.
            string boolean = Envelope("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:PrimitiveDataArg\",\"type\":\"BOOLEAN\",\"value\":\"true\"}");
            Assert.Equal(true, Deserializer.DeserializeToDTO(typeof(bool), boolean));

            // A NullDataArg yields null, whatever type is asked for.
            string none = Envelope("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:NullDataArg\"}");
            Assert.Null(Deserializer.DeserializeToDTO(typeof(SampleDTO), none));
        }

        [Fact]
        public void WrongTypeOrNonJsonBodyIsADeserializerException()
        {
            string text = Envelope("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:PrimitiveDataArg\",\"type\":\"STRING\",\"value\":\"x\"}");
            // A STRING primitive asked for as SampleDTO, and a body that is not JSON, both raise
            // DeserializerException.
            Assert.Throws<DeserializerException>(() => Deserializer.DeserializeToDTO(typeof(SampleDTO), text));
            Assert.Throws<DeserializerException>(() => Deserializer.DeserializeToDTO(typeof(SampleDTO), "<html>no</html>"));
        }

        [Fact]
        public void ServerErrorBodyBecomesTeamRepositoryException()
        {
            string body = "{\"errorMessage\":\"Item not found\",\"errorCode\":\"404\",\"errorClass\":\"com.ibm.team.repository.common.ItemNotFoundException\","
                + "\"errorTrace\":[\"at A\",\"at B\"],\"nestedError\":{\"errorMessage\":\"cause\"},"
                + "\"errorData\":{\"clientVersion\":\"1.0\",\"serverVersion\":\"2.0\",\"uri\":\"http://download\"}}";

            // The status code comes from errorCode in the body (404), not from the HTTP status
            // passed in (500).
            TeamRepositoryException e = Deserializer.DeserializeTeamRepositoryException(body, "http://host/jazz/service/x", 500);

            Assert.Equal("Item not found", e.Message);
            Assert.Equal(404, e.StatusCode);
            Assert.Equal("com.ibm.team.repository.common.ItemNotFoundException", e.RemoteExceptionType);
            Assert.Contains("at B", e.RemoteStackTrace);
            // nestedError becomes the InnerException and errorData becomes VersionMismatchData.
            Assert.Equal("cause", e.InnerException.Message);
            Assert.Equal("2.0", e.VersionMismatchData.ServerVersion);
            // A body that is not JSON gives null rather than an exception.
            Assert.Null(Deserializer.DeserializeTeamRepositoryException("Service unavailable", "http://host/jazz", 503));
        }

        [Fact]
        public void TokenizerReadsValidJson()
        {
            Tokenizer tokenizer = new Tokenizer(new StringReader("{'a\\tb': [0x10, 017, -2.5, 1e3, \"\\u0041\"], \"c\": false}"));
            List<object> tokens = new List<object>();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, so getting -2.5 and 1000.0 back shows the
            // tokenizer parses numbers without the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                for (Token t = tokenizer.Next(); t != Token.TokenEOF; t = tokenizer.Next())
                {
                    tokens.Add(t.Value);
                }
            }
            finally
            {
                // Restored in finally, so other tests on this thread keep their culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(new object[] { "{", "a\tb", ":", "[", 16L, ",", 15L, ",", -2.5, ",", 1000.0, ",", "A", "]", ",", "c", ":", false, "}" },
                tokens.ToArray());
        }

        [Theory]
        [InlineData("{\"a\" 1}")]
        [InlineData("{\"a\":tru}")]
        [InlineData("[\"open")]
        [InlineData("[1,]")]
        [InlineData("{\"a\":1} x")]
        public void MalformedJsonIsReported(string json)
        {
            // A missing colon, a broken literal, an unterminated string, a trailing comma and
            // trailing text each end in IOException.
            Assert.Throws<IOException>(() => JSONObject.ParseAny(new StringReader(json)));
        }
    }
}
