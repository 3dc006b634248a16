// The saved values' and the stage assets' own AES format, through Belravio.CryptPlayerPrefs and CryptTextAsset.
using System.IO;
using System.Linq;
using GakeNeko;
using UnityEngine;
using Xunit;
using Prefs = Belravio.CryptPlayerPrefs;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GakeNeko.Tests
{
    /// <summary>
    /// These tests share static state: the save path and the data path are static, and PlayerPrefs
    /// writes one file. The assembly attribute turns off parallel test runs, so a path set by one
    /// test is never seen by a test running at the same time.
    /// </summary>
    public class CryptTests
    {
        public CryptTests()
        {
            // xUnit makes a new instance for each test, so each test saves into its own fresh
            // temporary folder and sees no keys left by another test. MissingKeysGiveTheDefaults
            // depends on this.
            Application.persistentDataPath = Directory.CreateTempSubdirectory("gakeneko-test").FullName;
        }

        [Fact]
        public void EachKindRoundTripsEncryptedUnderAnEncryptedKey()
        {
            Prefs.SetString("s", "ねこの手も借りたい、ねこの手も借りたい");
            Prefs.SetInt("i", -123456);
            Prefs.SetFloat("f", 2.6f);
            Prefs.SetBool("b", true);
            Assert.Equal("ねこの手も借りたい、ねこの手も借りたい", Prefs.GetString("s"));
            Assert.Equal(-123456, Prefs.GetInt("i"));
            Assert.Equal(2.6f, Prefs.GetFloat("f"));
            Assert.True(Prefs.GetBool("b"));
            // The plain key "s" is not in PlayerPrefs, so the value is stored under a key other
            // than the one given.
            Assert.False(PlayerPrefs.HasKey("s"));
            // The saved file must not hold any of the multi-byte text as written, so the value
            // itself is stored encrypted.
            Assert.DoesNotContain("ねこ", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
        }

        [Fact]
        public void ArraysKeepTheirLengthThoughTheDecryptedBufferIsPadded()
        {
            // 3 ints plus the count make 16 bytes, which encrypt to 32: the decrypted buffer carries 16 padding bytes.
            Prefs.SetIntArray("ints", new[] { 5, 6, 7 });
            Prefs.SetFloatArray("floats", new[] { 0.5f, 1.5f });
            Prefs.SetBoolArray("bools", new[] { true, false, true, true, false, true, true, false, true, true, false, true, true });
            Assert.Equal(new[] { 5, 6, 7 }, Prefs.GetIntArray("ints"));
            Assert.Equal(new[] { 0.5f, 1.5f }, Prefs.GetFloatArray("floats"));
            Assert.Equal(new[] { true, false, true, true, false, true, true, false, true, true, false, true, true }, Prefs.GetBoolArray("bools"));
        }

        [Fact]
        public void MissingKeysGiveTheDefaults()
        {
            Assert.Equal("none", Prefs.GetString("nothing", "none"));
            Assert.Equal(7, Prefs.GetInt("nothing", 7));
            Assert.True(Prefs.GetBool("nothing", true));
            // With no stored array, the requested length (2) is filled with the default (9).
            Assert.Equal(new[] { 9, 9 }, Prefs.GetIntArray("nothing", 2, 9));
        }

        [Fact]
        public void EncryptTextAssetWritesACopyThatDecryptsBackToTheMaster()
        {
            // The data path is static and the last test reads the shipped assets from it, so it is
            // put back in finally even if an assertion fails.
            string dataPath = Application.dataPath;
            string temp = Directory.CreateTempSubdirectory("gakeneko-assets").FullName;
            try
            {
                string master = File.ReadAllText(Path.Combine(dataPath, "Resources", "stage_001.json"));
                Directory.CreateDirectory(Path.Combine(temp, "Resources", "Encrypt"));
                // A copy of a real stage under a new name in a temporary Resources tree, so
                // encrypting writes nothing into the real assets.
                File.WriteAllText(Path.Combine(temp, "Resources", "stage_test.json"), master);
                Application.dataPath = temp;

                CryptTextAsset.EncryptTextAsset("stage_test.json");

                byte[] encrypted = File.ReadAllBytes(Path.Combine(temp, "Resources", "Encrypt", "stage_test.bytes"));
                Assert.False(encrypted.SequenceEqual(System.Text.Encoding.UTF8.GetBytes(master)));
                // Decryption takes the path under Resources with no extension, unlike the file
                // name given for encryption.
                Assert.Equal(master, CryptTextAsset.DecryptTextAsset("Encrypt/stage_test"));
            }
            finally
            {
                Application.dataPath = dataPath;
            }
        }

        [Fact]
        public void ShippedStageCopiesMatchTheirMasters()
        {
            // Stages 1 to 50, named stage_001 to stage_050 by D3. A master edited without
            // encrypting it again fails here.
            for (int stageNo = 1; stageNo <= 50; stageNo++)
            {
                string name = string.Format("stage_{0:D3}", stageNo);
                string master = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", name + ".json"));
                Assert.Equal(master, CryptTextAsset.DecryptTextAsset("Encrypt/" + name));
            }
        }
    }
}
