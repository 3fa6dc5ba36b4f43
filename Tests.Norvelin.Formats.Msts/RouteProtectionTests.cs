/*
 * Encrypts a small shape file with a fresh random key and checks the lookup rules. Once the plain
 * file is deleted, lookups through its path resolve to the encrypted copy, and the encrypted copy
 * validates under the same key. A file encrypted under a different id also validates. When a plain
 * file reappears, it is preferred again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Norvelin.Formats.Msts;

namespace Tests.Norvelin.Formats.Msts
{
    public class RouteProtectionTests
    {
        [Xunit.Fact]
        public static void EncryptedShapeFallsBackFromPlainReferenceAndAuthenticates()
        {
            string root = Path.Combine(Path.GetTempPath(), "OROLNG.ShapeProtectionTests", Guid.NewGuid().ToString("N"));
            string plain = Path.Combine(root, "model.s");
            string encrypted = plain + ".enc";
            // Each run gets a new 32-byte key.
            byte[] key = RandomNumberGenerator.GetBytes(32);
            try
            {
                Directory.CreateDirectory(root);
                File.WriteAllBytes(plain, new byte[] { 1, 2, 3, 4 });
                RouteProtection.EncryptShapeFile(plain, encrypted, "test-shape-id", key);

                // Removing the plain file is what makes resolution fall back to the ".enc" path.
                File.Delete(plain);
                Xunit.Assert.Equal(encrypted, RouteProtection.ResolveShapeFile(plain));
                Xunit.Assert.True(RouteProtection.ShapeFileExists(plain));
                // There is no assertion here; the test fails only if validation throws.
                RouteProtection.ValidateEncryptedShapeFile(encrypted, key);

                string second = Path.Combine(root, "second.s");
                string secondEncrypted = second + ".enc";
                File.WriteAllBytes(second, new byte[] { 9, 8, 7 });
                // Using a different id with the same key shows that validation does not depend on
                // the first file's id.
                RouteProtection.EncryptShapeFile(second, secondEncrypted, "another-batch-id", key);
                File.Delete(second);
                RouteProtection.ValidateEncryptedShapeFile(secondEncrypted, key);

                // Both files now exist, and the plain one must win.
                File.WriteAllBytes(plain, new byte[] { 5 });
                Xunit.Assert.Equal(plain, RouteProtection.ResolveShapeFile(plain));
            }
            finally
            {
                // The key is zeroed even when an assertion fails.
                CryptographicOperations.ZeroMemory(key);
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }
    }
}
