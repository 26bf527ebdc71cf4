/*
 * Reads the assembly's embedded DataTableCaption.xml resource and returns its whole text, opening
 * and reading the stream again on every access.
 */
using System.IO;

namespace DBAccessLogic.Properties
{
    /// <summary>
    /// 程序集资源：默认的DataTableCaption.xml
    /// </summary>
    internal class Resource
    {
        internal static string DataTableCaption
        {
            get
            {
                // If no embedded resource has exactly this name, the stream is null and the
                // StreamReader constructor throws.
                using (Stream stream = typeof(Resource).Assembly.GetManifestResourceStream("DBAccessLogic.Properties.DataTableCaption.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
