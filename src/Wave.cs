/*
 * Data holders for a wave: type names, quantities and groups as three lists, plus a single type
 * and quantity pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wave{
	public List<string> type;
	public List<int> quantity;
	public List<int> groups;
	public Wave(){
		type = new List<string> ();
		quantity = new List<int> ();
		groups = new List<int> ();
	}
}
public class WaveSubGroup{
	public string type;
	public int quantity;
}
