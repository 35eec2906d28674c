using ObvaVo.Core.Models;
using ObvaVo.Core.Storage;
using Xunit;

namespace ObvaVo.Core.Tests;

/// <summary>
/// Runs against the S3 server that stubs/s3-server.sh starts and names in S3_ENDPOINT.
/// </summary>
public sealed class MinioStorageClientTests
{
    private static S3Config Config(string bucket, string? basePath = null) => new()
    {
        Endpoint = Environment.GetEnvironmentVariable("S3_ENDPOINT") ?? "http://127.0.0.1:9000",
        AccessKey = Environment.GetEnvironmentVariable("S3_ACCESS_KEY") ?? "minioadmin",
        SecretKey = Environment.GetEnvironmentVariable("S3_SECRET_KEY") ?? "minioadmin",
        Bucket = bucket,
        BasePath = basePath
    };

    private static async Task<MinioStorageClient> NewClientAsync(string bucket, string? basePath = null)
    {
        var client = new MinioStorageClient(Config(bucket, basePath));
        await client.EnsureBucketAsync();
        return client;
    }

    private static string TempFile(string content)
    {
        var path = Path.Combine(Path.GetTempPath(), $"storage-test-{Guid.NewGuid():N}.txt");
        File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public async Task UploadFile_ThenList_ShowsFileWithNameAndSize()
    {
        var client = await NewClientAsync("upload-list");
        await client.UploadFileAsync(TempFile("hello"), "/docs/a.txt");

        var item = Assert.Single(await client.ListAsync("/docs"));
        Assert.Equal("a.txt", item.Name);
        Assert.Equal("/docs/a.txt", item.FullPath);
        Assert.False(item.IsDirectory);
        Assert.Equal(5, item.Size);
    }
}
