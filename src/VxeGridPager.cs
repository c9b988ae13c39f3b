/*
 * Carries the row total for a paged grid response: the pager result wraps the data with a "page"
 * block that holds the total, serialized as "total", plus a message field.
 */
using System.Text.Json.Serialization;

namespace Evrerel.VxeGrid
{
    public class VxeGridPager
    {
        [JsonPropertyName("total")]
        public int Total { set; get; }

        public VxeGridPager()
        {
            Total = 0;
        }

        public VxeGridPager(int total)
        {
            Total = total;
        }
    }

    public class VxeGridPagerResult<T> : VxeGridResult<T>
    {
        [JsonPropertyName("page")]
        public VxeGridPager Page { set; get; }

        [JsonPropertyName("message")]
        public string Message { set; get; }

        public VxeGridPagerResult(T data, int total = 0) : base(data)
        {
            // A total of zero or less leaves Page null, so no pager block is set.
            if (total > 0)
            {
                Page = new VxeGridPager(total);
            }
        }
    }

    public class VxeGridPagerResult : VxeGridPagerResult<object>
    {
        public VxeGridPagerResult(object data, int total = 0) : base(data, total)
        {
        }
    }
}
