/*
 * Pins down the decoding helpers of RDMServices.Database that every record constructor depends on:
 * zero-separated string lists, fixed-width zero-terminated fields, and Unix seconds.
 */
using System;
using System.Text;
using RDMServices;
using Xunit;

namespace RDMExporter.Tests
{
    // The byte and time rules in RDMServices.Database that the record classes read through.
    public class DatabaseRulesTests
    {
        [Fact]
        public void GetStringsFromByteArray_SkipsEmptyStringsAndStopsAtTheCountAskedFor()
        {
            byte[] data = Encoding.ASCII.GetBytes("ksnet_site\0\0\0syscat\0ksnet_acme_main\0\0");

            // Runs of zero bytes give no entries. A count larger than the three strings present
            // returns just those three rather than failing.
            Assert.Equal(new[] { "ksnet_site", "syscat" }, Database.GetStringsFromByteArray(data, 2));
            Assert.Equal(new[] { "ksnet_site", "syscat", "ksnet_acme_main" }, Database.GetStringsFromByteArray(data, 10));
        }

        [Fact]
        public void GetStringFromByteArrayStartingFromOffset_StopsAtAZeroByteOrAtMaxWidth()
        {
            byte[] data = Encoding.ASCII.GetBytes("xxDOOR-1\0rest-of-record");

            Assert.Equal("DOOR-1", Database.GetStringFromByteArrayStartingFromOffset(data, 2, 20));
            Assert.Equal("DOO", Database.GetStringFromByteArrayStartingFromOffset(data, 2, 3));
        }

        [Fact]
        public void FromUnixTime_ZeroIsMinValueOtherValuesCountSecondsFrom1970()
        {
            Assert.Equal(DateTime.MinValue, Database.FromUnixTime(0));
            // DateTime equality compares ticks only, so the Kind is checked separately on the next
            // line.
            Assert.Equal(new DateTime(2024, 3, 1, 12, 30, 0), Database.FromUnixTime(1709296200));
            // Unix time counts from midnight UTC, whatever the machine's time zone.
            Assert.Equal(DateTimeKind.Utc, Database.FromUnixTime(1709296200).Kind);
        }
    }
}
