/*
 * Lazily creates a single "Vectors" GameObject on first access and returns its transform to every
 * caller after that.
 */
using UnityEngine;

namespace GO 
{
	public class Folders 
	{
		private static Transform vectors;
		public static Transform Vectors 
		{ 
			get 
			{ 
				if(vectors == null) vectors = new GameObject("Vectors").transform; 
				return vectors; 
			} 
		}
	}
}
