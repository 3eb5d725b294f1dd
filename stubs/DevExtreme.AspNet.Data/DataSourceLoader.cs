// Stand-in for DevExtreme.AspNet.Data (the package is not served): DataSourceLoader.Load applies a grid's
// filter, sort and paging to the collection it is given (through Queryable, so an EF query stays a query),
// and DataSourceLoadOptionsBase binds them from the query string (skip, take, requireTotalCount, and sort and
// filter as JSON: sort=[{"selector":"Email","desc":true}], filter=["Email","contains","x"] or
// [["A","=",1],"and",["B",">",2]], with "!" for negation). Written from the portal API's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using DevExtreme.AspNet.Data.ResponseModel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace DevExtreme.AspNet.Data.ResponseModel
{
    /// <summary>One page of data; totalCount is -1 unless asked for.</summary>
    public class LoadResult
    {
        public IEnumerable data { get; set; }
        public int totalCount { get; set; } = -1;
    }
}

namespace DevExtreme.AspNet.Data
{
    public class SortingInfo
    {
        public string Selector { get; set; }
        public bool Desc { get; set; }
    }

    [ModelBinder(typeof(DataSourceLoadOptionsBinder))]
    public class DataSourceLoadOptionsBase
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequireTotalCount { get; set; }
        public SortingInfo[] Sort { get; set; }
        public IList Filter { get; set; }
    }

    public class DataSourceLoadOptionsBinder : IModelBinder
    {
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            var query = bindingContext.HttpContext.Request.Query;
            var options = new DataSourceLoadOptionsBase();
            if (int.TryParse(query["skip"], out var skip)) options.Skip = skip;
            if (int.TryParse(query["take"], out var take)) options.Take = take;
            if (bool.TryParse(query["requireTotalCount"], out var total)) options.RequireTotalCount = total;
            string sort = query["sort"];
            if (!string.IsNullOrEmpty(sort))
                options.Sort = JsonSerializer.Deserialize<SortingInfo[]>(sort, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            string filter = query["filter"];
            if (!string.IsNullOrEmpty(filter))
                options.Filter = (IList)ToClr(JsonDocument.Parse(filter).RootElement);
            bindingContext.Result = ModelBindingResult.Success(options);
            return Task.CompletedTask;
        }

        private static object ToClr(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToClr).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDecimal();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    public static class DataSourceLoader
    {
        public static LoadResult Load<T>(IEnumerable<T> source, DataSourceLoadOptionsBase options)
        {
            return Load(source.AsQueryable(), options);
        }

        public static LoadResult Load<T>(IQueryable<T> source, DataSourceLoadOptionsBase options)
        {
            options ??= new DataSourceLoadOptionsBase();
            var param = Expression.Parameter(typeof(T), "x");
            IQueryable<T> query = source;
            if (options.Filter != null && options.Filter.Count > 0)
                query = query.Where(Expression.Lambda<Func<T, bool>>(Condition(param, options.Filter), param));

            var result = new LoadResult();
            if (options.RequireTotalCount)
                result.totalCount = query.Count();

            bool first = true;
            foreach (var s in options.Sort ?? Array.Empty<SortingInfo>())
            {
                var key = Expression.Lambda(Member(param, s.Selector), param);
                string method = (first ? "OrderBy" : "ThenBy") + (s.Desc ? "Descending" : "");
                query = (IQueryable<T>)typeof(Queryable).GetMethods()
                    .First(m => m.Name == method && m.GetParameters().Length == 2)
                    .MakeGenericMethod(typeof(T), key.ReturnType)
                    .Invoke(null, new object[] { query, key });
                first = false;
            }

            if (options.Skip > 0) query = query.Skip(options.Skip);
            if (options.Take > 0) query = query.Take(options.Take);
            result.data = query.ToList();
            return result;
        }

        private static Expression Member(Expression param, string selector)
        {
            Expression body = param;
            foreach (var name in selector.Split('.'))
                body = Expression.PropertyOrField(body, name);
            return body;
        }

        // ["field", "op", value] | ["field", value] | [cond, "and"/"or", cond, ...] | ["!", cond]
        private static Expression Condition(ParameterExpression param, IList filter)
        {
            if (filter.Count == 2 && filter[0] as string == "!")
                return Expression.Not(Condition(param, (IList)filter[1]));
            if (filter.Count > 0 && filter[0] is IList)
            {
                Expression all = null;
                bool or = false;
                foreach (var item in filter)
                {
                    if (item is string op) { or = string.Equals(op, "or", StringComparison.OrdinalIgnoreCase); continue; }
                    var cond = Condition(param, (IList)item);
                    all = all == null ? cond : or ? Expression.OrElse(all, cond) : Expression.AndAlso(all, cond);
                }
                return all ?? Expression.Constant(true);
            }

            var field = Member(param, (string)filter[0]);
            string oper = filter.Count == 2 ? "=" : ((string)filter[1]).ToLowerInvariant();
            object raw = filter.Count == 2 ? filter[1] : filter[2];
            if (oper is "contains" or "notcontains" or "startswith" or "endswith")
            {
                var text = field.Type == typeof(string) ? field : Expression.Call(field, typeof(object).GetMethod("ToString"));
                var notNull = Expression.NotEqual(text, Expression.Constant(null, typeof(string)));
                var lower = Expression.Call(text, typeof(string).GetMethod("ToLower", Type.EmptyTypes));
                string name = oper == "notcontains" ? "Contains" : oper switch { "startswith" => "StartsWith", "endswith" => "EndsWith", _ => "Contains" };
                Expression call = Expression.AndAlso(notNull, Expression.Call(lower, typeof(string).GetMethod(name, new[] { typeof(string) }),
                    Expression.Constant(Convert.ToString(raw, CultureInfo.InvariantCulture)?.ToLowerInvariant() ?? string.Empty)));
                return oper == "notcontains" ? Expression.Not(call) : call;
            }

            var value = Expression.Constant(ChangeType(raw, field.Type), field.Type);
            if (field.Type == typeof(string) && oper is ">" or ">=" or "<" or "<=")
            {
                var cmp = Expression.Call(typeof(string).GetMethod("Compare", new[] { typeof(string), typeof(string) }), field, value);
                field = cmp;
                value = Expression.Constant(0);
            }
            return oper switch
            {
                "=" => Expression.Equal(field, value),
                "<>" => Expression.NotEqual(field, value),
                ">" => Expression.GreaterThan(field, value),
                ">=" => Expression.GreaterThanOrEqual(field, value),
                "<" => Expression.LessThan(field, value),
                "<=" => Expression.LessThanOrEqual(field, value),
                _ => throw new NotSupportedException("Filter operation " + oper)
            };
        }

        private static object ChangeType(object raw, Type type)
        {
            if (raw == null) return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(Guid)) return Guid.Parse(raw.ToString());
            if (target == typeof(DateTime)) return DateTime.Parse(raw.ToString(), CultureInfo.InvariantCulture);
            if (target.IsEnum) return Enum.Parse(target, raw.ToString(), true);
            return Convert.ChangeType(raw, target, CultureInfo.InvariantCulture);
        }
    }
}
