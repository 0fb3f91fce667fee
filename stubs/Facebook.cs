// Stand-in for the Facebook share service: ShareLink prints what is shared and answers its
// callback with a post id.
using System;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);

	public interface IShareResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string PostId { get; }
	}

	public static class FB
	{
		private class ShareResult : IShareResult
		{
			public bool Cancelled { get; set; }
			public string Error { get; set; }
			public string PostId { get; set; }
		}

		private static int sPosts;

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Console.WriteLine("share " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\"");
			callback(new ShareResult { PostId = "post" + (++sPosts) });
		}
	}

	public static class Utilities
	{
		/// <summary>The whole seconds that the date's ticks count.</summary>
		public static long TotalSeconds(DateTime dateTime)
		{
			return (long)new TimeSpan(dateTime.Ticks).TotalSeconds;
		}
	}
}
