// Stand-in for I2's bundled SimpleJSON JSONNode: parsing handed on to Newtonsoft's JToken.
using Newtonsoft.Json.Linq;

namespace I2.Loc.SimpleJSON
{
	public class JSONNode
	{
		public JToken token;

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode { token = JToken.Parse(aJSON) };
		}
	}
}
