using ObvaVo.Core.Models;
using ObvaVo.Core.Storage;

// Uploads the file named on the command line into /example, lists that folder and prints a
// presigned URL for the upload. The server comes from S3_ENDPOINT, S3_ACCESS_KEY and S3_SECRET_KEY.
if (args.Length != 1)
{
    Console.Error.WriteLine("Usage: dotnet run --project example -- FILE");
    return 1;
}

var config = new S3Config
{
    Endpoint = Environment.GetEnvironmentVariable("S3_ENDPOINT") ?? "http://127.0.0.1:9000",
    AccessKey = Environment.GetEnvironmentVariable("S3_ACCESS_KEY") ?? "minioadmin",
    SecretKey = Environment.GetEnvironmentVariable("S3_SECRET_KEY") ?? "minioadmin",
    Bucket = "example"
};
var storage = new MinioStorageClient(config);
await storage.EnsureBucketAsync();

var target = "/example/" + Path.GetFileName(args[0]);
await storage.UploadFileAsync(args[0], target);

foreach (var item in await storage.ListAsync("/example"))
{
    Console.WriteLine($"{item.Name}\t{(item.IsDirectory ? "folder" : "file")}\t{item.Size}");
}

Console.WriteLine(await storage.GetPresignedGetUrlAsync(target, 3600));
return 0;
