using System.Text.Json.Serialization;

namespace Evrerel.Models.API
{
    /// <summary>
    /// Envelope a controller returns to the page; "data" carries the grid result.
    /// </summary>
    public class ApiResult
    {
        [JsonPropertyName("success")]
        public bool Success { get; }

        [JsonPropertyName("data")]
        public object? Data { get; }

        [JsonPropertyName("message")]
        public string? Message { get; }

        [JsonPropertyName("code")]
        public int Code { get; }

        public ApiResult(bool success, object? data, string? message, int code)
        {
            Success = success;
            Data = data;
            Message = message;
            Code = code;
        }
    }
}
