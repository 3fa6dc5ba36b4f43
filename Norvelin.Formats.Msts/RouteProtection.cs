/*
 * Finds, writes and checks encrypted copies of shape files. ResolveShapeFile and ShapeFileExists
 * choose between the plain file and its ".enc" companion. EncryptShapeFile writes the header, the
 * cipher text and then the tag. ValidateEncryptedShapeFile checks the same steps in order: length,
 * magic, version, header, tag, and finally decryption. Both sides get their AES and HMAC keys from
 * the caller's key through DeriveKey, so the same key must be passed to each.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Norvelin.Formats.Msts
{
    /// <summary>
    /// Protected route shapes: a shape may ship as an encrypted, authenticated copy beside its plain
    /// name ("model.s.enc"). The copy is AES-256-CBC with an HMAC-SHA256 over everything before the
    /// tag; the key is always the caller's and is never made or stored here.
    /// Layout: magic "NVSE", version byte, id length (int32), id (UTF-8), IV (16), cipher text,
    /// tag (32).
    /// </summary>
    public static class RouteProtection
    {
        static readonly byte[] Magic = Encoding.ASCII.GetBytes("NVSE");
        const byte Version = 1;
        const int IVSize = 16;
        const int TagSize = 32;

        public static string ResolveShapeFile(string path)
        {
            // The plain file wins when both exist. When neither exists, the plain path is
            // returned, so a later open fails on the name the caller gave.
            if (File.Exists(path))
                return path;
            var encrypted = path + ".enc";
            return File.Exists(encrypted) ? encrypted : path;
        }

        public static bool ShapeFileExists(string path)
        {
            return File.Exists(path) || File.Exists(path + ".enc");
        }

        public static void EncryptShapeFile(string plainPath, string encryptedPath, string id, byte[] key)
        {
            var plain = File.ReadAllBytes(plainPath);
            var idBytes = Encoding.UTF8.GetBytes(id ?? "");
            using (var aes = Aes.Create())
            using (var body = new MemoryStream())
            {
                // DeriveKey returns 32 bytes, which makes this AES-256. The default Aes mode is
                // CBC with PKCS7 padding, and the decryptor in validation uses the same defaults.
                aes.Key = DeriveKey(key, "enc");
                // Each file gets a fresh random IV, which is stored in the header so validation
                // can read it back.
                aes.GenerateIV();
                var writer = new BinaryWriter(body);
                writer.Write(Magic);
                writer.Write(Version);
                writer.Write(idBytes.Length);
                writer.Write(idBytes);
                writer.Write(aes.IV);
                using (var encryptor = aes.CreateEncryptor())
                    writer.Write(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                // Flushing before ToArray puts every written byte into the buffer that the tag
                // covers.
                writer.Flush();
                var data = body.ToArray();
                using (var hmac = new HMACSHA256(DeriveKey(key, "mac")))
                {
                    // The tag covers everything from the magic through the cipher text. It is
                    // appended last, so it is always the file's final 32 bytes.
                    var tag = hmac.ComputeHash(data);
                    using (var file = File.Create(encryptedPath))
                    {
                        file.Write(data, 0, data.Length);
                        file.Write(tag, 0, tag.Length);
                    }
                }
            }
        }

        public static void ValidateEncryptedShapeFile(string encryptedPath, byte[] key)
        {
            var data = File.ReadAllBytes(encryptedPath);
            // The smallest file that passes this check is 4 + 1 + 4 + 16 + 32 = 57 bytes: an empty
            // id and no cipher text.
            if (data.Length < Magic.Length + 1 + 4 + IVSize + TagSize)
                throw new InvalidDataException("Encrypted shape file is truncated: " + encryptedPath);
            for (var i = 0; i < Magic.Length; i++)
                if (data[i] != Magic[i])
                    throw new InvalidDataException("Not an encrypted shape file: " + encryptedPath);
            if (data[Magic.Length] != Version)
                throw new InvalidDataException("Unknown encrypted shape file version: " + encryptedPath);
            var idLength = BitConverter.ToInt32(data, Magic.Length + 1);
            // Example: an id of 2 bytes gives 4 + 1 + 4 + 2 + 16 = 27. The IV then sits at bytes
            // 11 to 26, and the cipher text starts at byte 27.
            var headerLength = Magic.Length + 1 + 4 + idLength + IVSize;
            if (idLength < 0 || headerLength > data.Length - TagSize)
                throw new InvalidDataException("Encrypted shape file header is damaged: " + encryptedPath);

            var bodyLength = data.Length - TagSize;
            byte[] tag;
            using (var hmac = new HMACSHA256(DeriveKey(key, "mac")))
                tag = hmac.ComputeHash(data, 0, bodyLength);
            var difference = 0;
            // Every tag byte is compared before the result is decided, so the time taken does not
            // depend on where the tags first differ.
            for (var i = 0; i < TagSize; i++)
                difference |= tag[i] ^ data[bodyLength + i];
            if (difference != 0)
                throw new CryptographicException("Encrypted shape file failed authentication: " + encryptedPath);

            // Decryption runs only after the tag has matched. The plain bytes are not returned,
            // and bad padding surfaces as a CryptographicException.
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(key, "enc");
                var iv = new byte[IVSize];
                Array.Copy(data, headerLength - IVSize, iv, 0, IVSize);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    decryptor.TransformFinalBlock(data, headerLength, bodyLength - headerLength);
            }
        }

        // Separate keys for encryption and authentication, both from the caller's key.
        static byte[] DeriveKey(byte[] key, string purpose)
        {
            // This check runs before any key is derived, so a null or empty key fails the same way
            // in both encryption and validation.
            if (key == null || key.Length == 0)
                throw new ArgumentException("A key is required.", nameof(key));
            using (var hmac = new HMACSHA256(key))
                return hmac.ComputeHash(Encoding.ASCII.GetBytes("shape-" + purpose));
        }
    }
}
