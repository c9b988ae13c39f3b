/*
 * Defines the shape of a grid response serialized with hyphenated JSON names: column text, result
 * data, and a footer flag with footer rows.
 */
using System.Text.Json.Serialization;

namespace Evrerel.VxeGrid
{
    public interface IVxeGridResult<T>
    {
        string Columns { get; set; }
        T Data { get; set; }

        bool ShowFooter { get; set; }
        List<Dictionary<string, object>> FooterData { get; set; }
    }

    public class VxeGridResult<T> : IVxeGridResult<T>
    {
        [JsonPropertyName("columns")]
        public string Columns { set; get; }

        [JsonPropertyName("result")]
        public T Data { set; get; }

        [JsonPropertyName("show-footer")]
        public bool ShowFooter { get; set; }

        private List<Dictionary<string, object>> footerData;

        [JsonPropertyName("footer-data")]
        public List<Dictionary<string, object>> FooterData
        {
            // Footer rows are returned only while ShowFooter is true, so assigned rows stay hidden
            // until the flag is set; the constructor starts it as false.
            get => ShowFooter ? footerData : null;
            set
            {
                footerData = value;
            }
        }

        public VxeGridResult(T data)
        {
            Data = data;
            ShowFooter = false;
        }
    }

    /// <summary>
    /// Object-typed shorthand used by the ApiResult helpers.
    /// </summary>
    public class VxeGridResult : VxeGridResult<object>
    {
        public VxeGridResult(object data) : base(data)
        {
        }
    }
}
