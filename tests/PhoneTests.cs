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
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "phone-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string ContactsFile = Path.Combine(Folder, "contacts.txt");

        static PhoneTests()
        {
            // Every test has its own group, so one isolated store serves them all.
            Environment.SetEnvironmentVariable("ISOSTORE", Path.Combine(Folder, "isostore"));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(ContactsFile, "Ann\t111\t112\nBob\nCid\t333\n");
        }

        private static string Run(string group, string input)
        {
            StringWriter output = new StringWriter();
            ConsolePhone.Run(ContactsFile, group, new StringReader(input), output);
            return output.ToString();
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
    }
}
