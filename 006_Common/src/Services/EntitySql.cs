/*
 * Builds and runs SQL for entities whose table is named after the class and whose columns are
 * named after the properties, with every value bound as a parameter of the same name. Insert and
 * Update generate the statement text and hand it to Save, which binds each listed column from the
 * model by reflection. Query, Count and Execute take their parameters as alternating name and
 * value pairs, which Open binds. Page and In add to a parameter list that the caller shares
 * between the count and the page query. Only Save and Try catch failures; the other methods let
 * exceptions propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 表名即实体类名、列名即属性名时的增改查，参数名同列名。同步表（SyncEntity）写入时
    /// HaveUpdate=1（待上传）、LastUpdateTime=当前时间，新增行 DataStatus=0。写入失败记日志并返回 false。
    /// </summary>
    internal static class EntitySql
    {
        /// <summary>插入 columns 列</summary>
        public static bool Insert(object model, string columns)
        {
            // The sync values are literals rather than parameters, so Save binds only the caller's
            // columns.
            string sync = model is SyncEntity ? ",HaveUpdate,LastUpdateTime,DataStatus" : "";
            // With columns "A,B" on a class T that is not a sync entity, this gives "insert into
            // T(A,B) values(@A,@B)". On a sync entity it gives "insert into
            // T(A,B,HaveUpdate,LastUpdateTime,DataStatus) values(@A,@B,1,now(),0)".
            return Save(model, columns, "insert into " + model.GetType().Name + "(" + columns + sync + ") values(@"
                + columns.Replace(",", ",@") + (sync.Length > 0 ? ",1,now(),0" : "") + ")");
        }

        /// <summary>按键列 key 更新 columns 列（同步表同时恢复 DataStatus=0）</summary>
        public static bool Update(object model, string key, string columns)
        {
            // The key is added to the bound columns. For example, key "ID" with columns "A,B" on T
            // gives "update T set A=@A,B=@B where ID=@ID", plus the sync assignments when the
            // model is a SyncEntity.
            return Save(model, columns + "," + key, "update " + model.GetType().Name + " set "
                + string.Join(",", columns.Split(',').Select(c => c + "=@" + c))
                + (model is SyncEntity ? ",HaveUpdate=1,LastUpdateTime=now(),DataStatus=0" : "") + " where " + key + "=@" + key);
        }

        /// <summary>先按键更新，没有该行再插入</summary>
        public static bool Upsert(object model, string key, string columns)
        {
            // Update returns false both when no row matched and when it threw and was logged, so
            // either case leads to an insert. The key is placed first among the inserted columns.
            return Update(model, key, columns) || Insert(model, key + "," + columns);
        }

        private static bool Save(object model, string columns, string sql)
        {
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (string c in columns.Split(','))
                    {
                        // Each name must match a public property exactly. Otherwise GetProperty
                        // gives null, the resulting exception is caught below, and the save
                        // returns false.
                        object value = model.GetType().GetProperty(c).GetValue(model, null);
                        // An unset DateTime (MinValue) is bound as NULL.
                        db.AddParameter(c, value is DateTime && (DateTime)value == DateTime.MinValue ? DBNull.Value : value);
                    }
                    // The method reports success only when at least one row changed.
                    return db.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("保存" + model.GetType().Name + "失败", ex);
                return false;
            }
        }

        /// <summary>执行一条语句，返回影响行数；parameters 依次为 名,值,名,值…</summary>
        public static int Execute(string sql, params object[] parameters)
        {
            using (DbOperator db = Open(parameters))
            {
                return db.ExecuteNonQuery(sql);
            }
        }

        /// <summary>查询第一行第一列的整数（计数）</summary>
        public static int Count(string sql, params object[] parameters)
        {
            using (DbOperator db = Open(parameters))
            {
                // A null scalar counts as 0.
                return Convert.ToInt32(db.ExecuteScalar(sql) ?? 0);
            }
        }

        /// <summary>查询所有行</summary>
        public static List<T> Query<T>(string sql, params object[] parameters) where T : new()
        {
            List<T> list = new List<T>();
            using (DbOperator db = Open(parameters))
            using (DbDataReader dr = db.ExecuteReader(sql))
            {
                while (dr.Read()) list.Add(DataReaderToModel<T>.ToModel(dr));
            }
            return list;
        }

        /// <summary>第 currentPage 页（每页 pageSize 行）与符合条件的总行数；from 为 from…where 部分</summary>
        public static List<T> Page<T>(string columns, string from, string orderBy, int pageSize, int currentPage, out int total, List<object> parameters) where T : new()
        {
            // The total is counted with the caller's parameters before the paging pair is added,
            // so it covers every match, not just one page.
            total = Count("select count(1) " + from, parameters.ToArray());
            // For example, page 3 of 20 gives PageStart 40; page 0 or below clamps to 0. This adds
            // to the caller's own list.
            parameters.AddRange(new object[] { "PageStart", Math.Max(0, (currentPage - 1) * pageSize), "PageSize", Math.Max(0, pageSize) });
            return Query<T>("select " + columns + " " + from + " order by " + orderBy + " limit @PageStart,@PageSize", parameters.ToArray());
        }

        /// <summary>" and column in (@name0,@name1…)" for the non-empty values, or "" when there is none</summary>
        public static string In(string column, string name, IEnumerable<string> values, List<object> parameters)
        {
            List<string> names = new List<string>();
            // A null sequence yields nothing, and empty values are skipped without leaving gaps.
            // For example, values "a", "", "b" with name P give " and col in (@P0,@P1)" with P0=a
            // and P1=b.
            foreach (string value in (values ?? new string[0]).Where(v => !string.IsNullOrEmpty(v)))
            {
                names.Add("@" + name + names.Count);
                parameters.AddRange(new object[] { name + (names.Count - 1), value });
            }
            return names.Count == 0 ? "" : " and " + column + " in (" + string.Join(",", names) + ")";
        }

        /// <summary>query 的结果；出错时返回 failed，原因写入 errorMsg</summary>
        public static T Try<T>(Func<T> query, T failed, ref string errorMsg)
        {
            try
            {
                return query();
            }
            catch (Exception ex)
            {
                // The exception is swallowed here; only its message reaches the caller.
                errorMsg = ex.Message;
                return failed;
            }
        }

        /// <summary>查询第一行，没有返回 null</summary>
        public static T QueryFirst<T>(string sql, params object[] parameters) where T : class, new()
        {
            // " limit 1" is appended to the text, so the sql passed in must not already end in a
            // limit or order clause meant to come after it.
            return Query<T>(sql + " limit 1", parameters).FirstOrDefault();
        }

        public static DbOperator Open(object[] parameters)
        {
            // The caller owns the returned operator and must dispose it.
            DbOperator db = ConnectionManager.CreateReadConnection();
            // Parameters are read two at a time, so an unpaired trailing name is ignored.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                db.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            return db;
        }
    }
}
