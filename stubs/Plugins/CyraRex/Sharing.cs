// Stand-in for the CyraRex sharing bridge: every method is available; records what was shared, as "Method: text".
using System.Collections.Generic;

namespace CyraRex
{
	public static class Sharing
	{
		public static readonly List<string> sent = new List<string>();

		public static bool isMethodAvailable(SharingMethod method)
		{
			return true;
		}

		public static void EmailInvite(string subject, string body)
		{
			sent.Add("Email: " + subject + " " + body);
		}

		public static void TwitterShare(string text, string url)
		{
			sent.Add("Twitter: " + text + " " + url);
		}

		public static void FacebookInvite(string appLink, string previewImageUrl)
		{
			sent.Add("Facebook: " + appLink + " " + previewImageUrl);
		}

		public static void GooglePlusShare(string text, string url)
		{
			sent.Add("GooglePlus: " + text + " " + url);
		}

		public static void WhatsappShare(string text)
		{
			sent.Add("Whatsapp: " + text);
		}

		public static void PlusOne(string url)
		{
			sent.Add("PlusOne: " + url);
		}

		public static void Others(string text)
		{
			sent.Add("Others: " + text);
		}
	}
}
