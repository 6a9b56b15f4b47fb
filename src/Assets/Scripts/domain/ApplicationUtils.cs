/*
 * Helpers for enum display text and for lists of Unity GameObjects. ReflectionHelpers reads a
 * DescriptionAttribute off an enum member. ItemsHelper matches objects either by GameObject name
 * or by the sprite name of their Image component. It builds name lists, splits objects into played
 * and not-played lists, filters, removes and shuffles them. Output lists passed in by the caller
 * are only appended to, never cleared.
 */
using UnityEngine;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public static class ReflectionHelpers {
	/// <summary>
	/// Finds the enum field whose name equals the value's ToString text and returns its first
	/// DescriptionAttribute text, falling back to that name when none is declared.
	/// </summary>
	public static string GetCustomDescription(object objEnum){ 
		var fi = objEnum.GetType().GetField(objEnum.ToString()); 
		var attributes = (DescriptionAttribute[]) fi.GetCustomAttributes(typeof(DescriptionAttribute),false); 
		return (attributes.Length > 0) ? attributes[0].Description : objEnum.ToString(); 
	}
	public static string Description(this System.Enum value)
	{
		return GetCustomDescription (value);
	}

}

public static class ItemsHelper {
	/// <summary>
	/// Appends each object name not yet present, so names repeated within newItems are also added
	/// only once; Contains is a linear scan of the list.
	/// </summary>
	public static void AddUniqueObjectNamesToList(List<string> playedItemsNames, List<GameObject> newItems)
	{
		for(int i = 0; i < newItems.Count; i++) {
			GameObject item = newItems[i];
			if(!playedItemsNames.Contains(item.name)) {
				playedItemsNames.Add(item.name);
			}
		}
	}
	
	public static void AddUniqueObjectImageNamesToList(List<string> playedItemsNames, List<GameObject> newItems)
	{
		for(int i = 0; i < newItems.Count; i++) {
			GameObject item = newItems[i];
			Image image = item.GetComponent<Image> ();
			if(null != image && null != image.sprite) {
				string spriteName = image.sprite.name;
				if(!playedItemsNames.Contains(spriteName)) {
					playedItemsNames.Add(spriteName);
				}
			}
		}
	}
	
	public static void SplitItemsObjsByNames(
		List<string> playedItemsNames, 
		List<GameObject> allItems, 
		List<GameObject> playedItems, 
		List<GameObject> nonplayedItems)
	{
		for(int i = 0; i < allItems.Count; i++) {
			GameObject item = allItems[i];
			if(playedItemsNames.Contains(item.name)) {
				playedItems.Add(allItems[i]);
			} else {
				nonplayedItems.Add(allItems[i]);
			}
		}
	}

	/// <summary>
	/// Objects without an Image or sprite land in neither output list, so the two outputs together
	/// can hold fewer objects than allItems.
	/// </summary>
	public static void SplitItemsObjsByImageNames(
		List<string> playedItemsNames, 
		List<GameObject> allItems, 
		List<GameObject> playedItems, 
		List<GameObject> nonplayedItems)
	{
		for(int i = 0; i < allItems.Count; i++) {
			GameObject item = allItems[i];
			Image image = item.GetComponent<Image> ();
			if(null != image && null != image.sprite) {
				string spriteName = image.sprite.name;
				if(playedItemsNames.Contains(spriteName)) {
					playedItems.Add(allItems[i]);
				} else {
					nonplayedItems.Add(allItems[i]);
				}
			} 
		}
	}
	
	public static void RemoveListFromList(List<GameObject> baseList, List<GameObject> thingsToRemove)
	{
		// Walks backwards so RemoveAt does not shift elements still to be visited; every
		// occurrence of a listed object is removed.
		for(int i=baseList.Count-1; i>=0; i--) {
			if(thingsToRemove.Contains(baseList[i])) {
				baseList.RemoveAt(i);
			}
		}
	}
	
	public static List<GameObject> GetElementsWithName(List<GameObject> list, string name)
	{
		List<GameObject> result = new List<GameObject> ();
		for(int i = 0; i < list.Count; i++) {
			if (name.Equals (list[i].name)) {
				result.Add(list[i]);
			}
		}
		return result;
	}

	public static List<GameObject> GetElementsWithImageName(List<GameObject> list, string ImageName)
	{
		List<GameObject> result = new List<GameObject> ();
		for(int i = 0; i < list.Count; i++) {
			Image image = list[i].GetComponent<Image> ();
			if(null != image && null != image.sprite) {
				string spriteName = image.sprite.name;
				if( ImageName.Equals(spriteName)) {
					result.Add(list[i]);
					}
			} 
		}
		return result;
	}

	public static List<string> GetElementsNames(List<GameObject> list)
	{
		List<string> result = new List<string>();
		for(int i = 0; i < list.Count; i++) {
			result.Add (list[i].name);
		}
		return result;
	}

	/// <summary>
	/// The result may be shorter than the input and may repeat names, since objects without a
	/// sprite are skipped and duplicates are kept.
	/// </summary>
	public static List<string> GetElementsImageNames(List<GameObject> list)
	{
		List<string> result = new List<string>();
		for(int i = 0; i < list.Count; i++) {
			Image image = list[i].GetComponent<Image> ();
			if(null != image && null != image.sprite) {
				string spriteName = image.sprite.name;
				result.Add(spriteName);
			} 
		}
		return result;
	}

	/// <summary>
	/// In-place Fisher-Yates shuffle using UnityEngine.Random.
	/// </summary>
	public static void RandomizeList(List<GameObject> list)
	{
		int n = list.Count;
		while (n > 1) {
			n--;
			// Random.Range with ints excludes the upper bound, so k spans 0..n; for three items,
			// n=2 picks from 0..2, then n=1 picks from 0..1.
			int k = Random.Range (0, n + 1);
			GameObject value = list [k];
			list [k] = list [n];
			list [n] = value;
		}
	}
}
