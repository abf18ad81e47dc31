// Stands in for the billing plug-in's helper Prime31.Utils: logObject writes each item of a list to
// the log.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			var sb = new StringBuilder();
			foreach (object item in (IEnumerable)obj) {
				sb.AppendLine(item.ToString());
			}
			Debug.Log(sb.ToString());
		}
	}
}
