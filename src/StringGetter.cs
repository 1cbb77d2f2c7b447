/*
 * Returns the given ID unchanged as its display text.
 */
using UnityEngine;

public class StringGetter {
	public static string Content(string stringID){
		return stringID;
	}
}
