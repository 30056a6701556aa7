// Stand-in for Boomlagoon.JSON, a JSON asset: Inventory names its namespace and calls nothing in it.
namespace Boomlagoon.JSON
{
	public class JSONObject { }
}
