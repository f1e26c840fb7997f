using System.Collections.Generic;
using System.IO;
using Articles;
using Xunit;

namespace Articles.Tests
{
    public class CsvWriterTests
    {
        [Fact]
        public void SaveWritesHeaderAndRowsQuotingOnlyWhereNeeded()
        {
            string path = Path.GetTempFileName();
            var writer = new CsvWriter(path) { FieldSeparator = ",", Quote = "\"", EscapedQuote = "\"\"" };
            writer.Headers = new List<string> { "title", "url" };
            writer.AddRow(new List<string> { "plain", "a,b" });
            writer.AddRow(new List<string> { "say \"hi\"", " padded" });
            writer.Save();

            string[] lines = File.ReadAllLines(path);
            Assert.Equal(new[] { "title,url", "plain,\"a,b\"", "\"say \"\"hi\"\"\",\" padded\"" }, lines);
        }

        [Fact]
        public void SaveRefusesAnEmptyExportBeforeTouchingTheFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "old");
            var writer = new CsvWriter(path) { Headers = new List<string> { "title" } };

            Assert.Throws<System.InvalidOperationException>(() => writer.Save());
            Assert.Equal("old", File.ReadAllText(path));
        }
    }
}
