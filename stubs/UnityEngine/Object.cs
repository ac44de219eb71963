// Stand-in for Unity's UnityEngine.Object: a named engine object.
namespace UnityEngine
{
	public class Object
	{
		public string name;
	}
}
