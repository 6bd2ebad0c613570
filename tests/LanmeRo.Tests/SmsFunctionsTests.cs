/*
 * Tests smsfunctions against a TestDatabase file: account listing, contact lookup and deletion per
 * user, splitting a message into 140-character parts, and saving, searching and deleting send
 * history. Rows are written directly through TestDatabase.Execute, so each test starts from known
 * contents. The tests check that each query keeps one user's rows apart from another's.
 */
using System.Data.SQLite;
using Xunit;

namespace LanmeRo.Tests
{
    public class SmsFunctionsTests
    {
        /// <summary>
        /// The username is the table's primary key, so saving the same account twice throws.
        /// </summary>
        private static void SaveAccount(TestDatabase db, string username, string password)
        {
            db.Execute("INSERT INTO accountinfo (username, password) VALUES (@name, @password)",
                new SQLiteParameter("@name", username), new SQLiteParameter("@password", password));
        }

        // Add Contact is offered only to saved accounts; the contact book's foreign key needs one.
        private static void AddContact(TestDatabase db, string username, string name, string number)
        {
            // The insert is by position, and the columns are username, contact_name and
            // phone_number in that order.
            db.Execute(@"INSERT INTO contactbook VALUES(@username,@contactname,@contactnumber);",
                new SQLiteParameter("@username", username), new SQLiteParameter("@contactname", name),
                new SQLiteParameter("@contactnumber", number));
        }

        [Fact]
        public void SavedAccountIsListedWithItsPassword()
        {
            using (var db = new TestDatabase())
            {
                SaveAccount(db, "9000000001", "secret");
                var sms = new smsfunctions(db.ConnectionString);

                Assert.Equal(new[] { "9000000001" }, sms.getUsers());
                Assert.Equal("secret", sms.getPassword("9000000001"));
            }
        }

        [Fact]
        public void ContactsAreListedFoundAndDeleted()
        {
            using (var db = new TestDatabase())
            {
                SaveAccount(db, "alice", "a");
                SaveAccount(db, "dave", "d");
                // Dave's rows are interleaved with alice's, and dave also has a Bob Builder, so
                // every lookup and the delete must filter by user as well as by name.
                AddContact(db, "dave", "Bob Builder", "9111111111");
                AddContact(db, "alice", "Bob Builder", "9876543210");
                AddContact(db, "alice", "Carol", "9123456789");
                AddContact(db, "dave", "Eve", "9555555555");
                var sms = new smsfunctions(db.ConnectionString);

                Assert.Equal(new[] { "Bob Builder", "Carol" }, sms.getContacts("alice"));
                // Matching is on substrings: "Build" finds Bob Builder, and "2345" finds
                // 9123456789 and returns its contact's name, Carol.
                Assert.Equal(new[] { "Bob Builder" }, sms.getNames("Build", "alice"));
                Assert.Empty(sms.getNames("Eve", "alice"));
                Assert.Equal(new[] { "Carol" }, sms.getNumbers("2345", "alice"));
                Assert.Equal("9876543210", sms.getPhoneNo("Bob Builder", "alice"));
                // Numbers come back in insertion order for the user, skipping dave's rows in
                // between.
                Assert.Equal(new[] { "9876543210", "9123456789" }, sms.getAllNumbers("alice"));

                sms.DeleteContact("Bob Builder", "alice");

                Assert.Equal(new[] { "Carol" }, sms.getContacts("alice"));
                Assert.Equal(new[] { "Bob Builder", "Eve" }, sms.getContacts("dave"));
            }
        }

        [Fact]
        public void MessageIsCountedAndSplitIn140CharacterParts()
        {
            var sms = new smsfunctions("data source=:memory:");
            var full = new string('a', 140);

            // An empty message still counts as one SMS and splits into one empty part, 140
            // characters fit one part, and a 141st character starts a second part.
            Assert.Equal(1, sms.SmsCounter(""));
            Assert.Equal(new[] { "" }, sms.SMS(""));
            Assert.Equal(1, sms.SmsCounter(full));
            Assert.Equal(new[] { full }, sms.SMS(full));
            Assert.Equal(2, sms.SmsCounter(full + "b"));
            Assert.Equal(new[] { full, "b" }, sms.SMS(full + "b"));
        }

        [Fact]
        public void HistoryIsSavedSearchedAndDeleted()
        {
            using (var db = new TestDatabase())
            {
                SaveAccount(db, "alice", "a");
                AddContact(db, "alice", "Bob", "9876543210");
                var sms = new smsfunctions(db.ConnectionString);

                // The recipient keeps the list form's trailing semicolon, and the date is stored
                // as given text, so the results compare as exact strings.
                sms.saveHistory("alice", "9876543210;", "first", "1/2/2026 10:00:00");
                sms.saveHistory("alice", "9123456789;", "second", "1/3/2026 11:00:00");
                sms.saveHistory("dave", "9876543210;", "other user", "1/4/2026 12:00:00");

                Assert.Equal(new[] { "9876543210;", "9123456789;" }, sms.getRecipent("alice"));
                Assert.Equal(new[] { "1/2/2026 10:00:00", "1/3/2026 11:00:00" }, sms.getSMStime("alice"));
                Assert.Equal(new[] { "first", "second" }, sms.getSMShistory("alice"));
                // Only 9123456789 contains "2345", so only the second message and its time come
                // back.
                Assert.Equal(new[] { "second" }, sms.getSMSfor("alice", "2345"));
                Assert.Equal(new[] { "1/3/2026 11:00:00" }, sms.getSMStimefor("alice", "2345"));
                // The number is looked up in alice's contact book, and 9123456789 has no contact
                // there, so the fixed text is returned.
                Assert.Equal("Bob", sms.getSingleName("9876543210", "alice"));
                Assert.Equal("No Name Available", sms.getSingleName("9123456789", "alice"));

                // Deletion is per user, so dave's history must survive it.
                sms.deleteAllSMS("alice");

                Assert.Empty(sms.getRecipent("alice"));
                Assert.Equal(new[] { "other user" }, sms.getSMShistory("dave"));
            }
        }
    }
}
