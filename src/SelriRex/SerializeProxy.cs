using Newtonsoft.Json;

namespace SelriRex
{
	/// <summary>
	/// The one place where the game turns objects into JSON and back.
	/// </summary>
	public static class SerializeProxy
	{
		public static string SerializeObject(object value)
		{
			return JsonConvert.SerializeObject(value);
		}

		public static T DeserializeObject<T>(this string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
