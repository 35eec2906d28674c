namespace ObvaVo.Core.Models;

/// <summary>
/// One entry of a folder listing, with its virtual path.
/// </summary>
public sealed class StorageItem
{
    public string Name { get; set; } = string.Empty;
    public string FullPath { get; set; } = string.Empty;
    public bool IsDirectory { get; set; }
    public long Size { get; set; }
    public DateTime LastModified { get; set; }
}
