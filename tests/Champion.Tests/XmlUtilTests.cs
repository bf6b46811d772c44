/*
 * Round-trips a small container through XmlUtil's own Serialize. It is first written as plain XML
 * and read back, then written with a key, so the file's text hides the name and DecryptDeserialize
 * with the same key restores it. A file that was never written reads as null.
 */
using System;
using System.IO;
using Xunit;

namespace Champion.Tests
{
    public class XmlUtilTests
    {
        public class SampleContainer
        {
            public string Name;
            public int[] Values;
        }

        [Fact]
        public void ReadsPlainAndKeyedFilesWrittenByItsOwnSerialize()
        {
            // A fresh directory under the temp path on each run, so no earlier run's files can be
            // read.
            string dir = Path.Combine(Path.GetTempPath(), "xmlutil-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var sample = new SampleContainer { Name = "plain", Values = new[] { 3, 5 } };

            string plain = Path.Combine(dir, "plain.xml");
            XmlUtil.Serialize(plain, sample);
            var read = (SampleContainer)XmlUtil.Deserialize(typeof(SampleContainer), plain);
            Assert.Equal("plain", read.Name);
            Assert.Equal(new[] { 3, 5 }, read.Values);
            // Deserialize also keeps what it read as the container for that type.
            Assert.Same(read, XmlUtil.GetContainer(typeof(SampleContainer)));

            string keyed = Path.Combine(dir, "keyed.bytes");
            sample.Name = "keyed";
            XmlUtil.Serialize(keyed, sample, "k3y4t3st");
            Assert.DoesNotContain("keyed", File.ReadAllText(keyed));
            Assert.Equal("keyed", ((SampleContainer)XmlUtil.DecryptDeserialize(typeof(SampleContainer), keyed, "k3y4t3st")).Name);

            // A missing path gives null rather than an exception.
            Assert.Null(XmlUtil.Deserialize(typeof(SampleContainer), Path.Combine(dir, "absent.xml")));
        }
    }
}
