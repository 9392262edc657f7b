using System;
using System.Collections;

// Interface which should be implemented by all concrete video hosting services.
internal interface IVideoHosting
{
    // Should return a unique name of the parser.
    string GetVideoParserName();

    // Should return the signatures for which the video parser will associate the given url with this video parser.
    string[] GetVideoParserSignatures();

    // Should provide a normalized version of the url.
    bool TryNormalizeUrl(string url, out string normalizedUrl);

    // Sends GET request and handles the response for video page in video hosting service.
    // After all video's details have been parsed, will execute the 'doneAction' callback.
    // If an error occurred during the download of the video page, will execute 'errorAction' callback.
    IEnumerator Parse(string url, Action<string, VideoHostingInfo[]> doneAction, Action<string> errorAction);

    // Sends GET request and handles the response for encrypted signature.
    // After the signature has been decrypted, will execute the 'completeCallback' callback.
    IEnumerator DecryptDownloadUrl(VideoHostingInfo videoInfo, Action<VideoHostingInfo> completeCallback);
}
