using LitJson;

namespace RALNONO.Gopher
{
	/// <summary>
	/// Handles one message: a reply to a gopherGo, or a message the host sends.
	/// </summary>
	public delegate void GopherDelegate(Gopher gopher);

	/// <summary>
	/// One message between this node and the host. Its data travels as JSON.
	/// </summary>
	public class Gopher
	{
		public string source {get; set;}
		public string dest {get; set;}
		public string action {get; set;}
		public int id {get; set;}
		public int replyTo {get; set;}
		internal string dataJson;

		/// <summary>
		/// Maps the data onto T's properties by name.
		/// </summary>
		public T dataAs<T>()
		{
			return JsonMapper.ToObject<T>(dataJson);
		}
	}
}
