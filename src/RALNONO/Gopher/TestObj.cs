/*
 * Holds a string, an int and a bool as public properties, with an empty public constructor.
 */
using System.Xml.Serialization;

namespace RALNONO.Gopher
{
	/// <summary>
	/// Test object.
	/// </summary>
	internal class TestObj
	{
		public TestObj()
		{
		}
		public string var1 {get; set;}
		public int someInt {get; set;}
		public bool someBool {get;set;}
	}
}
