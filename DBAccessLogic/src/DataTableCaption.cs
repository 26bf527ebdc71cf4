/*
 * Assigns user-facing column captions to DataTables using an XML file that maps table names to
 * column captions. On first use, ReadXml loads DataTableCaption.xml from the application
 * directory, creating it from an embedded resource if it is missing. It then caches each table
 * element in the shared _ht, keyed by its lower-cased name. Both SetDataTableCaption overloads
 * find the table element, build a column-to-caption map through GetCaption, and set the Caption of
 * each matching column. Matching is case-insensitive, and columns that are not configured keep
 * their existing caption.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Data;

namespace DBAccessLogic
{
    /// <summary>
    /// 为DataTable表格的列设置标题
    /// </summary>
    public sealed class DataTableCaption
    {
        #region 变量
        /// <summary>
        /// Maps lower-cased table name to its XmlNode. It is loaded only while empty, so a
        /// configuration with no tables is read again on every call.
        /// </summary>
        private static Hashtable _ht = new Hashtable();
        #endregion

        #region 方法
        /// <summary>
        /// 读取Xml
        /// </summary>
        private static void ReadXml()
        {
            string filename = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "DataTableCaption.xml";
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the document are not
            // fetched while loading.
            doc.XmlResolver = null;
            //判断文件是否存在
            if (!File.Exists(filename))
            {
                doc.LoadXml(DBAccessLogic.Properties.Resource.DataTableCaption);
                // The embedded default is written to disk, so later runs load the file and can
                // pick up edits made to it.
                doc.Save(filename);
            }
            else
            {
                doc.Load(filename);
            }

            XmlNodeList nodes = doc.SelectNodes("//table");
            foreach (XmlNode node in nodes)
            {
                if (node.Name == "table")
                {
                    // Each table needs a tableName attribute. Hashtable.Add throws if two tables
                    // share a name once lower-cased, for example "Users" and "users".
                    _ht.Add(node.Attributes["tableName"].Value.ToLower(), node);
                }
            }
        }

        /// <summary>
        /// 获取标题   关键词=>英文名   值=>中文名
        /// </summary>
        /// <param name="node">node节点</param>
        /// <returns>标题</returns>
        private static Hashtable GetCaption(XmlNode node)
        {
            Hashtable ht = new Hashtable();
            foreach (XmlNode item in node.ChildNodes)
            {
                //去掉列名中重复名称
                if (!ht.ContainsKey(item.Attributes["columnName"].Value.ToLower()))
                {
                    ht.Add(item.Attributes["columnName"].Value.ToLower(), item.Attributes["caption"].Value);
                }
            }
            return ht;
        }

        /// <summary>
        /// 给DataTable字段设置说明
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DataTable SetDataTableCaption(DataTable dt)
        {
            if (_ht.Count <= 0)
            {
                ReadXml();
            }
            // The lookup uses the table's own TableName, so tables with an empty name are returned
            // unchanged.
            if ((dt != null) && (!string.IsNullOrEmpty(dt.TableName)) && _ht.ContainsKey(dt.TableName.ToLower()))
            {
                //取表标题内容
                XmlNode tb = (XmlNode)_ht[dt.TableName.ToLower()];
                //设置列的标题
                Hashtable cptHt = GetCaption(tb);
                foreach (DataColumn dc in dt.Columns)
                {
                    //要设置的列必须在XML中已经配置，如果没配置此列不具有标题
                    if (cptHt.Contains(dc.ColumnName.ToLower()))
                    {
                        //设置单列的标题
                        dc.Caption = cptHt[dc.ColumnName.ToLower()].ToString();
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 给DataTable字段设置说明
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="tableName">DataTable对应的数据库里的表名</param>
        /// <returns></returns>
        public static DataTable SetDataTableCaption(DataTable dt, string tableName)
        {
            if (_ht.Count <= 0)
            {
                ReadXml();
            }
            if (dt != null)
            {
                // TableName is overwritten even when tableName is null or empty; captions are
                // applied only when the name is non-empty and configured.
                dt.TableName = tableName;
            }
            if ((dt != null) && (!string.IsNullOrEmpty(tableName)) && _ht.ContainsKey(tableName.ToLower()))
            {
                //取表标题内容
                XmlNode tb = (XmlNode)_ht[tableName.ToLower()];
                //设置列的标题
                Hashtable cptHt = GetCaption(tb);
                foreach (DataColumn dc in dt.Columns)
                {
                    //要设置的列必须在XML中已经配置，如果没配置此列不具有标题
                    if (cptHt.Contains(dc.ColumnName.ToLower()))
                    {
                        //设置单列的标题
                        dc.Caption = cptHt[dc.ColumnName.ToLower()].ToString();
                    }
                }
            }
            return dt;
        }
        #endregion
    }
}
