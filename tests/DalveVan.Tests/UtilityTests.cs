using System;
using System.IO;
using DalveVan;
using DalveVan.Utility;
using Xunit;

namespace DalveVan.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CsvParserReadsHeadersQuotesAndSkipsBlankLines()
        {
            var table = CsvParser.Parse(new StringReader("Name,,Name\r\n\"a,1\",b,c\r\n\r\nd,\"e \"\"q\"\"\",f\r\n"), true);
            Assert.Equal(new[] { "id", "Name", "Column1", "Column2" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName, table.Columns[3].ColumnName });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("a,1", table.Rows[0]["Name"]);
            Assert.Equal("e \"q\"", table.Rows[1]["Column1"]);
            Assert.Equal("1", table.Rows[1]["id"]);
            Assert.Null(CsvParser.Parse(new StringReader(""), true));
        }

        [Fact]
        public void QrCodeIsAPngDataUri()
        {
            var uri = QrCodeUtil.RenderQrCodeBase64("otpauth://totp/alice?secret=JBSWY3DPEHPK3PXP");
            Assert.StartsWith("data:image/png;base64,", uri);
            var png = Convert.FromBase64String(uri.Substring("data:image/png;base64,".Length));
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, new[] { png[0], png[1], png[2], png[3] });
            Assert.Equal(string.Empty, QrCodeUtil.RenderQrCodeBase64(""));
        }

        [Fact]
        public void ClientIpIsCheckedAgainstCidrAndPrefixLists()
        {
            var list = "10.1.0.0/16\r\n192.168.5.\n";
            Assert.True(Util.ValidateClientIp(list, "10.1.200.7"));
            Assert.True(Util.ValidateClientIp(list, "192.168.5.20:443"));
            Assert.False(Util.ValidateClientIp(list, "10.2.0.1"));
            Assert.False(Util.ValidateClientIp(list, ""));
            Assert.True(Util.ValidateClientIp("2001:db8:\n", "2001:db8::5"));
            Assert.False(Util.ValidateClientIp("2001:db8:\n", "2001:db9::5"));
        }

        [Fact]
        public void DelimitedIdListAndFullNameHelpers()
        {
            Assert.True(Util.IsIntInDelimitedString(" 3, 17 ,42", 17, ','));
            Assert.True(Util.IsIntInDelimitedString("*", 5, ','));
            Assert.False(Util.IsIntInDelimitedString("", 5, ','));
            Assert.Equal("Ann Lee", Util.CreateFullUserName("Ann", "Lee"));
            Assert.Equal("Lee, Ann", Util.CreateFullUserName("Ann", "Lee", ", ", true));
            Assert.Equal(new[] { "a\"b", "c\\" }, Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(Extensions.StringArrayExtensions.GetJson(new[] { "a\"b", "c\\" })));
        }
    }
}
