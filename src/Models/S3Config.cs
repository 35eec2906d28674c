namespace ObvaVo.Core.Models;

/// <summary>
/// Connection settings of one storage: endpoint, credentials, bucket and optional base path.
/// </summary>
public sealed class S3Config
{
    public string Endpoint { get; set; } = string.Empty;
    public string AccessKey { get; set; } = string.Empty;
    public string SecretKey { get; set; } = string.Empty;
    public string Bucket { get; set; } = string.Empty;
    public string? BasePath { get; set; }
}
