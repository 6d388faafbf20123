using System.Data;
using MitaDex;
using Xunit;

namespace Tests.DataModel
{
	public class GlobalTests
	{
		[Fact]
		public void A_rowversion_timestamp_reads_as_the_number_the_next_update_asks_from()
		{
			var info = new DataTable("Info");
			info.Columns.Add("Modified", typeof(byte[]));
			info.Rows.Add(new object[] { new byte[] { 0, 0, 0, 0, 0, 0, 0x07, 0xD1 } });

			Assert.Equal(2001UL, Global.DBULong(Global.FirstField(info, "Modified")));
			Assert.Equal(0UL, Global.DBULong(Global.FirstField(info, "Missing")));
		}

		[Fact]
		public void FirstField_takes_the_first_of_the_alternative_columns_the_table_has()
		{
			var data = new DataSet();
			var application = data.Tables.Add("Application");
			application.Columns.Add("Timestamp", typeof(string));
			application.Rows.Add("42");

			Assert.Equal(42UL, Global.FirstField(data, "Application", "TimestampStructure", "Timestamp").DBULong());
			Assert.Null(Global.FirstField(data, "Version", "Timestamp"));
		}

		[Fact]
		public void Setting_texts_read_as_flags_and_numbers_whatever_their_case_or_absence()
		{
			Assert.True("True".DBBool());
			Assert.True("1".DBBool());
			Assert.False("false".DBBool());
			Assert.False(((object)null).DBBool());
			Assert.Equal(0, "abc".DBInt());
			Assert.Equal(3, "3".DBInt());
			Assert.Equal(string.Empty, System.DBNull.Value.DBString());
		}

		[Fact]
		public void An_ip_address_text_is_told_from_a_name()
		{
			Assert.True(A.TextConvert.IsIpAddress("192.168.1.10"));
			Assert.False(A.TextConvert.IsIpAddress("example.org"));
		}

		// Data model job: a web address that already has its scheme keeps it when normalized.
		[Fact]
		public void A_web_address_with_its_scheme_is_not_given_a_second_one()
		{
			Assert.True(A.TextConvert.TryGetUri("http://www.example.org", out string result));
			Assert.Equal("http://www.example.org/", result);
		}
	}
}
