/*
 * Unit tests for shared helpers and lower layers: frame building and parsing, BCD and hex
 * conversion, encryption, language lookup, file and error logging with queued upload, each
 * IDataAccess provider, and column captions from DBOperate. Several tests need outside resources.
 * The MySQL and ODBC cases read their connection strings from AUTOTEST_MYSQL and AUTOTEST_ODBC,
 * the upload case reads its output file from AUTOTEST_UPLOADS, and the caption test prepares a
 * database through TestPaths.Database().
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Common;
using DataAccess;
using DBAccessLogic;
using ExceptionHandle;
using JFBottomDLL;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        [Fact]
        public void ServerFrameIsReadBack()
        {
            byte[] frame = new byte[64];
            // Four data bytes give a 17-byte frame. Parsing returns the data length and the RTU ID
            // 0x0102 that was passed in, and a frame one byte short is refused with 0.
            int len = GlobalBaseFun.MakeFrameTranServerCmdToRtu(ref frame, new byte[] { 1, 2, 3, 4 }, 4, 0, 0, 2, 0x0102);
            Assert.Equal(17, len);
            byte[] data = new byte[16];
            int rtuID = 0;
            Assert.Equal(4, GlobalBaseFun.ExplainFrameFromServer(ref data, ref rtuID, frame, len));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { data[0], data[1], data[2], data[3] });
            Assert.Equal(0x0102, rtuID);
            Assert.Equal(0, GlobalBaseFun.ExplainFrameFromServer(ref data, ref rtuID, frame, len - 1));
            // Reusing the buffers with a one-byte frame shows that the length comes from the new
            // frame, not the earlier one.
            len = GlobalBaseFun.MakeFrameTranServerCmdToRtu(ref frame, new byte[] { 9 }, 1, 0, 0, 2, 0x0102);
            Assert.Equal(1, GlobalBaseFun.ExplainFrameFromServer(ref data, ref rtuID, frame, len));
            Assert.Equal(9, data[0]);
        }

        [Fact]
        public void BcdAndHexHelpers()
        {
            // BCD keeps one decimal digit per nibble, so 45 becomes 0x45 and back again.
            Assert.Equal(0x45, GlobalBaseFun.GetBCDFromByte(45));
            Assert.Equal(45, GlobalBaseFun.GetByteFromBCD(0x45));
            Assert.Equal(new byte[] { 0x12, 0xAB }, "12 AB".Str2HexByte());
            // A trailing odd digit becomes a byte of its own, so "123" reads as 0x12, 0x03.
            // byteToHexStr puts a space after every byte, the last one too.
            Assert.Equal(new byte[] { 0x12, 0x03 }, "123".Str2HexByte());
            Assert.Equal("12 AB ", GlobalBaseFun.byteToHexStr(new byte[] { 0x12, 0xAB }));
        }

        [Fact]
        public void FrameFieldsReadBackWhatWasSet()
        {
            MS22 ms = new MS22();
            ms.MSA = 5;
            Assert.Equal(5, ms.MSA);
            // _App_Pier_Home is the enum member directly after _App_System_Center.
            Assert.Equal(AppModuleType._App_System_Center + 1, AppModuleType._App_Pier_Home);
        }

        [Fact]
        public void EncryptRoundTrip()
        {
            // The Chinese text must survive the round trip when the same key is used.
            string secret = DEncrypt.Encrypt("路灯123", "key");
            Assert.NotEqual("路灯123", secret);
            Assert.Equal("路灯123", DEncrypt.Decrypt(secret, "key"));
        }
    }

    public class BottomTests
    {
        [Fact]
        public void UntranslatedLanguageKeepsText()
        {
            // S() returns a shared object, so the language is put back in finally to leave other
            // tests unaffected.
            CMutilLanugae words = CMutilLanugae.S();
            LANUAGESUPPORT was = words.CurrentLanuage;
            words.Init();
            words.CurrentLanuage = LANUAGESUPPORT._Lanuage_German;
            try
            {
                // Text with no German translation comes back unchanged, and the English lookup
                // still reports success with the word itself.
                Assert.Equal("通道配置", words.GetTranslateNameByChinese("通道配置"));
                string text = null;
                Assert.True(words.GetTranslateNameByEnglish("Exit", ref text));
                Assert.Equal("Exit", text);
            }
            finally { words.CurrentLanuage = was; }
        }
    }

    public class ExceptionHandleTests
    {
        [Fact]
        public void TextGoesToBareFileName()
        {
            // A bare file name is resolved against the working directory; the GUID keeps runs from
            // clashing.
            string name = "text-" + Guid.NewGuid().ToString("N") + ".txt";
            new WriteToFile().WriteToTxt("line", name);
            Assert.Equal("line", File.ReadAllText(name).Trim());
            File.Delete(name);
        }

        [Fact]
        public void LoggedErrorReachesLogFile()
        {
            string mark = "db-error-" + Guid.NewGuid();
            WriteToFile.WriteExceptionToFileOnly(EnumErrorType.DatabaseError, mark);
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "Error.log");
            // Opening the file with shared read-write access lets the test read the log while the
            // writer may still hold it open.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains(mark, reader.ReadToEnd());
        }

        [Fact]
        public void QueuedUploadArrivesAtService()
        {
            string mark = "net-error-" + Guid.NewGuid();
            WriteToFile.WriteExceptionToFileAndUpload(EnumErrorType.NetError, mark);
            // The expected entry is UploadError, 4 and the mark, separated by tabs. Waiting 75
            // seconds leaves room beyond the one-minute rest.
            string received = Environment.GetEnvironmentVariable("AUTOTEST_UPLOADS");
            // the upload thread rests a minute whenever it finds the queue empty
            Assert.True(TestPaths.WaitFor(() => File.ReadAllText(received).Contains("UploadError\t4\t" + mark), 75000));
        }
    }

    public class DataAccessTests
    {
        [Theory]
        [InlineData("DataAccess.SQLiteDataAccessFactory")]
        [InlineData("DataAccess.MySqlClientDataAccessFactory")]
        [InlineData("DataAccess.OdbcDataAccessFactory")]
        public void ProviderRunsEveryCall(string factory)
        {
            string conn = factory.Contains("SQLite") ? "Data Source=" + Path.GetTempFileName()
                : Environment.GetEnvironmentVariable(factory.Contains("MySql") ? "AUTOTEST_MYSQL" : "AUTOTEST_ODBC");
            // The factory is found by name in the assembly that defines IDataAccess and is built
            // with its parameterless constructor.
            IDataAccess db = ((IDataAccessFactory)Activator.CreateInstance(typeof(IDataAccess).Assembly.GetType(factory))).GetDataAccess(conn);
            string table = "t_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(db.ConnectServer());
            Assert.True(db.ExeSQL("create table " + table + " (id int primary key, name varchar(20))"));
            Assert.True(db.ExeSQL(new[] { "insert into " + table + " values (1, 'a')", "insert into " + table + " values (2, 'b')" }));
            // The count of 2 afterwards shows that the failed batch kept neither insert, row 3
            // included.
            Assert.False(db.ExeSQL(new[] { "insert into " + table + " values (3, 'c')", "insert into " + table + " values (1, 'dup')" }));
            Assert.Equal("2", db.GetResult("select count(*) from " + table));
            Assert.True(db.IsExist("select * from " + table + " where id = 2"));
            Assert.False(db.IsExist("select * from " + table + " where id = 3"));

            DataTable dt = db.GetTable("select * from " + table + " order by id");
            dt.TableName = table;
            dt.Rows[0]["name"] = "changed";
            dt.Rows.Add(5, "new");
            // A single UpdateDataTable call writes back both the changed row and the added row.
            Assert.True(db.UpdateDataTable(dt));
            Assert.Equal("changed", db.GetResult("select name from " + table + " where id = 1"));
            Assert.Equal("new", db.GetResult("select name from " + table + " where id = 5"));

            // a connection closed under the provider: the batch cannot begin and answers false
            Assert.True(db.ConnectServer());
            ((IDbConnection)typeof(Database).GetField("conn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(db)).Close();
            // The reflection read above relies on each provider deriving from Database.
            Assert.False(db.ExeSQL(new[] { "insert into " + table + " values (9, 'x')" }));
            db.ExeSQL("drop table " + table);
        }
    }

    public class DBAccessLogicTests
    {
        [Fact]
        public void TableDataCarriesCaptions()
        {
            TestPaths.Database();
            DataTable dt = DBOperate.GetTableData("Co_Para_Rtu");
            // RtuName carries a Chinese caption, while HighPwd's caption is just its column name.
            Assert.Equal("终端名称", dt.Columns["RtuName"].Caption);
            Assert.Equal("HighPwd", dt.Columns["HighPwd"].Caption);
        }
    }
}
