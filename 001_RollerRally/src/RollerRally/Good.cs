using UnityEngine;

namespace RollerRally
{
	/// <summary>
	/// One good of the store: its product id (what purchase is called with), the string table keys of
	/// its name and description, its picture and its price in yuan.
	/// </summary>
	[System.Serializable]
	public class Good
	{
		public string pid;
		public string uiName;
		public string desc;
		public Texture image;
		public int price;
	}
}
