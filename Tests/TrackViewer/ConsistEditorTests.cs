/*
 * Exercises the track viewer's consist editing against the test install: new and loaded consists
 * are saved and read back with ConsistFile, the vehicle catalogue index is built and reloaded, ACE
 * and DDS textures are decoded into pixels, and a vehicle picture is drawn. All files it writes go
 * to a per-test temp folder that Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using NORVELIN.TrackViewer.ActivityEditing;
using Norvelin.Formats.Msts;
using Xunit;

namespace Tests.TrackViewer
{
    /// <summary>The consist editor's back end on the test install folder Data/Route.</summary>
    public class ConsistEditorTests : IDisposable
    {
        static readonly string Car = Path.Combine(RouteFilesTests.Install, "TRAINS", "TRAINSET", "TESTCAR");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own uniquely named
        /// folder, created when the field is initialised.
        /// </summary>
        readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "con-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(temp, true);
        }

        /// <summary>
        /// Pixels become eight-digit lowercase hex, separated by spaces, so whole images compare as
        /// one string.
        /// </summary>
        static string Hex(EvolutionTextureImage image)
        {
            return string.Join(" ", image.Pixels.Select(p => p.ToString("x8")));
        }

        [Fact]
        public void NewConsistSavesAndReadsBack()
        {
            var document = ConsistEditorDocument.Create();
            document.Name = "My train";
            document.Vehicles.Add(new EditableConsistVehicle { FileName = "TESTENG", Folder = "TESTCAR", IsEngine = true });
            document.Vehicles.Add(new EditableConsistVehicle { FileName = "TESTWAG", Folder = "TESTCAR", Flip = true });
            document.SetMaxVelocityKmH(100);
            string path = Path.Combine(temp, "NEWCON.con");
            document.Save(path);
            // The second save finds the file already there; the expected string ends with True for
            // its .bak.
            document.Save(path);
            var consist = new ConsistFile(path);
            // 100 km/h is stored as 100 / 3.6 ≈ 27.77778 m/s. Each vehicle reads back its name,
            // folder, engine flag, flip and a UiD counting from 0 in list order.
            Assert.Equal("My train 27.77778 TESTENG TESTCAR True False 0,TESTWAG TESTCAR False True 1 True", string.Join(" ", consist.Name, consist.Train.TrainCfg.MaxVelocity.A,
                string.Join(",", consist.Train.TrainCfg.WagonList.Select(v => string.Join(" ", v.Name, v.Folder, v.IsEngine, v.Flip, v.UiD))), File.Exists(path + ".bak")));
        }

        [Fact]
        public void EditingOneVehicleKeepsTheRestOfTheText()
        {
            string path = Path.Combine(temp, "TESTCON.con");
            File.Copy(Path.Combine(RouteFilesTests.Install, "TRAINS", "CONSISTS", "TESTCON.con"), path);
            string original = File.ReadAllText(path);
            var document = ConsistEditorDocument.Load(path);
            // An engine is replaced only by an engine.
            Assert.Throws<InvalidOperationException>(() => document.ReplaceVehicle(0, "NEWWAG", "TESTCAR", false));
            document.ReplaceVehicle(1, "NEWWAG", "TESTCAR", false);
            document.SetMaxVelocityKmH(100);
            document.Save(path);
            Func<string, string> words = text => Regex.Replace(text, @"\s+", " ");
            // With whitespace collapsed, the saved file must equal the original apart from three
            // edits: Serial goes from 1 to 2, the speed becomes 27.77778 and TESTWAG becomes
            // NEWWAG.
            Assert.Equal(words(original.Replace("Serial ( 1 )", "Serial ( 2 )").Replace("33.3", "27.77778").Replace("TESTWAG", "NEWWAG")), words(File.ReadAllText(path)));
        }

        [Fact]
        public void CatalogueIndexFindsVehiclesWithSizes()
        {
            // Only the .eng and .wag files of the folder end in "g".
            ConsistVehicleMetadata.CompleteIndex(RouteFilesTests.Install, Directory.GetFiles(Car).Where(f => f.EndsWith("g")),
                new Dictionary<string, ConsistVehicleMetadata.Summary>(), null, CancellationToken.None, null);
            // The index built from the two files is read back from the install folder.
            var index = ConsistVehicleMetadata.LoadIndex(RouteFilesTests.Install);
            // Entries are sorted by path; each shows file name, display name, length in metres,
            // mass in tonnes and type id.
            Assert.Equal("TESTENG.eng Test engine 18 80 4,TESTWAG.wag TESTWAG 20 40 2", string.Join(",", index.OrderBy(e => e.Key)
                .Select(e => string.Join(" ", Path.GetFileName(e.Key), e.Value.Name, e.Value.LengthM, e.Value.MassT, e.Value.TypeId))));
        }

        [Fact]
        public void AceDecodesPlainAndCompressed()
        {
            string path = Path.Combine(Car, "TESTCAR.ace"), packed = Path.Combine(temp, "PACKED.ace");
            byte[] ace = File.ReadAllBytes(path);
            using (var file = File.Create(packed))
            {
                file.Write(Encoding.ASCII.GetBytes("SIMISA@F\0\0\0\0@@@@\x78\x9c"), 0, 18);
                // The packed file is a fixed 18-byte prefix followed by the deflated body of the
                // plain file past its first 16 bytes, so both loads must give the same pixels.
                using (var zip = new DeflateStream(file, CompressionMode.Compress)) zip.Write(ace, 16, ace.Length - 16);
            }
            var image = EvolutionTextureImage.Load(path);
            // The plain image is 2 by 2 with one alpha bit.
            Assert.Equal("2 2 1 ffff0000 0000ff00 ff0000ff ffc96533", string.Join(" ", image.Width, image.Height, image.AlphaBits, Hex(image)));
            Assert.Equal(Hex(image), Hex(EvolutionTextureImage.Load(packed)));
        }

        [Fact]
        public void DdsDecodesDxt5()
        {
            var dds = new byte[144];
            Encoding.ASCII.GetBytes("DDS ").CopyTo(dds, 0);
            // Offsets 12 and 16 hold the height and width of 4, and the flag at 80 makes the code
            // at 84 name the format. The one 16-byte block follows the 128 bytes of magic and
            // header.
            dds[12] = dds[16] = dds[80] = 4;
            Encoding.ASCII.GetBytes("DXT5").CopyTo(dds, 84);
            // Alphas 255, 0, 6/7 of 255; colours red, blue and two thirds between them.
            new byte[] { 255, 0, 0x88, 0, 0, 0, 0, 0, 0, 0xf8, 0x1f, 0, 0xe4, 0, 0, 0 }.CopyTo(dds, 128);
            string path = Path.Combine(temp, "T.dds");
            File.WriteAllBytes(path, dds);
            var image = EvolutionTextureImage.Load(path);
            // The first 44 characters hold five pixels: 8 hex digits each plus four spaces.
            Assert.Equal("4 4 8 ffff0000 000000ff daaa0055 ff5500aa ffff0000", string.Join(" ", image.Width, image.Height, image.AlphaBits, Hex(image).Substring(0, 44)));
        }

        [Fact]
        public void PictureIsDrawnForTestVehicle()
        {
            // Cached pictures land in the test's temp folder. The 16 by 93 picture shows the
            // texture colour on the triangle, and its corner pixel stays fully transparent.
            EvolutionVehiclePictures.CacheFolder = temp;
            // The wagon's shape is one textured triangle, 1 m long and 2 m high, seen from the side.
            using (var picture = EvolutionVehiclePictures.Get(ConsistVehicleMetadata.Read(Path.Combine(Car, "TESTWAG.wag")).ToPictureModel()))
                Assert.Equal("16 93 ffa45229 0", string.Join(" ", picture.Width, picture.Height, picture.GetPixel(12, 80).ToArgb().ToString("x8"), picture.GetPixel(1, 1).A));
        }
    }
}
