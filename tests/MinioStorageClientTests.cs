/*
 * Exercises MinioStorageClient end to end against live S3 servers, with one bucket per test. Each
 * test gets a client from NewClientAsync, which makes the bucket exist before anything else, and
 * adds objects through UploadAsync, which writes a fresh temp file for each upload. It then checks
 * the results through NamesAsync, ReadAsync and LatestTrashFolderAsync. Paths handed to the client
 * are virtual and start at "/". Where a config has a BasePath, a second client on the same bucket
 * without one shows where the keys really landed. Tests that need two distinct servers point one
 * client at SecondEndpoint.
 */
using System.IO.Compression;
using ObvaVo.Core.Models;
using ObvaVo.Core.Storage;
using Xunit;

namespace ObvaVo.Core.Tests;

/// <summary>
/// Runs against the S3 servers that stubs/s3-server.sh starts and names in S3_ENDPOINT and
/// S3_SECOND_ENDPOINT. Each test uses its own bucket.
/// </summary>
public sealed class MinioStorageClientTests
{
    /// <summary>
    /// The default applies only when the variable is unset: `??` replaces null, so a variable set
    /// to an empty string is used as it is.
    /// </summary>
    private static readonly string Endpoint = Environment.GetEnvironmentVariable("S3_ENDPOINT") ?? "http://127.0.0.1:9000";
    /// <summary>
    /// Only the cross-server transfer test uses this address, to make the source and destination
    /// endpoints differ.
    /// </summary>
    private static readonly string SecondEndpoint = Environment.GetEnvironmentVariable("S3_SECOND_ENDPOINT") ?? "http://127.0.0.1:9001";

    /// <summary>
    /// All test clients share the same credentials. A null endpoint falls back to the primary
    /// Endpoint, and a null basePath leaves BasePath unset so keys sit at the bucket root.
    /// </summary>
    private static S3Config Config(string bucket, string? basePath = null, string? endpoint = null) => new()
    {
        Endpoint = endpoint ?? Endpoint,
        AccessKey = Environment.GetEnvironmentVariable("S3_ACCESS_KEY") ?? "minioadmin",
        SecretKey = Environment.GetEnvironmentVariable("S3_SECRET_KEY") ?? "minioadmin",
        Bucket = bucket,
        BasePath = basePath
    };

    /// <summary>
    /// EnsureBucketAsync runs before the client is returned because a test's bucket may not exist
    /// yet. Clients built directly with new MinioStorageClient skip it and rely on a bucket made
    /// earlier in the same test.
    /// </summary>
    private static async Task<MinioStorageClient> NewClientAsync(string bucket, string? basePath = null, string? endpoint = null)
    {
        var client = new MinioStorageClient(Config(bucket, basePath, endpoint));
        await client.EnsureBucketAsync();
        return client;
    }

    private static string TempFile(string content)
    {
        // The "N" format gives 32 hex digits without hyphens, so each call gets a file name no
        // other call shares.
        var path = Path.Combine(Path.GetTempPath(), $"storage-test-{Guid.NewGuid():N}.txt");
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// File.WriteAllText writes UTF-8 without a byte order mark, so the stored size equals the
    /// character count for ASCII content; for example, "hello" gives the 5 bytes the upload test
    /// expects.
    /// </summary>
    private static Task UploadAsync(MinioStorageClient client, string path, string content) =>
        client.UploadFileAsync(TempFile(content), path);

    private static async Task<string> ReadAsync(MinioStorageClient client, string path)
    {
        // The GUID folder does not exist yet, so every read also depends on DownloadAsync creating
        // the parent directory.
        var local = Path.Combine(Path.GetTempPath(), $"storage-test-{Guid.NewGuid():N}", "file.txt");
        await client.DownloadAsync(path, local);
        return await File.ReadAllTextAsync(local);
    }

    /// <summary>The folder's children as "name" for files and "name/" for folders, sorted.</summary>
    private static async Task<string[]> NamesAsync(MinioStorageClient client, string? path)
    {
        var items = await client.ListAsync(path);
        // Ordinal ordering compares character codes and ignores culture, so "a.txt" sorts before
        // "sub/" and "sub/" before "x/", matching the literal arrays the tests expect.
        return items.Select(item => item.IsDirectory ? item.Name + "/" : item.Name).OrderBy(name => name, StringComparer.Ordinal).ToArray();
    }

    /// <summary>The newest "/__trash__/yyyyMMdd_HHmmss" folder: deletes in different seconds get different ones.</summary>
    private static async Task<string> LatestTrashFolderAsync(MinioStorageClient client) =>
        (await client.ListAsync("/__trash__")).Max(item => item.FullPath)!;

    [Fact]
    public async Task Constructor_TrimsAndLowercasesBucket_AndRefusesMissingSettings()
    {
        // The bucket name carries surrounding spaces and capitals. The plain client for
        // "connect-settings" then sees the uploaded file, so both names must reach the same
        // bucket.
        var mixed = await NewClientAsync("  Connect-Settings  ");
        await UploadAsync(mixed, "/a.txt", "x");
        Assert.Equal(["a.txt"], await NamesAsync(new MinioStorageClient(Config("connect-settings")), "/"));

        // An endpoint of a single space is refused, so whitespace counts as missing, not only the
        // empty string.
        Assert.Throws<ArgumentException>(() => new MinioStorageClient(Config("b", endpoint: " ")));
        var noKey = Config("b");
        noKey.SecretKey = "";
        Assert.Throws<ArgumentException>(() => new MinioStorageClient(noKey));
        // An empty bucket name also throws at construction, before any request is sent.
        Assert.Throws<ArgumentException>(() => new MinioStorageClient(Config("")));
    }

    [Fact]
    public async Task EnsureBucket_CreatesMissingBucket_AndSecondCallKeepsIt()
    {
        var client = await NewClientAsync("ensure-bucket");
        await UploadAsync(client, "/a.txt", "x");
        // A second EnsureBucketAsync on an existing bucket must neither fail nor empty it; the
        // listing below still shows a.txt.
        await client.EnsureBucketAsync();

        Assert.Equal(["a.txt"], await NamesAsync(client, "/"));
    }

    [Fact]
    public async Task UploadFile_ThenList_ShowsFileWithNameAndSize()
    {
        var client = await NewClientAsync("upload-list");
        await client.UploadFileAsync(TempFile("hello"), "/docs/a.txt");

        // Name is the last segment only, while FullPath keeps the whole virtual path with its
        // leading slash.
        var item = Assert.Single(await client.ListAsync("/docs"));
        Assert.Equal("a.txt", item.Name);
        Assert.Equal("/docs/a.txt", item.FullPath);
        Assert.False(item.IsDirectory);
        Assert.Equal(5, item.Size);
        // LastModified only has to be filled from the server, so the test checks that it is later
        // than the default value.
        Assert.True(item.LastModified > DateTime.MinValue);
    }

    [Fact]
    public async Task UploadFile_WithoutTarget_GoesToRoot_AndRefusesBadPaths()
    {
        var client = await NewClientAsync("upload-root");
        var local = TempFile("x");
        // With no target given, the file lands at the root under its local file name.
        await client.UploadFileAsync(local);

        Assert.Equal([Path.GetFileName(local)], await NamesAsync(client, "/"));
        // A blank local path is an argument error, while a path that does not exist raises
        // FileNotFoundException instead.
        await Assert.ThrowsAsync<ArgumentException>(() => client.UploadFileAsync(" "));
        await Assert.ThrowsAsync<FileNotFoundException>(() => client.UploadFileAsync(local + ".missing"));
    }

    [Fact]
    public async Task List_ShowsDirectChildren_FolderWinsOverFile_AndMaxItemsCaps()
    {
        var client = await NewClientAsync("list-folder");
        await client.CreateFolderAsync("/l");
        await UploadAsync(client, "/l/a.txt", "a");
        await UploadAsync(client, "/l/sub/b.txt", "b");
        await UploadAsync(client, "/l/x", "file");
        // "/l/x" now exists both as a file and as a folder, yet the listing expects one "x/"
        // entry, so the folder hides the file. "sub" was never created explicitly and still lists
        // because b.txt is under it.
        await client.CreateFolderAsync("/l/x");

        Assert.Equal(["a.txt", "sub/", "x/"], await NamesAsync(client, "/l"));
        // A maxItems of 1 cuts the three children down to a single entry.
        Assert.Single(await client.ListAsync("/l", 1));
    }

    [Fact]
    public async Task UploadStream_SeekableFromStart_AndNonSeekableThroughTempFile()
    {
        var client = await NewClientAsync("upload-stream");
        var seekable = new MemoryStream("seekable"u8.ToArray());
        // The position is left at the end on purpose: reading back "seekable" shows the client
        // uploads from the stream's start, not from its current position.
        seekable.Position = seekable.Length;
        await client.UploadStreamAsync(seekable, "/s.txt", "text/plain");

        var packed = new MemoryStream();
        // leaveOpen keeps "packed" usable after the compressor is disposed; disposing it flushes
        // the compressed bytes into "packed".
        await using (var gzip = new GZipStream(packed, CompressionMode.Compress, leaveOpen: true))
        {
            gzip.Write("unseekable"u8);
        }

        packed.Position = 0;
        // A decompressing GZipStream cannot seek or report its length, so this upload takes the
        // non-seekable route. The null content type must be accepted.
        await client.UploadStreamAsync(new GZipStream(packed, CompressionMode.Decompress), "/u.txt", null);

        Assert.Equal("seekable", await ReadAsync(client, "/s.txt"));
        Assert.Equal("unseekable", await ReadAsync(client, "/u.txt"));
    }

    [Fact]
    public async Task Download_WritesFileAndCreatesItsFolder()
    {
        var client = await NewClientAsync("download");
        await UploadAsync(client, "/d/a.txt", "content");
        // Neither the GUID folder nor "deep" exists, so DownloadAsync has to create nested
        // directories.
        var local = Path.Combine(Path.GetTempPath(), $"storage-test-{Guid.NewGuid():N}", "deep", "a.txt");

        await client.DownloadAsync("/d/a.txt", local);

        Assert.Equal("content", await File.ReadAllTextAsync(local));
    }

    [Fact]
    public async Task PresignedUrl_ServesObject_ClampsExpiry_AndRefusesEmptyKey()
    {
        var client = await NewClientAsync("presigned");
        await UploadAsync(client, "/p/a.txt", "shared");

        // An expiry of 0 must still yield a working URL. The plain HttpClient below sends no
        // credentials, so the signature in the query string alone grants access.
        var url = await client.GetPresignedGetUrlAsync("/p/a.txt", 0);
        using var http = new HttpClient();
        Assert.Equal("shared", await http.GetStringAsync(url));
        // Expiries are clamped: 0 becomes 60 and 604800 becomes 86400. The trailing "&" makes sure
        // the value matches whole and not as a prefix such as 600.
        Assert.Contains("X-Amz-Expires=60&", url);
        Assert.Contains("X-Amz-Expires=86400&", await client.GetPresignedGetUrlAsync("/p/a.txt", 604800));
        // "/" names no object, so it is refused. This call leaves out the expiry and uses the
        // method's default.
        await Assert.ThrowsAsync<ArgumentException>(() => client.GetPresignedGetUrlAsync("/"));
    }

    [Fact]
    public async Task CreateFolder_ListsAsFolder()
    {
        var client = await NewClientAsync("create-folder");
        await client.CreateFolderAsync("/new");

        // A folder created with no content still lists as one directory entry with FullPath
        // "/new".
        var item = Assert.Single(await client.ListAsync("/"));
        Assert.Equal("/new", item.FullPath);
        Assert.True(item.IsDirectory);
    }

    [Fact]
    public async Task Delete_MovesFileAndFolderToTrash_AndDeleteInTrashRemovesForGood()
    {
        // With BasePath "home", every key, including the trash folder, lives under home/ in the
        // bucket, as the client without a base path shows below.
        var client = await NewClientAsync("delete-trash", "home");
        await UploadAsync(client, "/docs/a.txt", "a");
        await UploadAsync(client, "/dir/b.txt", "b");

        await client.DeleteAsync("/docs/a.txt", isDirectory: false);
        // Trash folders are named to the second, so fileStamp and folderStamp can be the same
        // folder when both deletes fall in one second; the reads below work either way.
        var fileStamp = await LatestTrashFolderAsync(client);
        // "/dir" is deleted with isDirectory false, yet b.txt later reads from the trash under
        // dir, so a folder path is trashed with its contents.
        await client.DeleteAsync("/dir", isDirectory: false);
        var folderStamp = await LatestTrashFolderAsync(client);

        Assert.Equal(["__trash__/"], await NamesAsync(client, "/"));
        Assert.Equal(["__trash__/"], await NamesAsync(new MinioStorageClient(Config("delete-trash")), "/home"));
        Assert.Matches(@"^/__trash__/\d{8}_\d{6}$", fileStamp);
        // Trashed items keep their whole original path under the timestamp folder.
        Assert.Equal("a", await ReadAsync(client, fileStamp + "/docs/a.txt"));
        Assert.Equal("b", await ReadAsync(client, folderStamp + "/dir/b.txt"));

        // Deleting a path already inside __trash__ removes it for good instead of trashing it
        // again, which leaves the trash empty.
        await client.DeleteAsync(fileStamp + "/docs/a.txt", isDirectory: false);
        await client.DeleteAsync(folderStamp + "/dir", isDirectory: true);
        Assert.Empty(await client.ListAsync("/__trash__"));

        await UploadAsync(client, "/c.txt", "c");
        // This client's HttpClient answers every DELETE with 403. The delete must throw
        // InvalidOperationException and leave the original readable, so a failed removal does not
        // lose c.txt.
        var refusing = new MinioStorageClient(Config("delete-trash", "home"), new HttpClient(new RefuseDeletesHandler()));
        await Assert.ThrowsAsync<InvalidOperationException>(() => refusing.DeleteAsync("/c.txt", isDirectory: false));
        Assert.Equal("c", await ReadAsync(client, "/c.txt"));
        await client.DeleteAsync("/c.txt", isDirectory: false);
        // c.txt goes to the trash, then deleting __trash__ itself removes everything, leaving the
        // root empty.
        await client.DeleteAsync("/__trash__", isDirectory: true);
        Assert.Empty(await client.ListAsync("/"));
    }

    /// <summary>Answers every DELETE with 403 Access Denied, as a server would for a key the credentials may not remove.</summary>
    private sealed class RefuseDeletesHandler() : DelegatingHandler(new HttpClientHandler())
    {
        /// <summary>
        /// Only DELETE is intercepted; every other request goes to the real server through
        /// base.SendAsync. The response body has the XML shape of an S3 error.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            request.Method == HttpMethod.Delete
                ? Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.Forbidden) { RequestMessage = request, Content = new StringContent("<Error><Code>AccessDenied</Code><Message>Access Denied</Message></Error>") })
                : base.SendAsync(request, cancellationToken);
    }

    [Fact]
    public async Task Restore_PutsFileAndFolderBack_AndEmptiesTrash()
    {
        var client = await NewClientAsync("restore", "home");
        await UploadAsync(client, "/docs/a.txt", "a");
        await UploadAsync(client, "/dir/sub/b.txt", "b");
        await client.DeleteAsync("/docs/a.txt", isDirectory: false);
        var fileStamp = await LatestTrashFolderAsync(client);
        await client.DeleteAsync("/dir", isDirectory: true);
        var folderStamp = await LatestTrashFolderAsync(client);

        // Restoring strips the "/__trash__/stamp" prefix, which returns a.txt to /docs.
        await client.RestoreAsync(fileStamp + "/docs/a.txt", isDirectory: false);
        // A folder restored with isDirectory false still comes back with its nested contents, such
        // as sub/b.txt.
        await client.RestoreAsync(folderStamp + "/dir", isDirectory: false);

        Assert.Equal("a", await ReadAsync(client, "/docs/a.txt"));
        Assert.Equal("b", await ReadAsync(client, "/dir/sub/b.txt"));
        // Once both items are restored, the trash lists nothing, so the timestamp folders go with
        // their contents.
        Assert.Empty(await client.ListAsync("/__trash__"));
    }

    [Fact]
    public async Task Rename_KeepsParent_AndFolderContentsFollow()
    {
        var client = await NewClientAsync("rename");
        await UploadAsync(client, "/docs/a.txt", "a");
        await UploadAsync(client, "/docs/dir/sub/b.txt", "b");

        // The new name is a bare name, not a path, and the item stays in its parent /docs.
        await client.RenameAsync("/docs/a.txt", "c.txt", isDirectory: false);
        // Renaming a folder carries every key beneath it, down to sub/b.txt.
        await client.RenameAsync("/docs/dir", "folder", isDirectory: true);

        Assert.Equal(["c.txt", "folder/"], await NamesAsync(client, "/docs"));
        Assert.Equal("b", await ReadAsync(client, "/docs/folder/sub/b.txt"));
    }

    [Fact]
    public async Task Move_PutsItemsIntoFolder_AndRefusesFolderIntoItself()
    {
        var client = await NewClientAsync("move");
        await UploadAsync(client, "/a.txt", "a");
        await UploadAsync(client, "/dir/b.txt", "b");
        await client.CreateFolderAsync("/target");

        // The target is the destination folder, and the moved item keeps its own name inside it.
        await client.MoveAsync("/a.txt", "/target", isDirectory: false);
        await client.MoveAsync("/dir", "/target", isDirectory: true);

        Assert.Equal(["target/"], await NamesAsync(client, "/"));
        Assert.Equal(["a.txt", "dir/"], await NamesAsync(client, "/target"));
        Assert.Equal("b", await ReadAsync(client, "/target/dir/b.txt"));
        // Moving /target into its own child /target/dir is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.MoveAsync("/target", "/target/dir", isDirectory: true));
    }

    [Fact]
    public async Task CopyAndTransfer_ToOtherClient_KeepOrRemoveSource()
    {
        var source = await NewClientAsync("transfer-source", "src");
        var destination = await NewClientAsync("transfer-dest", "dst");
        await UploadAsync(source, "/a.txt", "a");
        await UploadAsync(source, "/dir/b.txt", "b");

        // CopyToAsync keeps the source, and TransferToAsync with removeSource true deletes it.
        // Afterwards the source root holds only dir/, and both items sit under the destination's
        // /in.
        await source.CopyToAsync(destination, "/dir", "/in", isDirectory: true);
        await source.TransferToAsync(destination, "/a.txt", "/in", isDirectory: false, removeSource: true);

        Assert.Equal(["dir/"], await NamesAsync(source, "/"));
        Assert.Equal(["a.txt", "dir/"], await NamesAsync(destination, "/in"));
        Assert.Equal("b", await ReadAsync(destination, "/in/dir/b.txt"));
    }

    [Fact]
    public async Task CopyAndTransfer_WithinSameInstance_CopyOrMove()
    {
        var client = await NewClientAsync("transfer-within");
        await UploadAsync(client, "/a.txt", "a");
        await UploadAsync(client, "/dir/b.txt", "b");

        // The same client serves as source and destination: the copy keeps /a.txt at the root, and
        // the transfer moves /dir away.
        await client.CopyToAsync(client, "/a.txt", "/copy", isDirectory: false);
        await client.TransferToAsync(client, "/dir", "/copy", isDirectory: true, removeSource: true);

        Assert.Equal(["a.txt", "copy/"], await NamesAsync(client, "/"));
        Assert.Equal(["a.txt", "dir/"], await NamesAsync(client, "/copy"));
    }

    [Fact]
    public async Task Transfer_AcrossServers_FallsBackToDownloadAndUpload()
    {
        var source = await NewClientAsync("across-source");
        // The destination is on the second server, and its DebugLogger is expected to log "COPY
        // fallback" for the transfer.
        var destination = await NewClientAsync("across-dest", endpoint: SecondEndpoint);
        var log = new List<string>();
        destination.DebugLogger = log.Add;
        await UploadAsync(source, "/dir/a.txt", "across");

        await source.TransferToAsync(destination, "/dir", "/in", isDirectory: true, removeSource: true);

        // removeSource removed the only folder, so the source root is empty.
        Assert.Empty(await source.ListAsync("/"));
        Assert.Equal("across", await ReadAsync(destination, "/in/dir/a.txt"));
        Assert.Contains(log, line => line.Contains("COPY fallback"));

        // The same bucket name on both servers: the destination's own objects are neither read nor taken as the source.
        var twinSource = await NewClientAsync("across-twin");
        // Both servers hold a bucket named "across-twin" with different content at /d/a.txt. Every
        // copy must read the source server, never the twin's "stale" object under the same key.
        var twin = await NewClientAsync("across-twin", endpoint: SecondEndpoint);
        await UploadAsync(twinSource, "/d/a.txt", "source");
        await UploadAsync(twin, "/d/a.txt", "stale");
        await twinSource.CopyToAsync(twin, "/d/a.txt", "/in", isDirectory: false);
        // Copying a.txt into /d overwrites the twin's own /d/a.txt with the source content.
        await twinSource.CopyToAsync(twin, "/d/a.txt", "/d", isDirectory: false);
        // The folder copy lands at /d/d on the twin and still carries "source", even though the
        // twin's /d already held a file by then.
        await twinSource.CopyToAsync(twin, "/d", "/d", isDirectory: true);
        Assert.Equal("source", await ReadAsync(twin, "/in/a.txt"));
        Assert.Equal("source", await ReadAsync(twin, "/d/a.txt"));
        Assert.Equal("source", await ReadAsync(twin, "/d/d/a.txt"));
    }

    [Fact]
    public async Task DebugLogger_ReceivesEachStep()
    {
        var client = await NewClientAsync("debug-logger");
        var log = new List<string>();
        client.DebugLogger = log.Add;

        await client.CreateFolderAsync("/f");
        await client.ListAsync("/");
        await client.DeleteAsync("/f", isDirectory: true);

        // Lines are matched by substring, so they may carry more text. The key "f/" shows the
        // folder is stored with a trailing slash, and the delete of a folder logs a move.
        Assert.Contains(log, line => line.Contains("CREATE folder virtual='/f'"));
        Assert.Contains(log, line => line.Contains("LIST item key='f/'"));
        Assert.Contains(log, line => line.Contains("DELETE start virtual='/f'"));
        Assert.Contains(log, line => line.Contains("DELETE dir move relative='f'"));
    }

    [Fact]
    public async Task BasePath_IsNotPrefixedAgain()
    {
        var client = await NewClientAsync("base-path", "home");
        // "/home/docs/a.txt" already starts with the base path, so it is not prefixed again and
        // ends up next to b.txt in home/docs.
        await UploadAsync(client, "/home/docs/a.txt", "a");
        await UploadAsync(client, "/docs/b.txt", "b");

        Assert.Equal(["a.txt", "b.txt"], await NamesAsync(client, "/docs"));
        // The client without a base path sees one "home" level holding only docs, so no
        // "home/home" was created.
        Assert.Equal(["docs/"], await NamesAsync(new MinioStorageClient(Config("base-path")), "/home"));
    }

    [Fact]
    public async Task ListedPlus_ReadsAsSpace_OnlyWithoutLiteralSpace()
    {
        var client = await NewClientAsync("plus-keys");
        await UploadAsync(client, "/my+file.txt", "a");
        await UploadAsync(client, "/a b+1.txt", "b");

        // A listed "+" reads back as a space in "my+file.txt", but it stays a "+" in "a b+1.txt",
        // which already holds a literal space.
        Assert.Equal(["a b+1.txt", "my file.txt"], await NamesAsync(client, "/"));
    }

    [Fact]
    public async Task Restore_DropsOnlyTimestampFolder()
    {
        var client = await NewClientAsync("restore-stamp");
        // One trash subfolder has the timestamp shape, and the other, "old", does not.
        await UploadAsync(client, "/__trash__/20260101_120000/docs/a.txt", "a");
        await UploadAsync(client, "/__trash__/old/b.txt", "b");

        await client.RestoreAsync("/__trash__/20260101_120000/docs/a.txt", isDirectory: false);
        await client.RestoreAsync("/__trash__/old/b.txt", isDirectory: false);

        // Only the timestamp-shaped segment is dropped: b.txt returns to /old/b.txt, so "old"
        // becomes an ordinary root folder.
        Assert.Equal(["docs/", "old/"], await NamesAsync(client, "/"));
        Assert.Equal("a", await ReadAsync(client, "/docs/a.txt"));
        Assert.Equal("b", await ReadAsync(client, "/old/b.txt"));
    }

    [Fact]
    public async Task Move_OntoItsOwnPlace_DoesNothing()
    {
        var client = await NewClientAsync("move-same");
        await UploadAsync(client, "/m/a.txt", "a");

        // After a.txt is moved to "/M" and /m is moved to the root, /m still lists a.txt, so both
        // calls count as moves onto the item's own place and change nothing.
        await client.MoveAsync("/m/a.txt", "/M", isDirectory: false);
        await client.MoveAsync("/m", "/", isDirectory: true);

        Assert.Equal(["a.txt"], await NamesAsync(client, "/m"));
    }
}
