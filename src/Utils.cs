/*
 * Appends to l, without clearing it, every GameObject under root that has a SpriteMeshInstance,
 * SpriteRenderer, Image or Text. Each node is checked once: root first, then children in order,
 * recursing into those that have children.
 */
using Anima2D;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
	public static void GetObjectsImage( Transform root, ref List<GameObject> l )
	{
		if(root.GetComponent<SpriteMeshInstance>() != null || root.GetComponent<SpriteRenderer>() != null || root.GetComponent<Image>() != null || root.GetComponent<Text>() != null)
		{
			l.Add (root.gameObject);
		}

		foreach( Transform item in root)
		{
			if( item.childCount > 0 )
			{
				GetObjectsImage(item, ref l);
			}
			else
			{
				if(item.GetComponent<SpriteMeshInstance>() != null || item.GetComponent<SpriteRenderer>() != null || item.GetComponent<Image>() != null || item.GetComponent<Text>() != null)
				{
					l.Add (item.gameObject);
				}
			}
		}
	}
}
