/*
 * Keeps a static registry of maps keyed by string, filled by SetMaps, which must run before Get or
 * find_multiplayer return anything. Add rejects a duplicate key, so a second SetMaps call throws
 * on its first entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Map {
	static Dictionary<string,Map> maps = new Dictionary<string,Map>();
	
	public string Key { get; private set; }
	public string Name { get; private set; }
	public byte Players { get; private set; } 
	public bool Tutorial { get; private set; }
	
	static void Add (string key, string name, byte players, bool tutorial = false) {
		if (maps.ContainsKey(key))
			throw new UnityException ("map with same key already exist");
		maps[key] = new Map() {
			Key = key,
			Name = name,
			Players = players,
			Tutorial = tutorial
		};
	}
	
	public static void SetMaps () {
		Add ("M-Area27", "Area 27", 2);
		Add ("B-Level-1", "AI Level 1", 1);
		Add ("T-Level-1", "Tutorial Level 1", 1, true);
	}
	
	public static Map Get (string key) {
		// An unknown key gives null rather than an exception.
		return maps.ContainsKey(key)?maps[key]:null;
	}
	
	public static Map[] find_multiplayer () {
		// Keeps maps for more than one player; of the three registered, only M-Area27 qualifies.
		return maps.Values.Where(m => m.Players > 1).ToArray();
	}
}
