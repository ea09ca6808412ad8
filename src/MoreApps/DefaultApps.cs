/*
 * Holds an inspector-assigned array of SimpleAppInfo entries.
 */
using UnityEngine;

namespace Torvotor.MoreApps
{
	public class DefaultApps : MonoBehaviour
	{
		public SimpleAppInfo[] Apps;
	}
}
