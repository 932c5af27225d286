/*
 * Static holder for a shared ResourceLoader that only subclasses can assign.
 */
using UnityEngine;

public class ResourceLoaderHelper
{
	protected ResourceLoaderHelper()
	{
	}

	public static ResourceLoader ResourceLoader { get; protected set; }
}
