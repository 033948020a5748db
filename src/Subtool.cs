/*
 * Serializable icon and name pair that Tool copies into its subtool arrays.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

	[System.Serializable]
	public class Subtool
	{
		public Texture2D icon;
		public string name;
	}
