/*
 * String helpers. X XORs each character with a key character, so applying it twice with the same
 * key gives back the input. Zip gzips a string's UTF-8 bytes and Unzip reverses it; both move data
 * with CopyTo, which copies in 4096-byte chunks until Read returns 0.
 */
using System.Linq;
using System.Text;
using Ionic.Zlib;

public static class CStringExtension
{
    /// <summary>
    /// Null or empty input returns an empty string.
    /// </summary>
    public static string X(this string s, char c) {
        if (string.IsNullOrEmpty(s)) return string.Empty;
        var sb = new StringBuilder();
        for (var i = 0; i < s.Length; i++)
            sb.Append((char)(s[i] ^ c));
        return sb.ToString();
    }
    public static void CopyTo(System.IO.Stream src, System.IO.Stream dest)
    {
        byte[] bytes = new byte[4096];
        
        int cnt;
        
        while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
        {
            dest.Write(bytes, 0, cnt);
        }
        
    }
    public static byte[] Zip(this string str)
    {
        var bytes = Encoding.UTF8.GetBytes(str);
        
        using (var msi = new System.IO.MemoryStream(bytes))
        using (var mso = new System.IO.MemoryStream())
        {
            // The GZipStream must be disposed before ToArray so its final block is written into
            // mso; ToArray still works on a closed MemoryStream.
            using (var gs = new GZipStream(mso, CompressionMode.Compress))
            {
                CopyTo(msi, gs);
            }
            
            return mso.ToArray();
        }
    }
    
    public static string Unzip(this byte[] bytes)
    {
        using (var msi = new System.IO.MemoryStream(bytes))
        using (var mso = new System.IO.MemoryStream())
        {
            // Decompression reads until the gzip stream ends, then the bytes are decoded as UTF-8.
            using (var gs = new GZipStream(msi, CompressionMode.Decompress))
            {
                CopyTo(gs, mso);
            }
            
            return Encoding.UTF8.GetString(mso.ToArray());
        }
    }
}
