public static class ObjectExtensions
{
	// True for null and for a destroyed UnityEngine.Object.
	public static bool IsNull(this object o)
	{
		return o == null || (o is UnityEngine.Object && (UnityEngine.Object)o == null);
	}
}
