namespace Intuit.Dalvevik.Ttd.Models.Net
{
    /// <summary>
    /// The service bus envelope of an HTTP reply: status code, response text and headers.
    /// </summary>
    public class ServiceBusResponse
    {
        public int Status { get; set; }

        public ResponseContent Content { get; set; }

        public class ResponseContent
        {
            public ResponseBody Body { get; set; }
        }

        public class ResponseBody
        {
            public string body { get; set; }

            public ResponseHeaders headers { get; set; }
        }

        public class ResponseHeaders
        {
            public string Location { get; set; }
        }
    }
}
