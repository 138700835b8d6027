/*
 * Checks the file, crypto, logging and image helpers, each test against its own temp folder or its
 * own in-memory data.
 */
using System.Drawing;
using LANVONEX;
using Xunit;

public class IoTests
{
    [Fact]
    public void File_helpers()
    {
        var root = Temp.Dir();
        var file = Path.Combine(root, "a", "b", "f.txt");
        // Creates the missing folders a and b, so the write on the next line can succeed.
        工.文件.确保文件路径存在(file);
        File.WriteAllText(file, "x");
        // Copy reports success as "" and, when the target already exists, returns a non-empty
        // message instead of throwing.
        Assert.Equal("", 工.文件.安静文件.复制(file, file + "2"));
        Assert.NotEqual("", 工.文件.安静文件.复制(file, file + "2"));
        Assert.Equal("", 工.文件.安静文件.删除(file + "2"));
        // Clearing removes every file under root but keeps the folders, as the two assertions
        // after it check.
        工.文件.清理文件夹(root);
        Assert.True(Directory.Exists(Path.GetDirectoryName(file)));
        Assert.Empty(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
    }

    [Fact]
    public void Crypto_round_trips()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", 工应.WebAPI.getMd5("abc"));
        const string text = "中文 text", des = "k3y-8chr", aes = "0123456789abcdef0123456789abcdef";
        var sealedDes = 工应.WebAPI.DES加密(text, des);
        Assert.Equal(text, 工应.WebAPI.DES解密(sealedDes, des));
        Assert.Equal(text, 工应.WebAPI.安全DES解密(sealedDes, des));
        // Input that is not base64 comes back unchanged from the safe decrypt.
        Assert.Equal("not base64", 工应.WebAPI.安全DES解密("not base64", des));
        var sealedAes = 工应.WebAPI.AES加密(text, aes);
        Assert.NotEqual(text, sealedAes);
        Assert.Equal(text, 工应.WebAPI.AES解密(sealedAes, aes));
    }

    [Fact]
    public void Logger_appends_a_line_to_its_file()
    {
        var dir = Temp.Dir();
        var log = new Logger(dir, "t.log", null, false, true);
        log.Log("first");
        log.Log("second");
        var lines = File.ReadAllLines(Path.Combine(dir, "t.log"));
        Assert.Equal(2, lines.Length);
        // Each logged line ends with ":" and the message, after some prefix, and a second Log call
        // appends rather than overwrites.
        Assert.EndsWith(":second", lines[1]);
    }

    [Fact]
    public void Image_resizes_within_the_box_keeping_its_shape()
    {
        using var source = new Bitmap(200, 100);
        using var resized = 工应.图像.调整图像尺寸(source, new Size(50, 50));
        // A 200x100 image fitted into a 50x50 box is scaled by 0.25, giving 50x25.
        Assert.Equal(new Size(50, 25), resized.Size);
    }
}
