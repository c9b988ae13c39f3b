/*
 * Turns queries into grid responses through two paths: projection, which builds a Dynamic LINQ
 * "new {...}" string from field paths that are first checked by reflection, and paging, which
 * either returns the whole query or skips to one page and adds the total row count. Every paging
 * helper treats a page size of zero as no paging. The overloads that take a nullable VxePagerQuery
 * pass zero for a null model and forward to the int overloads. Results are wrapped in
 * VxeGridResult or VxeGridPagerResult, and the ApiResult variants wrap those again in a successful
 * ApiResult.
 */
using System.Dynamic;
using System.Reflection;
using System.Linq.Dynamic.Core;
using Evrerel.Models.API;

namespace Evrerel.VxeGrid
{
    public static class VxeExtensions
    {
        public static IQueryable Select(this IQueryable source, List<VxeExportField> fields)
        {
            // A null or empty field list returns the source unchanged, so no projection is
            // applied.
            if (fields == null || fields.Count == 0) return source;
            // Each field path is checked before it is joined; for example, the fields Id and
            // Customer.Name give "new {Id,Customer.Name}", which Dynamic LINQ parses into an
            // anonymous-type projection.
            var str = $"new {{{string.Join(",", fields.Select(f => CheckMemberPath(source.ElementType, f.Field)))}}}";
            return source.Select(str);
        }

        public static IQueryable Select<T>(this IQueryable<T> source, List<VxeExportField> fields)
        {
            if (fields == null || fields.Count == 0) return source;
            var str = $"new {{{string.Join(",", fields.Select(f => CheckMemberPath(source.ElementType, f.Field)))}}}";
            return source.Select(str);
        }

        private static string CheckMemberPath(Type elementType, string field)
        {
            // Walks the dotted path one segment at a time and carries each member's type forward;
            // for example, Customer.Name on an order type resolves Customer and then looks up Name
            // on Customer's type.
            var type = elementType;
            foreach (var part in (field ?? string.Empty).Split('.'))
            {
                // The lookup ignores case and covers only public instance members, so a path can
                // match a member whose case differs.
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                // Empty segments, which come from a null field, a leading or trailing dot, or
                // "a..b", skip the lookup and end in the exception below.
                var property = part.Length == 0 ? null : type.GetProperty(part, flags);
                // Indexed properties are not accepted as path segments, so they fall through to
                // the field lookup.
                var member = property != null && property.GetIndexParameters().Length == 0 ? property : null;
                if (member != null)
                {
                    type = member.PropertyType;
                    continue;
                }
                var fieldInfo = part.Length == 0 ? null : type.GetField(part, flags);
                if (fieldInfo == null)
                {
                    // An unknown member stops the projection while the string is being joined,
                    // before any query is built.
                    throw new ArgumentException($"Unknown field '{field}' for type '{elementType.Name}'.", nameof(field));
                }
                type = fieldInfo.FieldType;
            }
            // The path is returned exactly as it was passed in, not in the matched member's
            // casing.
            return field!;
        }

        /// <summary>
        /// 已作废，使用ToVxeApiResult
        /// </summary>
        [Obsolete("已作废，使用ToVxeApiResult")]
        public static ApiResult Query(this VxePagerQuery model, Func<VxeQuery, IQueryable> queryFunction)
        {
            // The skip count is (page - 1) * rows; for example, page 3 with 20 rows skips 40 and
            // takes 20.
            var rows = model.PageSize;
            var page = model.CurrentPage;
            var startRows = (page - 1) * rows;
            var queryModel = queryFunction(model);
            // The page query is only composed here and runs only in the paged branch below.
            var pageQuery = queryModel.Skip(startRows).Take(rows);
            if (rows == 0)
            {
                // A page size of zero returns every row of the query as a materialized dynamic
                // list, with no pager block.
                return new ApiResult(true, new VxeGridResult(queryModel.ToDynamicList()), null, 0);
            }
            // The total comes from counting the unpaged query, so it counts all matching rows, not
            // just the page.
            return new ApiResult(true, new VxeGridPagerResult(pageQuery.ToDynamicList(), queryModel.Count()), null, 0);
        }

        /// <summary>
        /// 已作废，使用ToVxeApiResult
        /// </summary>
        [Obsolete("已作废，使用ToVxeApiResult")]
        public static ApiResult Query<T>(this VxePagerQuery model, Func<VxeQuery, IQueryable<T>> queryFunction)
        {
            var rows = model.PageSize;
            var page = model.CurrentPage;
            var startRows = (page - 1) * rows;
            var queryModel = queryFunction(model);
            var pageQuery = queryModel.Skip(startRows).Take(rows);
            if (rows == 0)
            {
                // Unlike the untyped overload, the query is handed to the result without being
                // materialized here.
                return new ApiResult(true, new VxeGridResult(queryModel), null, 0);
            }
            return new ApiResult(true, new VxeGridPagerResult(pageQuery, queryModel.Count()), null, 0);
        }

        /// <summary>
        /// 已作废，使用ToVxeApiResult
        /// </summary>
        [Obsolete("已作废，使用ToVxeApiResult")]
        public static async Task<ApiResult> QueryAsync(this VxePagerQuery model, Func<VxeQuery, IQueryable> queryFunction)
        {
            var rows = model.PageSize;
            var page = model.CurrentPage;
            var startRows = (page - 1) * rows;
            var queryModel = queryFunction(model);
            var pageQuery = queryModel.Skip(startRows).Take(rows);
            if (rows == 0)
            {
                return new ApiResult(true, new VxeGridResult(await queryModel.ToDynamicListAsync()), null, 0);
            }
            // Only the row list is read asynchronously; the total count runs synchronously.
            return new ApiResult(true, new VxeGridPagerResult(await pageQuery.ToDynamicListAsync(), queryModel.Count()), null, 0);
        }

        /// <summary>
        /// Vxe异步查询（带分页）
        /// </summary>
        public static async Task<ApiResult> ToVxeApiResultAsync(this IQueryable query, int currentPage = 0, int pageSize = 0)
        {
            if (pageSize == 0)
            {
                // A page size of zero skips paging and returns all rows; currentPage is then
                // ignored.
                return new ApiResult(true, new VxeGridResult(await query.ToDynamicListAsync()), null, 0);
            }
            var startRows = (currentPage - 1) * pageSize;
            var pageQuery = query.Skip(startRows).Take(pageSize);
            return new ApiResult(true, new VxeGridPagerResult(await pageQuery.ToDynamicListAsync(), query.Count()), null, 0);
        }

        /// <summary>
        /// Vxe异步查询（带分页）
        /// </summary>
        public static Task<ApiResult> ToVxeApiResultAsync(this IQueryable query, VxePagerQuery? model)
        {
            // A null model gives zero for both values, which selects the unpaged branch.
            return query.ToVxeApiResultAsync(model?.CurrentPage ?? 0, model?.PageSize ?? 0);
        }

        /// <summary>
        /// Vxe查询（带分页）
        /// </summary>
        public static ApiResult ToVxeApiResult<T>(this IQueryable<T> query, int currentPage = 0, int pageSize = 0)
        {
            if (pageSize == 0)
            {
                return new ApiResult(true, new VxeGridResult(query), null, 0);
            }
            var startRows = (currentPage - 1) * pageSize;
            var pageQuery = query.Skip(startRows).Take(pageSize);
            return new ApiResult(true, new VxeGridPagerResult(pageQuery, query.Count()), null, 0);
        }

        /// <summary>
        /// Vxe查询（带分页）
        /// </summary>
        public static ApiResult ToVxeApiResult<T>(this IEnumerable<T> query, int currentPage = 0, int pageSize = 0)
        {
            if (pageSize == 0)
            {
                return new ApiResult(true, new VxeGridResult(query), null, 0);
            }
            var startRows = (currentPage - 1) * pageSize;
            var pageQuery = query.Skip(startRows).Take(pageSize);
            // Counting an IEnumerable enumerates the full source again, separately from the paged
            // sequence.
            return new ApiResult(true, new VxeGridPagerResult(pageQuery, query.Count()), null, 0);
        }

        /// <summary>
        /// Vxe查询（带分页）
        /// </summary>
        public static ApiResult ToVxeApiResult<T>(this IEnumerable<T> query, VxePagerQuery? model)
        {
            return query.ToVxeApiResult(model?.CurrentPage ?? 0, model?.PageSize ?? 0);
        }

        /// <summary>
        /// Vxe查询（带分页）
        /// </summary>
        public static IVxeGridResult<IQueryable> ToVxeGridResult(this IQueryable query, int currentPage = 0, int pageSize = 0)
        {
            if (pageSize == 0)
            {
                return new VxeGridResult<IQueryable>(query);
            }
            var startRows = (currentPage - 1) * pageSize;
            var pageQuery = query.Skip(startRows).Take(pageSize);
            // The paged query stays unexecuted in the result; only the count runs immediately.
            return new VxeGridPagerResult<IQueryable>(pageQuery, query.Count());
        }

        /// <summary>
        /// Vxe查询（带分页）
        /// </summary>
        public static IVxeGridResult<IQueryable> ToVxeGridResult(this IQueryable query, VxePagerQuery? model)
        {
            return query.ToVxeGridResult(model?.CurrentPage ?? 0, model?.PageSize ?? 0);
        }

        /// <summary>
        /// Vxe查询（带分页）
        /// </summary>
        public static IVxeGridResult<IQueryable<T>> ToVxeGridResult<T>(this IQueryable<T> query, int currentPage = 0, int pageSize = 0)
        {
            if (pageSize == 0)
            {
                return new VxeGridResult<IQueryable<T>>(query);
            }
            var startRows = (currentPage - 1) * pageSize;
            var pageQuery = query.Skip(startRows).Take(pageSize);
            return new VxeGridPagerResult<IQueryable<T>>(pageQuery, query.Count());
        }
    }
}
