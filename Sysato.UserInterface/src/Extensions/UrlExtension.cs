using System;

namespace Sysato.UserInterface.Extensions
{
	/// <summary>
	/// String extension for manipulating URL string values
	/// </summary>
	internal static class UrlExtension
	{
		/// <summary>
		/// Removes protocol ( can be http or https ) from passed URl string
		/// </summary>
		/// <param name="url">URL string</param>
		/// <returns>URL without protocol ( http or https )</returns>
		public static string RemoveProtocolFromUrl(this string url)
		{
			// Throws on null or empty. A relative or malformed URL makes the Uri constructor throw
			// UriFormatException.
			if (string.IsNullOrEmpty(url))
			{
				throw new ArgumentException("Value cannot be empty.", nameof(url));
			}
			var uri = new Uri(url);

			return uri.Host + uri.PathAndQuery;
		}
	}
}
