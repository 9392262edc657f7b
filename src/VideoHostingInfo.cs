/// <summary>
/// What a video hosting parser (IVideoHosting) reports about one video.
/// </summary>
internal class VideoHostingInfo
{
}
