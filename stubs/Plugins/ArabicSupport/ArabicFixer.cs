// Stand-in for the ArabicSupport plug-in: an empty type, so its namespace resolves.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
	}
}
