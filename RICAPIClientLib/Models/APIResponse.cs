namespace RICAPIClientLib.Models
{
    /// <summary>
    /// The answer of a web service call: whether it went well, its data, or the error.
    /// </summary>
    public class APIResponse
    {
        public bool IsOK { get; set; }

        public object Data { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}
