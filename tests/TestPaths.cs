using System;
using System.IO;
using System.Threading;
using DBAccessLogic;

namespace Tests
{
    static class TestPaths
    {
        public static string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));

        public static bool WaitFor(Func<bool> done, int milliseconds)
        {
            for (int waited = 0; waited < milliseconds; waited += 100)
            {
                try { if (done()) return true; } catch (IOException) { }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>An empty dbICM.db for DBOperate, in the test's own folder.</summary>
        public static string FreshDatabase()
        {
            string file = Path.Combine(Path.GetTempPath(), "dbICM-" + Guid.NewGuid().ToString("N") + ".db");
            DBOperate.connString = "Data Source=" + file;
            return file;
        }
    }
}
