// Stand-in for Prime31.Utils (the plug-ins' helper): logObject writes an object, or each item of a list, to the log.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			IEnumerable list = obj as IEnumerable;
			if (list == null || obj is string) { Debug.Log(obj); return; }
			foreach (object item in list) Debug.Log(item);
		}
	}
}
