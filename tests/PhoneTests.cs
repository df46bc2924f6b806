/*
 * Runs the console phone app against a fixed contacts file and typed commands, then checks the
 * printed pages and the rows saved in the isolated store. Each test uses its own group name and
 * calls Run one or more times with it. StoredMembers reads members back by finding the group's
 * index and then filtering contact rows by it. All runs share one store, so a later Run sees rows
 * an earlier Run saved.
 */
using System;
using System.IO;
using System.Linq;
using GroupSMSProMobi;
using PhoneStandIn;
using Xunit;

namespace GroupSMSProMobi.Tests
{
    /// <summary>
    /// Drives the app on the console phone as a user would, then reads the stored rows back.
    /// </summary>
    public class PhoneTests
    {
        /// <summary>
        /// A fresh GUID gives each test process a new folder, so rows stored by earlier runs never
        /// show up.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "phone-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string ContactsFile = Path.Combine(Folder, "contacts.txt");

        static PhoneTests()
        {
            // Every test has its own group, so one isolated store serves them all.
            Environment.SetEnvironmentVariable("ISOSTORE", Path.Combine(Folder, "isostore"));
            Directory.CreateDirectory(Folder);
            // Ann has two numbers, Bob none and Cid one. In the chooser, choice 2 gives Ann 112
            // and choice 3 gives Cid 333, which is what the tests rely on.
            File.WriteAllText(ContactsFile, "Ann\t111\t112\nBob\nCid\t333\n");
        }

        private static string Run(string group, string input)
        {
            StringWriter output = new StringWriter();
            // A null group opens the start page instead of a group page.
            ConsolePhone.Run(ContactsFile, group, new StringReader(input), output);
            return output.ToString();
        }

        private static string LastPage(string output)
        {
            // Each page starts with a "--- " header, so this keeps only the page printed last. It
            // throws if no header was printed.
            return output.Substring(output.LastIndexOf("--- "));
        }

        private static ContactTable[] StoredMembers(string group)
        {
            // First throws if no group row has this name, which fails the test.
            int groupIndex = new GroupDataContext().Rows.First(g => g.GroupName == group).GroupIndex;
            return new ContactDataContext().Rows.Where(c => c.ContactGroupId == groupIndex).ToArray();
        }

        [Fact]
        public void StartPageListsEveryContactWithItsFirstNumber()
        {
            string output = Run(null, "");

            Assert.Contains("--- /Default.xaml", output);
            Assert.Contains("1. DefaultName=Ann, DefaultNumber=111\n", output);
            Assert.Contains("2. DefaultName=Bob, DefaultNumber=空号码\n", output);
            Assert.Contains("3. DefaultName=Cid, DefaultNumber=333\n", output);
        }

        [Fact]
        public void OpenGroupShowsItsNameAndOnlyItsMembers()
        {
            // Two groups are filled so the checks below can show that one group's members don't
            // appear in the other.
            Run("Mine", "tap 添加\n1\n");
            Run("Theirs", "tap 添加\n3\n");

            string page = Run("Theirs", "");
            // After a tombstone, the reopened page must still carry the group name and its member.
            string reopened = LastPage(Run("Theirs", "tombstone\n"));

            Assert.Contains("txtGroupName: Theirs\n", page);
            Assert.Contains("txtGroupName: Theirs\n", reopened);
            Assert.Contains("ContactName=Cid, ContactNumber=333", reopened);
            Assert.Contains("1. ContactIndex=", page);
            Assert.Contains("ContactName=Cid, ContactNumber=333", page);
            Assert.DoesNotContain("ContactName=Ann", page);
            Assert.Contains("app bar: 添加 | 删除 | 完成", page);
        }

        [Fact]
        public void AddSavesTheChosenNumberWithTheGroup()
        {
            // A cancelled chooser adds nothing.
            string output = Run("Add", "tap 添加\ncancel\ntap 添加\n2\n");

            // Ann's second number is listed as item 2, so choosing 2 stores 112, not 111.
            Assert.Contains("2. Ann 112", output);
            Assert.Contains("ContactName=Ann, ContactNumber=112", LastPage(output));
            ContactTable member = Assert.Single(StoredMembers("Add"));
            Assert.Equal("Ann", member.ContactName);
            Assert.Equal("112", member.ContactNumber);
            Assert.NotEqual(0, member.ContactIndex);
            Assert.Contains("ContactName=Ann, ContactNumber=112", Run("Add", ""));
        }

        [Fact]
        public void OkDeletesTheTickedMember()
        {
            // Rows are ticked by their place in the list, and row 1 is Ann because she was added
            // first.
            string output = Run("Delete", "tap 添加\n1\ntap 添加\n3\ntick 1\ntap 删除\nok\n");

            Assert.Contains("[提示] 确定删除群组吗？", output);
            Assert.DoesNotContain("ContactName=Ann", LastPage(output));
            Assert.Equal("Cid", Assert.Single(StoredMembers("Delete")).ContactName);
        }

        [Fact]
        public void CompleteGoesBackAndTheFirstPageClosesTheApp()
        {
            string output = Run("Complete", "tap 完成\ntap 添加\n");

            // Tapping 完成 on the first page closes the app, so the later tap opens no chooser.
            Assert.EndsWith("(the app has closed)\n", output);
            Assert.DoesNotContain("choose a phone number", output);
        }

        #region Rules the jobs rest on
        [Fact]
        public void CancelKeepsTheMember()
        {
            string output = Run("Cancel", "tap 添加\n1\ntick 1\ntap 删除\ncancel\n");

            Assert.Contains("ContactName=Ann", LastPage(output));
            Assert.Single(StoredMembers("Cancel"));
        }

        [Fact]
        public void UntickTakesTheRowOutOfTheSelection()
        {
            string output = Run("Untick", "tap 添加\n1\ntap 添加\n3\ntick 1\ntick 2\nuntick 1\ntap 删除\nok\nok\n");

            // After untick 1 only Cid stays ticked, so exactly one prompt appears and the second
            // ok answers nothing.
            Assert.Single(output.Split('\n'), l => l.StartsWith("[提示]"));
            Assert.Equal("Ann", Assert.Single(StoredMembers("Untick")).ContactName);
        }
        #endregion
    }
}
