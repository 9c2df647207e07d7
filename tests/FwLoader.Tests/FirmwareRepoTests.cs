/*
 * These tests build FirmwareRepoFactory and FirmwareRepoFinder over MemoryFiles and
 * RecordingDialogs. They check the records read from a catalogue, the records given for ids it
 * does not list, catalogues that must be rejected with XmlException, and how the finder picks a
 * catalogue from the "repos" list or falls back to the open-file dialog.
 */
using System.IO;
using System.Xml;
using FwLoader.Services.FirmwareRepoFinder;
using FwLoader.Services.FirmwareRepository;
using Xunit;

namespace FwLoader.Tests
{
    public class FirmwareRepoTests
    {
        /// <summary>
        /// The catalogue has four modules: two with a CPU, only one of which names a firmware file,
        /// a module without a CPU, and a terminator.
        /// </summary>
        private const string CATALOGUE = @"<firmwares>
  <module><id>00000101</id><description>CPU</description><HasSubModules>true</HasSubModules><mc>cpu.bin</mc></module>
  <module><id>00000102</id><description>CPU without firmware</description></module>
  <module><id>00004001</id><description>No CPU</description><mc>cpu.bin</mc></module>
  <module><id>00008001</id><description>Terminator</description></module>
</firmwares>";

        private readonly MemoryFiles _files = new MemoryFiles();
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();

        public FirmwareRepoTests()
        {
            // The paths are built with Path.Combine, so the names match those the factory builds
            // on any platform.
            _files.Add(Path.Combine("cat", "firmwares.xml"), CATALOGUE);
            _files[Path.Combine("cat", "cpu.bin")] = new byte[] { 1, 2, 3 };
        }

        [Fact]
        public void GoodCatalogueGivesTheRecords()
        {
            var repo = new FirmwareRepoFactory(_files).Create(Path.Combine("cat", "firmwares.xml"));

            // The flags come back as the asserts show: HasSubModules is read from the catalogue,
            // and EepromLock is false for this module.
            var cpu = repo[0x101];
            Assert.Equal(("CPU", true, true, false), (cpu.Description, cpu.HasCPU, cpu.HasSubModules, cpu.EepromLock));
            // The mc name is taken relative to the catalogue's folder.
            Assert.Equal(Path.Combine("cat", "cpu.bin"), cpu.FwFilePath);
            // A module can have a CPU and still no firmware file, shown as an empty path.
            Assert.Equal((true, ""), (repo[0x102].HasCPU, repo[0x102].FwFilePath));
            Assert.Equal((false, false, ""), (repo[0x4001].HasCPU, repo[0x4001].EepromLock, repo[0x4001].FwFilePath));
            Assert.Equal((false, true), (repo[0x8001].HasCPU, repo[0x8001].EepromLock));
            // Ids the catalogue does not list still give a record. 0x999 gets a generated
            // description and neither a CPU nor a lock, while 0x8999 comes back locked, as the
            // listed 0x8001 does.
            Assert.Equal("Неизвестный модуль (ProductId: 0x00000999).", repo[0x999].Description);
            Assert.Equal((false, false), (repo[0x999].HasCPU, repo[0x999].EepromLock));
            Assert.True(repo[0x8999].EepromLock);
        }

        /// <summary>
        /// The three catalogues have, in turn, a duplicate id, an id written as 0x101, and an mc
        /// file that does not exist.
        /// </summary>
        [Theory]
        [InlineData("<module><id>00000101</id><description>A</description></module><module><id>00000101</id><description>B</description></module>")]
        [InlineData("<module><id>0x101</id><description>A</description></module>")]
        [InlineData("<module><id>00000101</id><description>A</description><mc>missing.bin</mc></module>")]
        public void BadCatalogueThrowsXmlException(string modules)
        {
            _files.Add("bad.xml", "<firmwares>" + modules + "</firmwares>");

            Assert.Throws<XmlException>(() => new FirmwareRepoFactory(_files).Create("bad.xml"));
        }

        [Fact]
        public void FinderTakesTheFirstLoadableEntry()
        {
            // The second catalogue differs only in the CPU's description, so
            // repo[0x101].Description shows which catalogue was chosen.
            _files.Add("second.xml", CATALOGUE.Replace("<description>CPU</description>", "<description>second</description>"));
            // The list is the missing file, then the good catalogue, then second.xml, as
            // CRLF-separated lines with a trailing newline.
            _files.Add("repos", "missing.xml\r\n" + Path.Combine("cat", "firmwares.xml") + "\r\nsecond.xml\r\n");

            var repo = new FirmwareRepoFinder(_files, new FirmwareRepoFactory(_files), _dialogs).Repo;

            Assert.Equal("CPU", repo[0x101].Description);
            Assert.Equal(0, _dialogs.OpenDialogs);
            // Exactly one message is shown on the way to the good entry.
            Assert.Single(_dialogs.Messages);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("broken.xml")]
        public void FinderAsksForAFileWhenNoEntryLoads(string repos)
        {
            // For null, no "repos" file exists at all.
            if (repos != null)
                _files.Add("repos", repos);
            // This catalogue has no modules, and the test expects it not to load.
            _files.Add("broken.xml", "<firmwares/>");
            // The dialog answers with the good catalogue, so Repo must come from the chosen file.
            _dialogs.FileToOpen = Path.Combine("cat", "firmwares.xml");

            var repo = new FirmwareRepoFinder(_files, new FirmwareRepoFactory(_files), _dialogs).Repo;

            Assert.Equal(1, _dialogs.OpenDialogs);
            Assert.Equal("CPU", repo[0x101].Description);
        }
    }
}
