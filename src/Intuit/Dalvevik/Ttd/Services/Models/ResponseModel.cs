namespace Intuit.Dalvevik.Ttd.Services.Models
{
    /// <summary>
    /// A domain service's answer: its status, a message and the details as JSON text.
    /// </summary>
    public class ResponseModel
    {
        /// <summary>
        /// Travels by name; a status outside the enum (e.g. an HTTP status) travels as its number.
        /// </summary>
        public enum ResponseCode
        {
            Success,
            Failure_InvalidUserInput,
            Failure_MissingInput,
            Failure_InstallTypeNotFound,
            Failure_NoApplicationshortName
        }

        public ResponseCode Status { get; set; }

        public string Message { get; set; }

        public ResponseContent Content { get; set; }

        public class ResponseContent
        {
            /// <summary>
            /// The server's reply as JSON text.
            /// </summary>
            public string Details { get; set; }
        }
    }
}
