using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evrerel.Network {
	/// <summary>
	/// A file kept in step with its copy on a server: a conditional GET (If-Modified-Since, from the
	/// local file's time) on a background task; the callback runs on the main thread.
	/// </summary>
	public class DownloadFile {
		public enum DownloadStatus {
			Ok,
			NotModified,
			// The server answered with an error status.
			HttpError,
			// No answer: no connection, a timeout, or the file could not be written.
			NetworkError
		}

		public static void Load(Uri url, string localPath, Action<DownloadStatus> done) {
			Task.Run(() => {
				var status = Fetch(url, localPath);
				Dispatcher.RunOnMainThread(() => done(status));
			});
		}

		static DownloadStatus Fetch(Uri url, string localPath) {
			try {
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
				using (var request = new HttpRequestMessage(HttpMethod.Get, url)) {
					if (File.Exists(localPath)) {
						request.Headers.IfModifiedSince = File.GetLastWriteTimeUtc(localPath);
					}
					using (var response = client.SendAsync(request).Result) {
						if (response.StatusCode == HttpStatusCode.NotModified) {
							return DownloadStatus.NotModified;
						}
						if (!response.IsSuccessStatusCode) {
							return DownloadStatus.HttpError;
						}
						// Written beside the file and moved over it, so a reader never sees half a file.
						var temporary = localPath + ".download";
						File.WriteAllBytes(temporary, response.Content.ReadAsByteArrayAsync().Result);
						var modified = response.Content.Headers.LastModified;
						if (modified.HasValue) {
							File.SetLastWriteTimeUtc(temporary, modified.Value.UtcDateTime);
						}
						File.Move(temporary, localPath, true);
						return DownloadStatus.Ok;
					}
				}
			} catch (Exception) {
				return DownloadStatus.NetworkError;
			}
		}
	}
}
