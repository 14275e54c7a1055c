/*
 * Static entry point that hands a JSON string to JSONNode.Parse.
 */
namespace I2.Loc.SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
